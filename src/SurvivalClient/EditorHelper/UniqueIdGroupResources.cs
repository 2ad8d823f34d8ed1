/*
 * SetUniqueIdResources numbers this object's ResourceObject children under Type.
 */
using System;
using UnityEngine;

namespace SurvivalClient.EditorHelper
{
	public class UniqueIdGroupResources : MonoBehaviour
	{
		public int Type;
	}
}
