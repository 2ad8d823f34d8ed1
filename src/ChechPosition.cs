/*
 * Editor action that deletes each child lying less than one unit from an earlier surviving child.
 */
using UnityEngine;

public class ChechPosition : MonoBehaviour
{
	[ContextMenu("Check")]
	public void Check()
	{
		for (int i = 0; i < transform.childCount; i++) 
		{
			Vector3 pos1 = transform.GetChild(i).position;
			for (int j = i + 1; j < transform.childCount; j++) 
			{
				Transform child2 = transform.GetChild(j);
				Vector3 pos2 = child2.position;
				float dist = Vector3.Distance(pos1, pos2);
				if (dist < 1) 
				{
					DestroyImmediate(child2.gameObject);
					// DestroyImmediate shifts the next child into slot j, so that child is checked
					// too.
					j--;
				}

			}


		}

		Debug.Log("Check end");
	}
}
