/*
 * Serializable table holding the monster affect rows as an SDataAffect array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_MonsterAffect : SystemData_Base
	{
		[SerializeField] public SDataAffect[] data;
	}
}
