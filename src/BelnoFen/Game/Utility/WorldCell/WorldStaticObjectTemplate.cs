using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	/// <summary>
	/// One baked scenery object: the pool name of its prefab and its world transform. scale is the
	/// lossyScale at bake time.
	/// </summary>
	public class WorldStaticObjectTemplate
	{
		public string name;
		public Vector3 position;
		public Quaternion rotation;
		public Vector3 scale;

		public WorldStaticObjectTemplate(string name, Vector3 position, Quaternion rotation, Vector3 scale)
		{
			this.name = name;
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
		}
	}
}
