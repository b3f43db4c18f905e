/*
 * Keeps players inside a sphere around this object: each frame, any player farther than
 * playableAreaRadious is moved to a random spawn point, with respawnParticles created there.
 * Players and spawn points are collected once in Awake, so players created later are not checked
 * and only every other child of this transform is a spawn point.
 */
using UnityEngine;

public class PlayerAreaManager : MonoBehaviour {

    [SerializeField] float playableAreaRadious = 10f;
    public PlayerController[] playerCharacters;
    public Transform[] spawnPoints;
    public GameObject respawnParticles;

    void Awake()
    {
        playerCharacters = FindObjectsOfType<PlayerController>();

        // Counts the even-indexed children: 5 children give 3 slots, holding children 0, 2 and 4.
        spawnPoints = new Transform[(transform.childCount + 1) / 2] ; 

        for (int i = 0; i < transform.childCount; i+=2)
        {
            spawnPoints[i / 2] = transform.GetChild(i);
        } 
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        for(int i = 0; i < playerCharacters.Length; i++)
        {
            // Vector3.Distance is measured in 3D, so height counts toward leaving the area.
            if(Vector3.Distance(transform.position, playerCharacters[i].transform.position) > playableAreaRadious)
            {
                // The int overload of Random.Range excludes its maximum, so every spawn point can
                // be chosen.
                Respawn(playerCharacters[i], spawnPoints[Random.Range(0, spawnPoints.Length)]);
            }
        }
	}

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(transform.position, playableAreaRadious);

        Gizmos.color = Color.red;

        // Draws a marker at every child, including the odd-indexed ones not used as spawn points.
        foreach (Transform child in transform)
        {
            Gizmos.DrawCube(child.position, Vector3.one * 0.1f);
        }
    }

    public void Respawn(PlayerController player, Transform spawnPoint)
    {
        Instantiate(respawnParticles, spawnPoint.position, Quaternion.identity);
        player.transform.position = spawnPoint.position;
    }
}
