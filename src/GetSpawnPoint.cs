/*
 * Gives a fixed spawn position and rotation. Each array holds one entry, and both getters return
 * index 0.
 */
using UnityEngine;

public class GetSpawnPoint  
{
	private static Vector3[] points = new Vector3[] { 
        new Vector3(-5118.307f,	39.46101f, 3376.986f)
    };
	
	private static Vector3[] rotations = new Vector3[] { new Vector3(0, 350, 0) };

	public static Vector3 GetPoint()
	{
		return points[0];
	}

	public static Vector3 GetRotation()
	{
		return rotations[0];
	}
}
