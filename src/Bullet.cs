/*
 * A pooled projectile that flies along the camera's facing from a start point and sphere-casts
 * ahead each frame. The first non-player hit goes to MyPlayer.Attack and the bullet returns to the
 * pool, as it also does after 10 seconds.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public int itemId;
	public float power;
	private float timer = 10;
	public bool isMove;
	private RaycastHit hit;
	public float speed = 10;
	void OnEnable()
	{
		timer = 10;
	}

	void Disable()
	{
		PullObjects.Return(gameObject);
		isMove = false;
		gameObject.SetActive(false);
	}

	public void StartMove(Transform p, int itemId)
	{
		isMove = true;
        this.itemId = itemId;
		// Power is read once at launch, so stat changes made later don't affect a bullet already
		// in flight.
		power = MyPlayer.instance.stats.GetStatValue(StatEnum.ATTACK);
	    transform.position = p.position;
		transform.rotation = Camera.main.transform.rotation;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if (!isMove) return;
		timer -= Time.deltaTime;
		// A bullet whose life has run out goes back to the pool and neither moves nor hits again.
		if (timer <= 0) { Disable(); return; }
		transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
		// A radius-1 sphere is cast over twice this frame's travel.
		if (Physics.SphereCast(transform.position, 1, transform.forward, out hit, Time.deltaTime * speed*2))
		{
            if (hit.transform.CompareTag("Player"))
            {
                // A Player-tagged hit is skipped and the bullet keeps flying.
                return;
            }
            Debug.Log("popali: " + hit.transform.name);
            MyPlayer.instance.Attack(hit.transform, (int)power, itemId);
			Disable();
		}
	}
}
