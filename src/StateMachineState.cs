/*
 * A base state with an event that subclasses raise when enabled.
 */
using UnityEngine;
using UnityEngine.Events;

public class StateMachineState : MonoBehaviour
{
    public UnityEvent onStateStart;
}
