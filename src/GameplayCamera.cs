/*
 * An empty marker component for the gameplay camera object.
 */
using UnityEngine;

public class GameplayCamera : MonoBehaviour
{
}
