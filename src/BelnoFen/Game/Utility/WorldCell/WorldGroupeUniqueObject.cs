/*
 * Empty marker whose active UniqueObject children WorldCellSave saves as unique templates.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	public class WorldGroupeUniqueObject : MonoBehaviour 
	{
	
	}
}
