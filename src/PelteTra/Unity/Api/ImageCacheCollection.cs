/*
 * Persists the list of cached banner images as an XML file under the app's persistent data folder.
 * LoadFromPersistentData creates the folder and an empty file when they are missing, so a first
 * call reads an empty list instead of failing. SaveToPersistentData overwrites the file with the
 * full collection. Every read and write builds its serializer with the same root name as the
 * type's XmlType, so the root element matches both ways.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using UnityEngine;

namespace PelteTra.Unity.Api {
    [XmlType("cached_banners_collection")]
    public class ImageCacheCollection
    {
        #region fields
        
        /// <summary>
        /// Each entry maps a banner key to its image path; XmlSerializer fills this list on load.
        /// </summary>
        [XmlArray("cached_banners")] 
        public List<ImageCacheDataModel> CachedBanners;

        #endregion

        private const string FILE_NAME = "/cachedBanners.xml";
        #region public
        
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; it leaves CachedBanners null until
        /// deserialization or CreateEmpty fills it.
        /// </summary>
        public ImageCacheCollection() 
        {
			
        }

        #endregion
		#region util
		
        private static void CreateEmpty() 
        {
            var empty = new ImageCacheCollection();
			empty.CachedBanners = new List<ImageCacheDataModel>();
			
            XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
            // The false argument means overwrite, so any existing file is replaced with an empty
            // collection.
            TextWriter textWriter = new StreamWriter(PersistentPathWithFileName,false);
            serializer.Serialize(textWriter, empty);
            textWriter.Close();
        }
		
        public static ImageCacheCollection LoadFromPersistentData()
        {
            var persistenDataDirectoryInfo = new DirectoryInfo(PersistentPath);

            if (!persistenDataDirectoryInfo.Exists) {
                persistenDataDirectoryInfo.Create();
            }

            var info = new FileInfo(PersistentPathWithFileName);
			
            if (!info.Exists) {
                CreateEmpty();
            }

			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
			
			using XmlReader reader = XmlReader.Create(PersistentPathWithFileName);
            ImageCacheCollection collection = serializer.Deserialize(reader) as ImageCacheCollection;
			
            reader.Close();
			
            return collection;
        }
		
        public static void SaveToPersistentData(ImageCacheCollection collection) 
        {

			XmlSerializer serializer = new XmlSerializer(typeof(ImageCacheCollection), new XmlRootAttribute("cached_banners_collection"));
            // This constructor also overwrites rather than appends, so each save replaces the
            // whole file.
            TextWriter textWriter = new StreamWriter(PersistentPathWithFileName);
            
            serializer.Serialize(textWriter, collection);
            textWriter.Close();
        }
		
        /// <summary>
        /// Removes only the index file; image files under the banners folder stay on disk.
        /// </summary>
        public static void DeleteCurrentCachedBanners()
        {
            var info = new FileInfo(PersistentPathWithFileName);
            if (info.Exists)
            {
                info.Delete();
            }
        }
		
		#endregion
		#region private
		
        public static string PersistentPath
        {
            get
            {
                return Application.persistentDataPath + "/QuariTo/data";
            }
        }

        public static string PersistentPathWithFileName
        {
            get
            {
				return PersistentPath + FILE_NAME;
            }
        }
		
        #endregion
    }
}
