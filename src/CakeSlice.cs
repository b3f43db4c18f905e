/*
 * Extends Grippable with mouse interaction for co-op play. A slice can be gripped in VR or stolen
 * by a mouse, and a VR grip takes priority. When the VR grip succeeds, any mouse holding the slice
 * is told to drop it. Hover and steal both refuse while a gripper holds the slice. The optional
 * co-op renderer swaps material on mouse hover.
 */
using UnityEngine;

public class CakeSlice : Grippable
{
    [Header("Co-op Only (Mice)")]
    [SerializeField] private Renderer _coopRenderer;
    [SerializeField] private Material _materialCoopNormal;
    [SerializeField] private Material _materialCoopHover;

    public PlayerController currentMouse { get; private set; }

    public override bool OnGripStart(Gripper gripper)
    {
        if (!base.OnGripStart(gripper))
            return false;

        // This runs only after the base grip has succeeded, so a failed grip leaves the mouse's
        // hold in place.
        if (currentMouse)
        {
            currentMouse.Drop(_rigidbody);
            currentMouse = null;
        }
        
        return true;
    }

    /// <summary>
    /// This takes a PlayerController rather than a Gripper, so it adds a separate hover path
    /// instead of overriding the base one.
    /// </summary>
    public virtual bool OnHoverEnter(PlayerController mouse)
    {
        if (currentGripper)
            return false;

        if (_coopRenderer)
        {
            _coopRenderer.material = _materialCoopHover;
        }
        
            return true;
    }

    public virtual void OnHoverExit(PlayerController mouse)
    {
        if (_coopRenderer)
        {
            _coopRenderer.material = _materialCoopNormal;
        }
    }
    
    public virtual bool OnSteal(PlayerController mouse)
    {
        if (currentGripper)
            return false;
        
        // Only the owning mouse is recorded here. The slice itself is not moved.
        currentMouse = mouse;

        return true;
    }
}
