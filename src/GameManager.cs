/*
 * Acts as the game's singleton, holding timing settings and scores. Awake publishes the instance,
 * and Start enters the state on the first child.
 */
using UnityEngine;
using UnityEngine.Events;
using CodingJar;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    private StateMachine _stateMachine;

    public float preGameTime = 30f;
    public float gameTime = 120f;
    public float mouseStunTime = 4f;
    public float cannonCooldownTime = 4f;

    public bool chefWins;
    public int playerScore;
    public int[] mouseScore;

    public UnityEvent OnChefScore;
    
    private void Awake()
    {
        // Other scripts reach these settings through instance, so they need this Awake to have run
        // first.
        instance = this;
        _stateMachine = GetComponent<StateMachine>();
    }

    private void Start()
    {
        _stateMachine.SetState(transform.GetChild(0).gameObject);
    }

    public void ChefScore(int score)
    {
        playerScore += score;

        OnChefScore.Invoke();
    }

    public void MouseScore(int player, int score)
    {
        // Players are numbered from 1, so player 1 maps to index 0. A player of 0 or beyond the
        // array length throws.
        mouseScore[player - 1] += score;
    }
}
