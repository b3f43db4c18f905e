/*
 * A slot where a Grippable can be parked. The trigger offers the zone to held grippables nearby,
 * and the grippable chooses its nearest zone and calls OnHoverEnter to highlight it. On release,
 * OnParkGrippable accepts only the hovering grippable, then snaps it to the anchor and parents it
 * there. The zone's own renderer is hidden while occupied. Reset links a grippable with the same
 * name as an initial occupant.
 */
using UnityEngine;

public class ParkingZone : MonoBehaviour
{
    [SerializeField] private Transform _anchorPoint;
    
    public Grippable currentHover { get; private set; }
    
    [SerializeField] private Grippable _lastParked;
    public Grippable currentParked
    {
        get
        {
            // A parked object stays parked only while it is still under the anchor. Once a gripper
            // reparents it, the zone reads as empty and shows its renderer again.
            if (_lastParked && _lastParked.transform.IsChildOf(_anchorPoint))
                return _lastParked;
            
            _lastParked = null;
            _renderer.enabled = true;
            return null;
        }
        set
        {
            // With null, the transform calls are skipped and only the renderer is shown again.
            value?.transform.SetPositionAndRotation(_anchorPoint.transform.position, _anchorPoint.transform.rotation);
            value?.transform.SetParent(_anchorPoint, true);
            _lastParked = value;
            _renderer.enabled = _lastParked == null;
        }
    }

    [SerializeField] private Renderer _renderer;
    [SerializeField] private Material _materialHover;
    [SerializeField] private Material _materialNormal;

    private void Awake()
    {
        // This applies the serialized occupant so it is snapped and parented at start.
        currentParked = _lastParked;
    }

    private void OnTriggerStay(Collider other)
    {
        if (currentParked)
            return;
        
        var grippable = other.GetComponent<Grippable>();
        if (!grippable)
            return;
            
        // Only grippables held by a gripper are offered the zone, so loose objects rolling through
        // never get parked.
        if(!grippable.currentGripper)
            return;

        grippable.OnLandingZoneEnter(this);
    }

    private void OnTriggerExit(Collider other)
    {
        if(currentParked)
            return;
        
        var grippable = other.GetComponent<Grippable>();
        if (grippable)
        {
            grippable.OnLandingZoneExit(this);
            // This clears the highlight for the leaving grippable. OnHoverExit ignores grippables
            // that are not the current hover.
            OnHoverExit(grippable);
        }
    }

    public virtual void OnHoverEnter(Grippable grippable)
    {
        currentHover = grippable;
        _renderer.material = _materialHover;
    }

    public virtual void OnHoverExit(Grippable grippable)
    {
        if (currentHover != grippable)
            return;
        
        _renderer.material = _materialNormal;
        currentHover = null;
    }

    public virtual bool OnParkGrippable(Grippable grippable)
    {
        if (grippable != currentHover)
            return false;

        OnHoverExit(grippable);
        currentParked = grippable;
        
        return true;
    }

    private void Reset()
    {
        _anchorPoint = transform;
        _renderer = GetComponentInChildren<Renderer>();

        var grippables = FindObjectsOfType<Grippable>();
        foreach (var grippable in grippables)
        {
            // Linking is by exact name equality. If several grippables match, the last one found
            // wins.
            if (grippable.name == name)
            {
                _lastParked = grippable;
            }
        }
    }
}
