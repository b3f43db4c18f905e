/*
 * Destroys its own GameObject once the attached particle system's start lifetime has passed after
 * Start, read from the ParticleSystem found in Awake.
 */
using UnityEngine;

public class DestroyParticlesOnEnd : MonoBehaviour
{
    private ParticleSystem particles;

    private void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        Destroy(this.gameObject, particles.startLifetime);
    }
}
