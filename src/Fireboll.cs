/*
 * A projectile that moves forward and sphere-casts ahead each frame. On a hit it calls
 * MyPlayer.Attack with item id 0, plays its explosion and deactivates; OnEnable resets its
 * 10-second life.
 */
using UnityEngine;

public class Fireboll : MonoBehaviour
{
    public float power;
    float timer = 10;
    RaycastHit hit;
    public ParticleSystem Explosion;
    public float speed = 10;
    
	void OnEnable()
	{
		timer = 10;
	}

	void Disable()
	{
        gameObject.SetActive(false);
    }

	void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0) Disable();
		transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
		if (Physics.SphereCast(transform.position, 1, transform.forward, out hit, Time.deltaTime * speed * 2))
        {
            Debug.Log("popali: " + hit.transform.name);
            MyPlayer.instance.Attack(hit.transform, (int)power, 0);
            // The explosion is placed one frame's travel ahead of the projectile.
            Explosion.transform.position = transform.position + transform.forward * Time.deltaTime * speed;
			Explosion.Play();
			Disable();
		}
	}
}
