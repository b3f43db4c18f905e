/*
 * On enable, scores the cake in the scene and writes the result into finalText's {0} placeholder.
 * For example, a score of 450 gives "Your Score: 450".
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultsState : StateMachineState
{
    [SerializeField] private string finalText = "Your Score: {0}";

    [SerializeField] private Text ScoreText;
    
    private void OnEnable()
    {
        var cake = FindObjectOfType<Cake>();
        ScoreText.text = string.Format(finalText, cake.ComputeScoreVR());
        
        onStateStart.Invoke();
    }
}
