/*
 * On entry, sets the Day and Night color and ambient multipliers of TOD_Sky to zero. The base
 * OutWater sets them back to 1.
 */
using UnityEngine;

public class UnderSeaWater : UnderWater
{
	public override void InWater()
	{
        TOD_Sky.Instance.Day.ColorMultiplier = 0;
		TOD_Sky.Instance.Day.AmbientMultiplier = 0;
		TOD_Sky.Instance.Night.ColorMultiplier = 0;
		TOD_Sky.Instance.Night.AmbientMultiplier = 0;
	}
}
