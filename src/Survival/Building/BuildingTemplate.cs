/*
 * Serializable record of a placed building, read by BuildScript.BuildingSpawn and
 * BuildBlock.LoadObject.
 */
using UnityEngine;

namespace Survival.Building
{
    [System.Serializable]
	public class BuildingTemplate
    {
        public int buildingUniqueId;
        public int buildingId;
        public int childId;
        public SerializableVector3 pos;
        /// <summary>
        /// Degrees about the y axis.
        /// </summary>
        public int heading;
        public short currentHp;
    }
}
