/*
 * The scramble phase starts a countdown timer for GameManager's preGameTime each time it is
 * enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class ScrambleState : StateMachineState
{
    private Timer timer;
    
    private void OnEnable()
    {
        timer = GetComponent<Timer>();

        timer.StartTimer(GameManager.instance.preGameTime);

        onStateStart.Invoke();
    }
}
