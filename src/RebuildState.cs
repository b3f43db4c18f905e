/*
 * The rebuild phase starts a countdown timer for GameManager's gameTime each time it is enabled.
 */
using UnityEngine;

public class RebuildState : StateMachineState
{
    private Timer timer;
	
    private void OnEnable()
    {
        timer = GetComponent<Timer>();
        timer.StartTimer(GameManager.instance.gameTime);

        onStateStart.Invoke();
    }
}
