/*
 * Serializable table holding the player action rows as an SDataAction array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_PlayerAction : SystemData_Base
	{
		[SerializeField] public SDataAction[] data;
	}
}
