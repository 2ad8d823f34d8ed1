/*
 * Reads and writes the banner image files.
 */
using System.IO;

namespace PelteTra.Unity.Api {
	public static class QuariToIO {
		/// <summary>
		/// Null when there is no such file.
		/// </summary>
		public static byte[] LoadByte (string path) {
			if (!File.Exists (path)) {
				return null;
			}
			return File.ReadAllBytes (path);
		}

		/// <summary>
		/// Replaces the file; null data writes nothing.
		/// </summary>
		public static void SaveByte (byte[] data, string path) {
			if (data == null) {
				return;
			}
			File.WriteAllBytes (path, data);
		}
	}
}
