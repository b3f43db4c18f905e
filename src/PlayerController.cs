/*
 * Drives one numbered player's Rigidbody from that player's input axes, turned by the gameplay
 * camera's yaw, and lets the player grab, carry and release a cake slice with a spring joint.
 * FixedUpdate first caps velocity, then calls Move, which moves and turns the body and drags any
 * held slice along. Update feeds speed to the animator and handles the eat button, which either
 * grabs the slice the sensor reports or drops the held one. The canMove flag, cleared by StunMouse
 * and ShootMouse and set by RegainMovement, gates all input movement.
 */
using UnityEngine;

/// <summary>
/// Add this component to the Player
/// This controls the player movement and set its animations
/// </summary>
public class PlayerController : MonoBehaviour
{
    //--------------------------------------------------------------------------------------------------------------------//

    [SerializeField] private CakeCollisionSensor _cakeSensor;

    private Vector3 movementVector;
    private float horizontalInput;
    private float verticalInput;
    [HideInInspector] public Rigidbody rigidbody;
    //Assign the GameObject containing the camera in the Inspector for the player controller script
    [SerializeField]private GameObject mainCamera;
    private Transform model;
    private Animator animator;
    private PlayerState playerState;
    private ParticleSystem dizzyParticles;
    private AudioSource audioSource;
    [SerializeField] private float _maxVelocity = 10f;
    /// <summary>
    /// Holds the grab joint; null when nothing is held. Once the joint breaks, Unity destroys it,
    /// so this tests false again and a new slice can be grabbed.
    /// </summary>
    private Joint _holdJoint = null;
    private bool canMove;

    //--------------------------------------------------------------------------------------------------------------------//

    //The higher playerSpeed is the more the player would move
    [SerializeField] private float playerSpeed = 1;
    /// <summary>
    /// Appended to the input names, so player 2 reads "Horizontal_2", "Vertical_2" and "Eat_2".
    /// </summary>
    [SerializeField] [Range(1, 4)] private int playerNumber = 1;

    //--------------------------------------------------------------------------------------------------------------------//

    private void Awake()
    {
        //Setting references
        rigidbody = GetComponent<Rigidbody>();
        // Replaces any camera assigned in the Inspector with the first GameplayCamera in the
        // scene.
        mainCamera = FindObjectOfType<GameplayCamera>().gameObject;
        model = transform.GetChild(0);
        dizzyParticles = GetComponentInChildren<ParticleSystem>();
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        // The sensor needs this back reference, so _cakeSensor must be assigned in the Inspector
        // before Awake runs.
        _cakeSensor.playerController = this;
    }

    private void SetPlayerNumber(int _playerNumber)
    {
        playerNumber = _playerNumber;
    }

    //--------------------------------------------------------------------------------------------------------------------//
    private void Start()
    {
        InitializePlayer();
    }

    //--------------------------------------------------------------------------------------------------------------------//

    public void InitializePlayer()
    {
        dizzyParticles.Stop();
        RegainMovement();
    }

    //--------------------------------------------------------------------------------------------------------------------//

    private void Move()
    {
        if (!canMove)
        {
            return;
        }

        //The inputs are taken and put in the inspector (Unity -> Edit -> Project Settings -> Input)
        horizontalInput = Input.GetAxis("Horizontal_" + playerNumber);
        verticalInput = Input.GetAxis("Vertical_" + playerNumber);
        // With input 1, speed 1 and a fixed step of 0.02, the player moves 0.02 units per physics
        // step.
        movementVector = new Vector3(horizontalInput * playerSpeed * Time.fixedDeltaTime, 0, verticalInput * playerSpeed * Time.fixedDeltaTime);

        // Returning here also keeps a zero vector out of LookRotation, which has no direction to
        // face.
        if (movementVector == Vector3.zero)
        {
            return;
        }

        //We need to multiply our inputs with the direction where the camera is facing. It allows us to move in whichever direction the camera is facing
        Vector3 cameraRotationY = mainCamera.transform.eulerAngles;
        cameraRotationY.x = 0;
        cameraRotationY.z = 0;
        // Only the camera's yaw is kept. At a yaw of 90, the vector (0, 0, 0.02) becomes (0.02, 0,
        // 0).
        Vector3 rotatedMovement = Quaternion.Euler(cameraRotationY) * movementVector;
        Quaternion rotation = Quaternion.LookRotation(rotatedMovement, Vector3.up);
        
        //The player rotates in the movement directon when the player is moving
        rigidbody.MoveRotation(rotation);

        // Position is only pushed while under the speed cap, so input cannot add to speed gained
        // from impulses.
        if (rigidbody.velocity.sqrMagnitude < _maxVelocity * _maxVelocity)
        {
            //Finally we move the player to its new position
            rigidbody.MovePosition(rotatedMovement + rigidbody.position);
        }

        if (_holdJoint && _holdJoint.connectedBody && !_holdJoint.connectedBody.isKinematic)
        {
            // A carried, non-kinematic slice is moved half the player's step, and the spring pulls
            // it the rest of the way.
            _holdJoint.connectedBody.MovePosition(rotatedMovement * 0.5f + _holdJoint.connectedBody.position);
        }
    }

