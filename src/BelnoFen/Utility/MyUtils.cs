/*
 * Static helpers for a Unity game: a device-derived hex token, MD5 hex hashing, Unix-epoch clock
 * readings, signed number labels, and geometry on the horizontal XZ plane. GenerateToken feeds its
 * assembled text through Md5Sum and reads getTime twice. The only shared state is the fixed epoch
 * field used by the time readers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace BelnoFen.Utility
{
	public static class MyUtils
	{
		/// <summary>
		/// Unix epoch in UTC; getTime and getTimeSec subtract it from UtcNow, so both count from
		/// the same origin.
		/// </summary>
		static DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc); 
			
		/// <summary>
		/// Joins hardware fields, the current time and that time offset by 8 random bytes read as
		/// an Int64, Base64-encodes the UTF-8 text and returns its MD5, so the token is 32 hex
		/// characters and the random part changes the input on each call.
		/// </summary>
		public static string GenerateToken()
		{
			string data = string.Empty;
			data += "deviceUniqueIdentifier: " + SystemInfo.deviceUniqueIdentifier;
			data += "deviceModel: " + SystemInfo.deviceModel;
			data += "deviceName: " + SystemInfo.deviceName;
			data += "deviceType: " + SystemInfo.deviceType;
			data += "graphicsDeviceID: " + SystemInfo.graphicsDeviceID;
			data += "graphicsDeviceVendorID: " + SystemInfo.graphicsDeviceVendorID;
			data += "graphicsMemorySize: " + SystemInfo.graphicsMemorySize;
			data += "processorType: " + SystemInfo.processorType;
			data += "processorCount: " + SystemInfo.processorCount;
			data += "processorFrequency: " + SystemInfo.processorFrequency;
			data += "systemMemorySize: " + SystemInfo.systemMemorySize;
			data += "Now: " + getTime().ToString();
			byte[] randomBytes = new byte[8];
			using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			{
				rng.GetBytes(randomBytes);
			}
			data += "Random: " + (getTime() + BitConverter.ToInt64(randomBytes, 0)).ToString();
			
			byte[] byteData = System.Text.Encoding.UTF8.GetBytes(data);
			string base64 = System.Convert.ToBase64String(byteData);
			
			data = Md5Sum(base64);
			
			return data;
		}
		
		/// <summary>
		/// Each hash byte becomes two lowercase hex digits, e.g. 0x0a gives "0a", so the 16 bytes
		/// always give 32 characters.
		/// </summary>
		public static string Md5Sum(string strToEncrypt)
		{
			System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
			byte[] bytes = ue.GetBytes(strToEncrypt);
			
			// hash bytes
			System.Security.Cryptography.MD5CryptoServiceProvider md5 =
			new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] hashBytes = md5.ComputeHash(bytes);
			
			// Convert the hash bytes to a string (base 16)
			string hashString = string.Empty;
			
			for (int i = 0; i < hashBytes.Length; i++)
			{
				hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
			}
			
			return hashString.PadLeft(32, '0');
		}

		/// <summary>
		/// Milliseconds since the epoch, truncated toward zero; getDeltaTime subtracts an earlier
		/// reading from a fresh one.
		/// </summary>
		public static long getTime()
		{
			return (long)(System.DateTime.UtcNow - epochStart).TotalMilliseconds;
		}

		public static long getTimeSec()
		{
			return (long)(System.DateTime.UtcNow - epochStart).TotalSeconds;
		}
		
		public static long getDeltaTime(long time)
		{
			return getTime() - time;
		}

		/// <summary>
		/// Adding the milliseconds to now and subtracting now again yields a TimeSpan, printed as
		/// days, hours, minutes and seconds, e.g. 90061000 gives "1 1 1 1".
		/// </summary>
		public static string MSecToString(long time)
		{
			System.DateTime now = System.DateTime.Now;
			System.DateTime then = now.AddMilliseconds(time);
			TimeSpan timeDelta = then - now;
			return timeDelta.Days + " " + timeDelta.Hours + " " + timeDelta.Minutes + " " + timeDelta.Seconds;
		}

		/// <summary>
		/// Height is ignored: (0,5,0) to (3,0,4) gives 9 + 16 = 25.
		/// </summary>
		public static float getSqrDistanceXZ(Vector3 v1, Vector3 v2)
        {
			return getSqrDistanceXZ(v2 - v1);
        }
		public static float getSqrDistanceXZ(Vector3 V)
        {
			return V.x * V.x + V.z * V.z;
		}

		/// <summary>
		/// Zero gives an empty string and positives get a plus sign; the float keeps one decimal,
		/// e.g. 1.5 gives "+1.5" and -2 gives "-2.0".
		/// </summary>
		public static string GetString(float count) 
		{
			if (Mathf.Abs(count) == 0f) return string.Empty;
			string str = count.ToString("F1");
			return count > 0f ? "+" + str : str;
		}

		public static string GetString(int count) 
		{
			if (Mathf.Abs(count) == 0) return string.Empty;
			string str = count.ToString();
			return count > 0 ? "+" + str : str;
		}

		/// <summary>
		/// Even-odd test on XZ: j trails i from the last vertex, so every edge including the
		/// closing one is checked. An edge flips the result when its z span holds the point and its
		/// x at that z lies left of the point. The half-open span counts a shared vertex once and
		/// skips flat edges, keeping the divisor nonzero. An empty array gives false.
		/// </summary>
		public static bool PointInPoligon(Vector3 point, Vector3[] poligon)
		{
			bool result = false;
			int verticesWithinPolygon = poligon.Length;
			for(int i=0, j = verticesWithinPolygon-1; i < verticesWithinPolygon; j = i++) 
			{
				if( poligon[i].z <= point.z && point.z < poligon[j].z || poligon[j].z <= point.z && point.z < poligon[i].z) 
				{
					if( point.x > (poligon[j].x - poligon[i].x) * (point.z - poligon[i].z) / (poligon[j].z - poligon[i].z) + poligon[i].x ) 
					{
						result = !result;
					}
					
				}
			}
			return result;
		}

		/* Signed angle (in degrees) from dirA to dirB, measured around the given axis
		 * after projecting both directions onto the plane orthogonal to that axis.
		 */
		public static float AngleAroundAxisZ(Vector3 dirA, Vector3 dirB)
		{
			// Measures around the world up (y) axis.
			return AngleAroundAxis (dirA, dirB, Vector3.up);
		}
		public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
		{
			// Project A and B onto the plane orthogonal target axis
			dirA = dirA - Vector3.Project(dirA, axis);
			dirB = dirB - Vector3.Project(dirB, axis);
			
			// Find (positive) angle between A and B
			float angle = Vector3.Angle(dirA, dirB);
			
			// Return angle multiplied with 1 or -1
			return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
		}


		/// <summary>
		/// Ties keep the earlier element; an empty list returns Vector3.zero.
		/// </summary>
		public static Vector3 GetNear(Vector3 position, List<Vector3> list)
		{
			if (list.Count <= 0) return Vector3.zero;

			int index = 0;
			float min = Vector3.Distance(list[index], position);
			float currMin;
			for (int i = 1; i < list.Count; i++)
			{
				currMin = Vector3.Distance(list[i], position);
				if (currMin < min)
				{
					min = currMin;
					index = i;
				}
			}
			return list[index];
		}
	}
}
