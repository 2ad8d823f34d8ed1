/*
 * Holds the whole game state as a snapshot that BinaryFormatter can serialize, together with
 * static helpers that manage save slots and their side files. Callers fill the fields through the
 * Set methods; Save then writes the object to a path and records the current time for the current
 * slot in PlayerPrefs, and Load reads it back. The current slot number lives in PlayerPrefs and
 * forms the base path for the save file, its screenshot and its map fog image. SavePlayerItems,
 * SaveWeather and SaveGameDifficult are plain serializable records embedded in the snapshot.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Survival.Interface.Game.Quests;

[System.Serializable]
public class SaveLoad 
{
	public SerializableVector3 bedPosition;
	public SerializableVector3 playerPosition;
	public SerializableQuaternion playerRotation;
	public List<SavePlayerItems> PlayerItems;
	public int[] fastItems;
	public PlayerSkill[] playerSkills;
	public float[] playerStats;
	public int BagSize;
	public long time;
	public long Cycle;
	public SaveWeather Weather;

	public bool isFirst;
	public int Deads;
	public int Kills;

	public int Builds;
	public int DaysCount;
	public List<QuestProgress> questProgress;

	public List<ResourceDespawed> despawnResource;
	public List<ResourceDespawed> despawnAnimals;
	public List<ResourceDespawed> despawnBuilding;
	public List<ResourceDespawed> despawnChest;

	public Dictionary<int, ChestInteract> interactChest;
	public Dictionary<int, Survival.Building.BuildingTemplate> buildings;
	public Dictionary<int, DropBox> boxs;
	public Dictionary<int, DropBox> chests;
	public SaveGameDifficult gameDifficult;

	/// <summary>
	/// Relies on an implicit conversion from Vector3; SetPlayer does the same for position and
	/// rotation.
	/// </summary>
	public SerializableVector3 diePosition = Vector3.zero;

	public bool TutorialQuest = true;
	public int TutorialStep = -1;

	public void Save(string path)
	{
		// The timestamp goes to the slot stored in PlayerPrefs, not to whichever slot the path
		// belongs to, so it matches this file only when path is that slot's path.
		int id = GetCurrentSlot ();
		SetSaveTimeSlot (id, System.DateTime.Now.ToString());

		// FileMode.Create overwrites any existing save at this path.
		using (FileStream fs = new FileStream(path, FileMode.Create)) {
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(fs, this);
		}
	}

	public static SaveLoad Load(string path)
	{
		if (!File.Exists (path))
			return null;

		using (FileStream fs = new FileStream(path, FileMode.Open)) {
			BinaryFormatter bf = new BinaryFormatter();
			// Returns null both when no file exists and, through the as cast, when the stream
			// holds an object of another type.
			return bf.Deserialize (fs) as SaveLoad;
		}
	}

	#region SetObjects
	public void SetPlayer(Vector3 pos, Quaternion rotation) 
	{
		playerPosition = pos;
		playerRotation = rotation;
	}
	/// <summary>
	/// Builds a fresh list of flat records that keep the template id instead of the item info
	/// object. The setters below store the caller's reference as is, so later changes to those
	/// collections show up in the save until it is written.
	/// </summary>
	public void SetPlayerItems(List<PlayerItemsTemplate> Items)
	{
		this.PlayerItems = new List<SavePlayerItems> ();
		foreach (var item in Items) {
			SavePlayerItems saveItem = new SavePlayerItems ();
			saveItem.itemTemplateId = item.itemInfo.itemId;
			saveItem.itemObjectId = item.itemObjectId;
			saveItem.itemCount = item.itemCount;
			saveItem.itemDurability = item.itemDurability;
			saveItem.isEquipped = item.isEquipped;
			PlayerItems.Add (saveItem);
		}
	}
	public void SetFastItem(int[] fastItems)
	{
		this.fastItems = fastItems;
	}

	public void SetPlayerSkill(PlayerSkill[] skills) 
	{
		this.playerSkills = skills;
	}

	public void SetPlayerStat(float[] stats) 
	{
		this.playerStats = stats;
	}

	public void SetBagSize(int size) 
	{
		this.BagSize = size;
	}

	public void SetTime(long time) 
	{
		this.time = time;
	}

	public void SetCycle (DateTime cycle) 
	{
		// Stored as DateTime.ToBinary, so a reader has to turn it back with DateTime.FromBinary.
		this.Cycle = cycle.ToBinary ();
	}

	public void SetWeather (SaveWeather saveWeather) 
	{
		this.Weather = saveWeather;
	}

	public void SetDespawnResource (List<ResourceDespawed> despawn) 
	{
		this.despawnResource = despawn;
	}

	public void SetDespawnAnimals (List<ResourceDespawed> despawn) 
	{
		this.despawnAnimals = despawn;
	}

	public void SetDespawnBuildings (List<ResourceDespawed> despawn) 
	{
		this.despawnBuilding = despawn;
	}

	public void SetDespawnChest (List<ResourceDespawed> despawn) 
	{
		this.despawnChest = despawn;
	}

	public void SetInteractChest(Dictionary<int, ChestInteract> interactChest) 
	{
		this.interactChest = interactChest;
	}

	public void SetDropBox(Dictionary<int, DropBox> boxs)
	{
		this.boxs = boxs;
	}

	public void SetBuildings(Dictionary<int, Survival.Building.BuildingTemplate> buildings)
	{
		this.buildings = buildings;
	}

	public void SetQuestProgress(List<QuestProgress> progress)
	{
		this.questProgress = progress;
	}

	public List<QuestProgress> GetQuestProgress()
	{
		return this.questProgress;
	}
	#endregion SetObjects

	#region UTILITY
	public static string GetCurrentPath()
	{
		return GetPath (GetCurrentSlot ());
	}
	/// <summary>
	/// Example: slot 2 gives persistentDataPath + "/Save2"; the side files append "_Screen.png" or
	/// "_Map.png".
	/// </summary>
	public static string GetPath(int id)
	{
		return Application.persistentDataPath + "/Save" + id;
	}

	public static int GetCurrentSlot() 
	{
		// The first call on a device writes -1, so until a slot is chosen GetCurrentPath points at
		// "Save-1".
		if (!PlayerPrefs.HasKey ("CurrentSlot")) {
			PlayerPrefs.SetInt ("CurrentSlot", -1);
			PlayerPrefs.Save ();
		}

		return PlayerPrefs.GetInt ("CurrentSlot");
	}
	public static void SetCurrentSlot(int id) 
	{
		PlayerPrefs.SetInt ("CurrentSlot", id);
		PlayerPrefs.Save ();
	}

	public static string GetSaveTimeSlot(int id) 
	{
		// A slot that was never saved yields an empty string, and the key is created so later
		// reads find it.
		if (!PlayerPrefs.HasKey ("SaveTimeSlot" + id)) {
			PlayerPrefs.SetString ("SaveTimeSlot" + id, string.Empty);
			PlayerPrefs.Save ();
		}

		return PlayerPrefs.GetString ("SaveTimeSlot" + id);
	}
	public static void SetSaveTimeSlot(int id, string time) 
	{
		PlayerPrefs.SetString ("SaveTimeSlot" + id, time);
		PlayerPrefs.Save ();
	}

	public static Sprite LoadScreanShot(int id) 
	{
		string path = GetPath(id) + "_Screen.png";
		if (!File.Exists (path))
			return null;

		byte[] byteTexture = File.ReadAllBytes(path);
		// The starting size is only a placeholder, because LoadImage resizes the texture to the
		// PNG; the sprite rect then covers the whole texture with a centered pivot.
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		texture.LoadImage(byteTexture);

		return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
	}
		
	public static void SaveMapFog (Texture2D tex)
	{
		string path = GetCurrentPath() + "_Map.png";
		SaveTexture2D (tex, path);
	}
	public static Texture2D LoadMapFog ()
	{
		string path = GetCurrentPath() + "_Map.png";
		// When no fog image is saved for this slot, a copy of the UI/MapFogMask resource is made
		// and written out so later loads read the file, and the resource itself is left unchanged.
		if (!File.Exists (path)) {
			var tex = Resources.Load<Texture2D> ("UI/MapFogMask");
			Texture2D texture = new Texture2D (tex.width, tex.height);
			texture.SetPixels (tex.GetPixels());
			texture.Apply ();
			SaveTexture2D (texture, path);
			return texture;
		}

		byte[] byteTexture = File.ReadAllBytes(path);

		// Placeholder size again; LoadImage replaces it with the stored image's dimensions.
		Texture2D savedTexture = new Texture2D(128, 128);
		savedTexture.LoadImage (byteTexture);

		return savedTexture;
	}
	public static void DeleteMapFog()
	{
		string path = GetCurrentPath() + "_Map.png";
		File.Delete (path);
	}

	public static void SaveTexture2D(Texture2D tex, string path)
	{
		using (FileStream fs = new FileStream(path, FileMode.Create)) {
			BinaryWriter bw = new BinaryWriter(fs);

			bw.Write (tex.EncodeToPNG ());

			bw.Close ();
		}
	}
	#endregion UTILITY
}

[System.Serializable]
public class SavePlayerItems {
	public int itemTemplateId;
	public int itemObjectId;
	public int itemCount;
	public int itemDurability;
	public bool isEquipped;

	public SavePlayerItems() {
	}
	/// <summary>
	/// Copies another record with a new count, and itemObjectId is reset to 0.
	/// </summary>
	public SavePlayerItems(SavePlayerItems item, int count) {
		itemTemplateId = item.itemTemplateId;
		itemObjectId = 0;
		itemCount = count;
		itemDurability = item.itemDurability;
		isEquipped = item.isEquipped;
	}

	public override string ToString ()
	{
		string str = string.Empty;
		str += " itemTemplateId " + itemTemplateId;
		str += " itemObjectId " + itemObjectId;
		str += " itemCount " + itemCount;
		str += " itemDurability " + itemDurability;
		str += " isEquipped " + isEquipped;
		return str;
	}
}

[System.Serializable]
public class SaveWeather {
	public TOD_CloudType Clouds;
	public TOD_WeatherType Weather;
	//dynamic 
	public bool isRainNow;
	public bool changeWeather;
	public int countWeather;

	public float rainRangeIntensity;
	public float rainintensity;
	public float rainFogRange;

	public float timer = 30f;
}

[System.Serializable]
public class SaveGameDifficult {
	/// <summary>
	/// Only the enum value is persisted. GetGameDifficult builds a new GameDifficult from it on
	/// each call, and the parameterless constructor defaults to EASY.
	/// </summary>
	private Difficult difficult;

	public SaveGameDifficult()
	{
		difficult = Difficult.EASY;
	}

	public SaveGameDifficult(GameDifficult dif)
	{
		difficult = dif.difficult;
	}

	public GameDifficult GetGameDifficult()
	{
		var dif = new GameDifficult ();
		dif.difficult = difficult;
		return dif;
	}
}
