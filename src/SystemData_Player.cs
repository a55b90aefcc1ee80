/*
 * Serializable table holding the player rows as an SDataPlayer array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Player : SystemData_Base
	{
		[SerializeField] public SDataPlayer[] data;
	}
}
