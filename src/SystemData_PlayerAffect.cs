/*
 * Serializable table holding the player affect rows as an SDataAffect array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_PlayerAffect : SystemData_Base
	{
		[SerializeField] public SDataAffect[] data;
	}
}
