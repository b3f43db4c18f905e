/*
 * Reads an XR controller and grabs Grippables with it. Update stores the trigger state and the
 * device velocity while the device is tracked. LateUpdate then releases the held object when the
 * trigger is up, or grips the hovered one when it is down. Trigger callbacks pick the nearest
 * Grippable to hover, and only while nothing is held. The hoveredObject setter sends OnHoverExit
 * to the old value. OnHoverEnter is called before a new value is assigned.
 */
using UnityEngine;
using UnityEngine.XR;

[RequireComponent(typeof(Collider))]
public class Gripper : MonoBehaviour
{
    [SerializeField] private XRNode _xrNode;
    [SerializeField] private Transform _gripAnchor;
    [SerializeField] private bool _debug;

    public bool isInputGripping { get; private set; }
    public Transform gripAnchor => _gripAnchor;
    public Vector3 velocity { get; private set; }
    
    public Grippable hoveredObject
    {
        get => _hoveredObject_backingField;
        private set
        {
            if (_hoveredObject_backingField)
            {
                _hoveredObject_backingField.OnHoverExit(this);
            }

            _hoveredObject_backingField = value;
        }
    }
    private Grippable _hoveredObject_backingField;
    public Grippable heldObject { get; private set; }

    private void Update()
    {
        var inputDevice = InputDevices.GetDeviceAtXRNode(_xrNode);

        var tracked = false;
        // When tracking is lost, the last gripping state and velocity are kept.
        if (!inputDevice.TryGetFeatureValue(CommonUsages.isTracked, out tracked) || !tracked)
            return;

        var isGripping = false;
        if (inputDevice.TryGetFeatureValue(CommonUsages.triggerButton, out isGripping))
            isInputGripping = isGripping;

        var deviceVelocity = Vector3.zero;
        if (inputDevice.TryGetFeatureValue(CommonUsages.deviceVelocity, out deviceVelocity))
            velocity = deviceVelocity;
    }

    private void LateUpdate()
    {
        // Release is checked before hold, so one frame can let go but cannot also pick up in the
        // same pass.
        if (!isInputGripping)
        {
            TryLetGo();
        }
        
        if (isInputGripping)
        {
            TryHold();
        }
    }

    private void TryLetGo()
    {
        if(!heldObject)
            return;
        
        // The grippable uses this gripper's velocity to throw itself when it is not parked.
        heldObject.OnGripEnd(this);
        heldObject = null;
    }
    
    private void TryHold()
    {
        if(!hoveredObject)
            return;

        if (hoveredObject.OnGripStart(this))
        {
            if(_debug) Debug.LogFormat(this, "OnGripStart: {0}", hoveredObject);
            heldObject = hoveredObject;
            // Clearing the hover runs OnHoverExit on the grabbed object, which resets its material
            // to normal.
            hoveredObject = null;
        }
    }
    
    private void OnTriggerStay(Collider other)
    {
        if (heldObject)
            return;
        
        var grippable = other.GetComponent<Grippable>();
        if (!grippable || grippable == hoveredObject)
            return;

        if (hoveredObject)
        {
            var currentSqrMagnitude = (hoveredObject.transform.position - transform.position).sqrMagnitude;
            var candidateSqrMagnitude = (grippable.transform.position - transform.position).sqrMagnitude;
            // Squared distances compare as real ones would. The current hover is kept when it is
            // strictly nearer than the candidate.
            if (currentSqrMagnitude < candidateSqrMagnitude)
                return;
        }
            
        // Hover is assigned only if the grippable accepts it. A gripped object refuses.
        if (grippable.OnHoverEnter(this)) 
            hoveredObject = grippable;
    }

    private void OnTriggerExit(Collider other)
    {
        if(_debug) Debug.LogFormat(this, "OnTriggerExit: {0}", other.name);
        if (heldObject)
            return;

        if (other.GetComponent<Grippable>() == hoveredObject)
            hoveredObject = null;
    }

    private Collider[] _overlaps = new Collider[100];
}
