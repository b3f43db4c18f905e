/*
 * Launches players (mice) from a cannon. While available, the barrel keeps swinging in pitch. A
 * player entering the trigger fires the "Shoot" animation trigger and is stored as the current
 * player. Shoot puts the cannon on cooldown, emits particles and plays a random sound, then moves
 * the stored player to cannonPoint and launches them along its forward vector. ActivateCannon is
 * scheduled after GameManager's cooldown time to make the cannon available again.
 */
using UnityEngine;

public class Cannon : MonoBehaviour
{
    private ParticleSystem particleSystem;
    private CannonState cannonState;
    private Animator animator;
    private PlayerController currentPC;
    public Transform cannonPoint;

    [Header("Cannon force and angle")]
    public float cannonForce = 10f;
    public float minAngle = -20f;
    public float maxAngle = -20f;

    private AudioSource audioSource;

    [SerializeField] private AudioClip[] cannonSounds;
    
    [SerializeField] private Transform cannonBody;

    private void Awake()
    {
        particleSystem = GetComponentInChildren<ParticleSystem>();
        particleSystem.Stop();

        animator = GetComponentInChildren<Animator>();

        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Sin(time)/2 + 0.5 maps into the range 0 to 1. At sin = 0 the barrel sits halfway between
        // minAngle and maxAngle, and at sin = 1 it reaches maxAngle. The swing period is 2π
        // seconds.
        if(cannonState == CannonState.avaliable)
        cannonBody.localEulerAngles = Vector3.Lerp(new Vector3(minAngle, 0, 0), new Vector3(maxAngle, 0, 0), (Mathf.Sin(Time.time) / 2f) + .5f);
    }

    private void OnTriggerEnter(Collider col)
    {
        var player = col.GetComponent<PlayerController>();
        if (player != null && cannonState == CannonState.avaliable)
        {
            animator.SetTrigger("Shoot");

            // Shoot uses this stored player, so a trigger entry has to happen before Shoot is
            // called.
            currentPC = player;
        }
    }

    public void Shoot()
    {
        // Entering cooldown first stops Update from swinging the barrel and stops OnTriggerEnter
        // from accepting another player.
        cannonState = CannonState.inCooldown;

        particleSystem.Emit(30);

        if (cannonSounds.Length > 0 && audioSource)
        {
            audioSource.PlayOneShot(cannonSounds[Random.Range(0, cannonSounds.Length)]);
        }

        Invoke(nameof(ActivateCannon), GameManager.instance.cannonCooldownTime);

        // The player is placed at the muzzle before ShootMouse so the launch starts from
        // cannonPoint.
        currentPC.transform.position = cannonPoint.transform.position;
        currentPC.ShootMouse(cannonPoint.forward, cannonForce);
    }

    private void ActivateCannon()
    {
        cannonState = CannonState.avaliable;
    }

}
