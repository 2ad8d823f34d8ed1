/*
 * Editor action that adds a newTemplate copy beside each child, with the child's parent, scale and
 * rotation, moved by newTemplate's offset from oldTemplate. With old at the origin and new at (0,
 * 1, 0), each copy sits 1 above its child.
 */
using UnityEngine;

namespace WelneTo.Helper
{
	public class SwapAndCorrectPrefab : MonoBehaviour
	{
		public GameObject newTemplate;
		public GameObject oldTemplate;

		[ContextMenu("Swap")]
		public void Swap()
		{
			Vector3 delta = oldTemplate.transform.position - newTemplate.transform.position;
			int count= transform.childCount;
			for (int i = count - 1; i >= 0; i--)
			{
				Transform child = transform.GetChild(i);
				GameObject obj = Instantiate(newTemplate);
				obj.transform.parent = child.transform.parent;
				obj.transform.localScale = child.transform.localScale;
				obj.transform.position = child.transform.position - delta;
				obj.transform.rotation = child.transform.rotation;
			}
		}
	}
}
