/*
 * Tracks which cake slice a player's trigger collider is over, and passes hover enter and exit
 * calls to that slice for the assigned PlayerController.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CakeCollisionSensor : MonoBehaviour
{
    private PlayerController _playerController;
    public PlayerController playerController
    {
        get => _playerController;
        set
        {
            // The component is enabled exactly when a controller is assigned, using the Unity
            // object-to-bool conversion.
            enabled = value;
            _playerController = value;
        }
    }

    public CakeSlice cakeSliceHovered { get; set; }

    private void OnTriggerEnter(Collider other)
    {
        var cakeSlice = other.GetComponent<CakeSlice>();
        if (!cakeSlice)
            return;

        // The slice is remembered only if it accepts the hover, and it refuses while it is already
        // gripped.
        if (cakeSlice.OnHoverEnter(playerController))
            cakeSliceHovered = cakeSlice;
    }

    private void OnTriggerExit(Collider other)
    {
        var cakeSlice = other.GetComponent<CakeSlice>();
        if (!cakeSlice)
            return;
        
        cakeSlice.OnHoverExit(playerController);
        // The hover is cleared only when the slice leaving is the one being tracked, so leaving an
        // unrelated slice keeps the current one.
        if (cakeSlice == cakeSliceHovered)
            cakeSliceHovered = null;
    }
}
