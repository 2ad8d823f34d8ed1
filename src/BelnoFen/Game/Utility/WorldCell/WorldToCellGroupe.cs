/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;

namespace BelnoFen.Game.Utility.WorldCell
{
	public class WorldToCellGroupe : MonoBehaviour
	{

	}
}
