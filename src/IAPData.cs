/*
 * Keeps purchase records (product name, receipt, issued flag) in one binary file under
 * Application.persistentDataPath. Each static helper loads the file, or starts empty if it is
 * absent, and calls the matching instance method on that copy; Add and IssueSet then save it back,
 * while instance changes stay in memory until Save. Reading goes through a binder that admits only
 * the record types.
 */
using UnityEngine;

using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

[Serializable]
public class IAPData 
{
	const string SAVE_PREFIX = "IAPDataInfo";	// префикс для сохранения
	
	public List<IAPDataInfo> buyList = new List<IAPDataInfo>();

	public IAPData()
	{
	}

	public void Save()
	{
		byte[] ba = ObjectToByteArray(this);
        SaveData(path, ba);
	}

	public static IAPData Load()
	{
		byte[] ba = LoadByte(path);
		if (ba != null)
		{
			return ByteArrayObjectTo(ba);
		}
		return new IAPData();
	}

	public static void Add(string productName, string receipt)
	{
		IAPData obj = Load();
		obj.AddProduct(productName, receipt);
		obj.Save();
	}

	/// <summary>
	/// Null or empty receipts are ignored, and a name and receipt pair already stored is not added
	/// twice.
	/// </summary>
	public void AddProduct(string productName, string receipt)
	{
		if (receipt == null || receipt == string.Empty) return; 
		IAPDataInfo buy = buyList.Find(match => match.productName.CompareTo(productName) == 0 && match.receipt.CompareTo(receipt) == 0);
		if (buy == null) buyList.Add (new IAPDataInfo(productName, receipt));
	}

	public static bool Status(string productName)
	{
		IAPData obj = Load();
		return obj.GetStatus(productName);
	}

	/// <summary>
	/// True when any record has this name, whatever its receipt or issued flag.
	/// </summary>
	public bool GetStatus(string productName)
	{
		IAPDataInfo buy = buyList.Find(match => match.productName.CompareTo(productName) == 0);
		return buy != null;
	}

	public static bool Issue(string receipt)
	{
		IAPData obj = Load ();
		return obj.IssuePurchase (receipt);
	}

	/// <summary>
	/// An unknown receipt counts as issued; otherwise the stored flag is returned.
	/// </summary>
	public bool IssuePurchase(string receipt)
	{
		IAPDataInfo buy = buyList.Find(match => match.receipt.CompareTo(receipt) == 0);
		return buy != null ? buy.isIssued : true;
	}

	public static void IssueSet(string receipt, bool isIssued)
	{
		IAPData obj = Load ();
		obj.IssuePurchaseSet (receipt, isIssued);
		obj.Save ();
	}

	/// <summary>
	/// Unknown receipts are ignored.
	/// </summary>
	public void IssuePurchaseSet(string receipt, bool isIssued)
	{
		IAPDataInfo buy = buyList.Find(match => match.receipt.CompareTo(receipt) == 0);
		if (buy != null) buy.isIssued = isIssued;
	}

	/// <summary>
	/// FileMode.Create overwrites any previous file; an exception while writing goes to
	/// WorldEvents.SaveToDiskError instead of propagating.
	/// </summary>
	static void SaveData(string path, byte[] data)
	{
		try
		{
			using (var stream = new System.IO.FileStream(path, System.IO.FileMode.Create))
			{
					System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);
					bw.Write(data);
					bw.Close();
			}
		}
#pragma warning disable 0168
		catch
		{
			WorldEvents.SaveToDiskError();
		}
#pragma warning restore 0168
	}

	static byte[] LoadByte(string path)
	{
		if (!System.IO.File.Exists(path)) return null;
		return System.IO.File.ReadAllBytes(path);
	}
	
	static byte[] ObjectToByteArray(IAPData obj)
	{
		if(obj == null) return null;
		BinaryFormatter bf = new BinaryFormatter();
		using (var ms = new System.IO.MemoryStream())
		{
			bf.Serialize(ms, obj);
			return ms.ToArray();
		}
	}
	
	static IAPData ByteArrayObjectTo(byte[] arrBytes)
	{
		if (arrBytes == null || arrBytes.Length == 0) return null;
		var memStream = new System.IO.MemoryStream();
		var binForm = new BinaryFormatter();
		// The binder makes Deserialize throw on any type other than the allowed record types.
		binForm.Binder = new IAPDataBinder();
		memStream.Write(arrBytes, 0, arrBytes.Length);
		memStream.Seek(0, System.IO.SeekOrigin.Begin);
		var obj = (IAPData)binForm.Deserialize(memStream);
		return obj;
	}
	
	static string path
	{
		get
		{
			return string.Format ("{0}/{1}.bin", Application.persistentDataPath, SAVE_PREFIX);
		}
		
	}

	public static void Clear()
	{
		if (System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
		}
	}

	// ограничивает десериализацию типами сохранения покупок
	sealed class IAPDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		/// <summary>
		/// Resolves the name with its assembly first, then alone; anything but the four listed
		/// types throws SerializationException.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName)) ?? Type.GetType(typeName);
			if (type == typeof(IAPData) || type == typeof(IAPDataInfo) || type == typeof(List<IAPDataInfo>) || type == typeof(IAPDataInfo[]))
			{
				return type;
			}
			throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
		}
	}
}

[Serializable]
public class IAPDataInfo 
{
	public string productName = string.Empty;
	public string receipt = string.Empty;
	public bool isIssued;

	public IAPDataInfo(string productName, string receipt)
	{
		this.productName = productName;
		this.receipt = receipt;
		this.isIssued = false;
	}


}