    //--------------------------------------------------------------------------------------------------------------------//

    void Update()
    {
        // Sets the animator's speed parameter every frame, including while movement is disabled.
        animator.SetFloat("MovementSpeed", rigidbody.velocity.magnitude);
        if (Input.GetButtonDown("Eat_" + playerNumber))
        {
            CakeSlice _slice = _cakeSensor.cakeSliceHovered;
            // Grabbing needs a hovered slice and an empty hand. If either is missing, the button
            // drops the held slice instead.
            if (_slice && !_holdJoint)
            {
                // The grab only goes ahead when the slice accepts the steal.
                if (_slice.OnSteal(this))
                {
                    // Detaches the slice while keeping its world position, so the joint alone
                    // links it to the player.
                    _slice.transform.SetParent(null, true);
                    Rigidbody _cakeRigidBody = _slice.GetComponent<Rigidbody>();
                    SpringJoint _newSpringJoint = gameObject.AddComponent<SpringJoint>();
                    _newSpringJoint.spring = 100f;
                    // The joint solve treats the slice as twice its mass. Break limits of 200 are
                    // what Drop and LoosenGrip lower.
                    _newSpringJoint.connectedMassScale = 2f;
                    _newSpringJoint.breakForce = 200f;
                    _newSpringJoint.breakTorque = 200f;
                    _newSpringJoint.enableCollision = false;
                    _newSpringJoint.connectedBody = _cakeRigidBody;
                    // The slice must be simulated for the spring to pull it.
                    _newSpringJoint.connectedBody.isKinematic = false;
                    _holdJoint = _newSpringJoint;
                    // Clears the hover so the sensor has to report a slice again before the next
                    // grab.
                    _cakeSensor.cakeSliceHovered = null;
                }
            }
            else if (_holdJoint && _holdJoint.connectedBody)
            {
                Drop(_holdJoint.connectedBody);
            }
        }
    }


    void FixedUpdate()
    {
        // Above the cap, velocity is clamped to it. With a cap of 10, a speed of 14 becomes 10.
        if (rigidbody.velocity.sqrMagnitude > _maxVelocity * _maxVelocity)
        {
            rigidbody.velocity = rigidbody.velocity.normalized * _maxVelocity;
        }
        Move();
    }

    public void StunMouse()
    {
        if (playerState == PlayerState.normal)
        {
            playerState = PlayerState.stunned;
            canMove = false;

            // RegainMovement runs after the game manager's stun time and restores the normal
            // state.
            Invoke("RegainMovement", GameManager.instance.mouseStunTime);
            if (!dizzyParticles.isPlaying)
            {
                dizzyParticles.Play();
            }
        }
    }

    public void RegainMovement()
    {
        canMove = true;
        playerState = PlayerState.normal;
        animator.SetTrigger("Recover");
    }

    public void ShootMouse(Vector3 shootDirection, float force)
    {
        canMove = false;
        rigidbody.velocity = Vector3.zero;
        rigidbody.AddForce(shootDirection * force, ForceMode.Impulse);
        // Movement comes back after one second. Since playerState is left unchanged, StunMouse can
        // still stun during the shot.
        Invoke("RegainMovement", 1);
    }

    public void Drop(Rigidbody rigidbody)
    {
        if (_holdJoint && _holdJoint.connectedBody == rigidbody)
        {
            // A limit of 1 makes the joint break on the next physics step under almost any load.
            _holdJoint.breakForce = 1;
        }
    }

    public void LoosenGrip(Rigidbody rigidbody)
    {
        if (_holdJoint && _holdJoint.connectedBody == rigidbody)
        {
            // Each call halves the limit, so 200 drops to 100 and then 50.
            _holdJoint.breakForce *= 0.5f;
        }
    }
}
