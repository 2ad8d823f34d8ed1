/*
 * Plain data carriers for click details and for load, show and click responses; the show response
 * also carries the token that the cache stores.
 */
using UnityEngine;

namespace PelteTra.Unity.Api {
	public class QuariToBannerClickInfo {
		public long time;
		public int clickPosX;
		public int clickPosY;
	}
	
	public class QuariToBannerClickRequestData {
		public bool success;
		public string error;
		public string v;
	}
	
	public class QuariToBannerLoadRequestData {
		public bool success;
		public int error;
		public string v;
		public string result;
	}
	
	public class QuariToBannerShowRequestData {
		public bool success;
		public string error;
		public string v;
		public string token;
	}
}
