using UnityEngine;

namespace WelneTo.Helper
{
	public class SwapOnPrefab : MonoBehaviour
	{
		public GameObject Template;

		[ContextMenu("Swap")]
		public void Swap()
		{
			int count= transform.childCount;
			for (int i = count - 1; i >= 0; i--)
			{
				Transform child = transform.GetChild(i);
				// Each child is replaced by a copy of Template with the same parent, position,
				// rotation and scale.
				GameObject obj = Instantiate(Template);
				obj.transform.parent = child.transform.parent;
				obj.transform.position = child.transform.position;
				obj.transform.rotation = child.transform.rotation;
				obj.transform.localScale = child.transform.localScale;
				DestroyImmediate(child.gameObject);
			}
		}
	}
}
