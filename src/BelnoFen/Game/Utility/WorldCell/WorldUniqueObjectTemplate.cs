using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	/// <summary>
	/// One baked world object with an identity (UniqueObject): its type, unique id and tag besides
	/// the prefab name and transform.
	/// </summary>
	public class WorldUniqueObjectTemplate : WorldStaticObjectTemplate
	{
		public int typeId;
		public int uniqueId;
		public string tag;

		public WorldUniqueObjectTemplate(int typeId, int uniqueId, string name, string tag, Vector3 position, Quaternion rotation, Vector3 scale)
			: base(name, position, rotation, scale)
		{
			this.typeId = typeId;
			this.uniqueId = uniqueId;
			this.tag = tag;
		}
	}
}
