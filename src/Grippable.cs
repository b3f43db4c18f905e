/*
 * An object a VR Gripper can pick up and place in a ParkingZone. Gripper calls hover and grip
 * methods on it, and ParkingZone calls the landing-zone methods. Gripping makes it kinematic and
 * parents it to the grip anchor. On release, it parks in the landing zone if that zone accepts it;
 * otherwise it is freed to physics with the hand's velocity.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Grippable : MonoBehaviour
{
    [SerializeField] private Renderer _renderer;
    [SerializeField] private Material _materialNormal;
    [SerializeField] private Material _materialHovered;

    public Gripper currentGripper { get; private set; }

    protected Rigidbody _rigidbody;

    /// <summary>
    /// Assigning this property notifies the old zone of hover exit and the new zone of hover enter.
    /// That keeps zone highlights in step with whichever single zone is current.
    /// </summary>
    public ParkingZone currentLandingZone
    {
        get => _landingZone_backingField;
        private set
        {
            if (_landingZone_backingField)
            {
                _landingZone_backingField.OnHoverExit(this);
            }

            _landingZone_backingField = value;

            if (_landingZone_backingField)
            {
                _landingZone_backingField.OnHoverEnter(this);
            }
        }
    }
    private ParkingZone _landingZone_backingField;

    private void Reset()
    {
        _renderer = GetComponentInChildren<Renderer>();
    }

    protected virtual void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    public virtual bool OnHoverEnter(Gripper gripper)
    {
        if (currentGripper)
            return false;
        
        _renderer.material = _materialHovered;
        return true;
    }

    public virtual void OnHoverExit(Gripper gripper)
    {
        _renderer.material = _materialNormal;
    }

    public virtual bool OnGripStart(Gripper gripper)
    {
        if (currentGripper)
            return false;
        
        // Making the body kinematic stops physics from fighting the parenting to the hand.
        _rigidbody.isKinematic = true;
        transform.SetPositionAndRotation(gripper.gripAnchor.position, gripper.gripAnchor.rotation);
        transform.SetParent(gripper.gripAnchor, true);

        // Clearing the zone before taking the grip removes any stale zone highlight.
        currentLandingZone = null;
        currentGripper = gripper;
        
        return true;
    }
    
    public virtual void OnGripEnd(Gripper gripper)
    {
        currentGripper = null;
        // OnParkGrippable accepts only the grippable hovering that zone. If it is refused, or no
        // zone is set, the object is unparented and thrown.
        if (currentLandingZone && currentLandingZone.OnParkGrippable(this))
        {
            currentLandingZone = null;
        }
        else
        {
            transform.SetParent(null, true);
            _rigidbody.isKinematic = false;
            
            _rigidbody.velocity = gripper.velocity;
            _rigidbody.WakeUp();
        }
    }

    public virtual bool OnLandingZoneEnter(ParkingZone landingZone)
    {
        if (landingZone == currentLandingZone)
            return false;

        if (currentLandingZone)
        {
            // Squared distances compare the same way as real distances without needing a square
            // root. A candidate zone wins only if it is no farther away than the current one.
            var currentSqrMag = (currentLandingZone.transform.position - transform.position).sqrMagnitude;
            var candidateSqrMag = (landingZone.transform.position - transform.position).sqrMagnitude;
            if (currentSqrMag < candidateSqrMag)
                return false;
        }
        
        currentLandingZone = landingZone;

        return true;
    }

    public virtual bool OnLandingZoneExit(ParkingZone landingZone)
    {
        if (landingZone != currentLandingZone)
            return false;

        currentLandingZone = null;
        return true;
    }
}
