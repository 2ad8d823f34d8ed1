using System.IO;
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	/// <summary>
	/// The baked layout of the world's objects and the grid of square cells laid over it. The grid
	/// starts at the lowest corner of all objects (vMin) on the XZ plane; cell (x, z) covers
	/// CELL_SIZE units from vMin + (x, z) * CELL_SIZE.
	///
	/// File (little endian, strings as BinaryWriter writes them): vMin and vMax (3 floats each);
	/// the count of static objects, then each one's name, position (3 floats), rotation (4 floats:
	/// x, y, z, w) and scale (3 floats); the count of unique objects, then each one's typeId,
	/// uniqueId (ints), name, tag, position, rotation and scale.
	/// </summary>
	public class WorldToCellPointCollection
	{
		public const float CELL_SIZE = 200f;

		public WorldStaticObjectTemplate[] StaticObjects = new WorldStaticObjectTemplate[0];
		public WorldUniqueObjectTemplate[] UniqueObjects = new WorldUniqueObjectTemplate[0];

		/// <summary>
		/// Lowest and highest corner of the objects' positions, found by FindvPoint.
		/// </summary>
		public Vector3 vMin;
		public Vector3 vMax;

		/// <summary>
		/// Cells on a side less one: GetCell gives 0..cellCount for every baked position.
		/// </summary>
		public int cellCount;

		#region Grid

		public void FindvPoint()
		{
			bool first = true;
			foreach (WorldStaticObjectTemplate obj in StaticObjects)
			{
				AddPoint(obj.position, ref first);
			}
			foreach (WorldUniqueObjectTemplate obj in UniqueObjects)
			{
				AddPoint(obj.position, ref first);
			}
		}

		void AddPoint(Vector3 p, ref bool first)
		{
			vMin = first ? p : Vector3.Min(vMin, p);
			vMax = first ? p : Vector3.Max(vMax, p);
			first = false;
		}

		public void InitSize()
		{
			float size = Mathf.Max(vMax.x - vMin.x, vMax.z - vMin.z);
			cellCount = Mathf.FloorToInt(size / CELL_SIZE);
		}

		/// <summary>
		/// The cell a point lies in, as whole numbers in x and z. A point outside the baked area
		/// gives a cell outside 0..cellCount.
		/// </summary>
		public Vector3 GetCell(Vector3 pos)
		{
			return new Vector3(Mathf.Floor((pos.x - vMin.x) / CELL_SIZE), 0, Mathf.Floor((pos.z - vMin.z) / CELL_SIZE));
		}

		/// <summary>
		/// The middle of a cell.
		/// </summary>
		public Vector3 GetPosition(Vector3 cell)
		{
			return new Vector3(vMin.x + (cell.x + 0.5f) * CELL_SIZE, vMin.y, vMin.z + (cell.z + 0.5f) * CELL_SIZE);
		}

		#endregion

		#region Save and Load

		public void Save(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			using (BinaryWriter w = new BinaryWriter(File.Create(path)))
			{
				WriteVector(w, vMin);
				WriteVector(w, vMax);
				w.Write(StaticObjects.Length);
				foreach (WorldStaticObjectTemplate obj in StaticObjects)
				{
					w.Write(obj.name);
					WriteTransform(w, obj);
				}
				w.Write(UniqueObjects.Length);
				foreach (WorldUniqueObjectTemplate obj in UniqueObjects)
				{
					w.Write(obj.typeId);
					w.Write(obj.uniqueId);
					w.Write(obj.name);
					w.Write(obj.tag);
					WriteTransform(w, obj);
				}
			}
		}

		/// <summary>
		/// Reads a layout from a TextAsset in Resources (a .bytes file), or null when there is none.
		/// </summary>
		public static WorldToCellPointCollection LoadFromBinTextAsset(string path)
		{
			TextAsset asset = Resources.Load<TextAsset>(path);
			if (asset == null)
			{
				Debug.LogError("No world layout at " + path);
				return null;
			}

			WorldToCellPointCollection c = new WorldToCellPointCollection();
			using (BinaryReader r = new BinaryReader(new MemoryStream(asset.bytes)))
			{
				c.vMin = ReadVector(r);
				c.vMax = ReadVector(r);
				c.StaticObjects = new WorldStaticObjectTemplate[r.ReadInt32()];
				for (int i = 0; i < c.StaticObjects.Length; i++)
				{
					string name = r.ReadString();
					c.StaticObjects[i] = new WorldStaticObjectTemplate(name, ReadVector(r), ReadQuaternion(r), ReadVector(r));
				}
				c.UniqueObjects = new WorldUniqueObjectTemplate[r.ReadInt32()];
				for (int i = 0; i < c.UniqueObjects.Length; i++)
				{
					int typeId = r.ReadInt32();
					int uniqueId = r.ReadInt32();
					string name = r.ReadString();
					string tag = r.ReadString();
					c.UniqueObjects[i] = new WorldUniqueObjectTemplate(typeId, uniqueId, name, tag, ReadVector(r), ReadQuaternion(r), ReadVector(r));
				}
			}
			return c;
		}

		static void WriteTransform(BinaryWriter w, WorldStaticObjectTemplate obj)
		{
			WriteVector(w, obj.position);
			w.Write(obj.rotation.x);
			w.Write(obj.rotation.y);
			w.Write(obj.rotation.z);
			w.Write(obj.rotation.w);
			WriteVector(w, obj.scale);
		}

		static void WriteVector(BinaryWriter w, Vector3 v)
		{
			w.Write(v.x);
			w.Write(v.y);
			w.Write(v.z);
		}

		static Vector3 ReadVector(BinaryReader r)
		{
			return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		static Quaternion ReadQuaternion(BinaryReader r)
		{
			return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
		}

		#endregion
	}
}
