using UnityEngine;

/// <summary>
/// Keeps the particle system under the player at a fixed height of 35.
/// </summary>
public class WaterCircle : MonoBehaviour {

    Transform player, tr;
    ParticleSystem ps;
    Vector3 pos;
	// Use this for initialization
	void Start () {
        // Needs an object tagged Player to exist at Start.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        tr = transform;
        ps = GetComponent<ParticleSystem>();
	}

    void FixedUpdate()
    {
        tr.position = new Vector3(player.position.x, 35, player.position.z);
        // Plays when the player's height is 39 or lower and stops above it. It only calls Play or
        // Stop when the state changes, so the effect does not restart every step.
        if (player.position.y <= 39 && !ps.isPlaying)
        {
            ps.Play();
        }
        else if (player.position.y > 39 && ps.isPlaying)
        {
            ps.Stop();
        }
    }
}
