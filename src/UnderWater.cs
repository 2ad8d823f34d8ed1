/*
 * A trigger volume that reacts only to colliders tagged MainCamera. Enter and stay call InWater
 * once for each new object, which is tracked in player. Exit clears player and calls OutWater,
 * which sets the four TOD_Sky multipliers to 1. Subclasses supply InWater.
 */
using UnityEngine;

public class UnderWater : MonoBehaviour
{
	public AverageFPS time;

	GameObject player;

	void OnTriggerEnter(Collider c)
	{
		if (c.gameObject.tag == "MainCamera")
		{
			if (player == null || !c.gameObject.Equals(player))
			{
				player = c.gameObject;
				InWater();
			}
		}
	}

	void OnTriggerExit(Collider c)
	{
        if (c.gameObject.tag == "MainCamera")
		{
			player = null;
			OutWater();
		}
	}

	/// <summary>
	/// Repeats the enter check, so a camera inside the volume while player is null still gets
	/// InWater, without calling it every physics step.
	/// </summary>
	void OnTriggerStay(Collider c)
	{
		if (c.gameObject.tag == "MainCamera")
		{
			if (player == null || !c.gameObject.Equals(player)){
				player = c.gameObject;
				InWater();
			}
		}
	}

	public virtual void InWater()
	{

	}

	public virtual void OutWater()
	{
		TOD_Sky.Instance.Day.ColorMultiplier = 1;
		TOD_Sky.Instance.Day.AmbientMultiplier = 1;
		TOD_Sky.Instance.Night.ColorMultiplier = 1;
		TOD_Sky.Instance.Night.AmbientMultiplier = 1;
	}
}
