/*
 * Empty marker whose active children WorldCellSave saves as static templates.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	public class WorldGroupeStaticObject : MonoBehaviour 
	{
	
	}
}
