/*
 * One cached banner record that pairs a key with its image file path, serialized as XML.
 */
using UnityEngine;

namespace PelteTra.Unity.Api {
    public class ImageCacheDataModel
    {
		public string key;
		public string path;
		
		public ImageCacheDataModel() {
			
		}
		
        public ImageCacheDataModel(string key, string path)
        {
			this.key = key;
            this.path = path;
        }
    }
}
