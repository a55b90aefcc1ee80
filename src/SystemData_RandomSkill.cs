/*
 * Serializable table holding the random skill rows as an array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_RandomSkill : SystemData_Base
	{
		[SerializeField] public SDataRandomSkill[] data;
	}
}
