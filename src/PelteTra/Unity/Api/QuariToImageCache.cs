/*
 * Stores banner images as JPEG files named by key and records each one in the XML index. GetCache
 * searches that index by exact key, and LoadCachedImage reads the file by key directly.
 */
using UnityEngine;
using System.IO;

namespace PelteTra.Unity.Api {
	public static class QuariToImageCache {
		public static ImageCacheDataModel GetCache(string key) {
			ImageCacheCollection collection = ImageCacheCollection.LoadFromPersistentData ();
			return collection.CachedBanners.Find (x => x.key.CompareTo(key)==0);
		}
		
		public static Texture2D LoadCachedImage(string key) {
			string path = GetPathJPG (key);
			byte[] byteArray = QuariToIO.LoadByte (path);
			if (byteArray == null) {
				return null;
			}
			// LoadImage resizes the texture to the decoded image, so the screen size given here
			// does not limit it.
			Texture2D tex = new Texture2D (Screen.width, Screen.height);
			tex.LoadImage (byteArray);
			
			return tex;
		}
		
		public static void SaveCachedImage(string key, Texture2D img) {
			string path = GetPathJPG (key);
			
			// Quality is 50 of 100; a null texture produces null bytes.
			byte[] byteArray = (img != null) ? img.EncodeToJPG (50) : null;
			
			DirectoryInfo persistenDataDirectoryInfo = new DirectoryInfo(Application.persistentDataPath + "/QuariTo/banners");
			
			if (!persistenDataDirectoryInfo.Exists) {
				persistenDataDirectoryInfo.Create();
			}
			
			QuariToIO.SaveByte (byteArray, path);
			ImageCacheCollection collection = ImageCacheCollection.LoadFromPersistentData ();
			// Adds without checking for an existing key, so saving the same key twice leaves two
			// entries, and GetCache returns the first.
			collection.CachedBanners.Add (new ImageCacheDataModel(key, path));
			
			ImageCacheCollection.SaveToPersistentData(collection);
		}
		
		public static string GetPathJPG(string key) {
			return string.Format ("{0}/QuariTo/banners/{1}.jpg",Application.persistentDataPath, key);
		}
	}
}
