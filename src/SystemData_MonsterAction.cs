/*
 * Serializable table holding the monster action rows as an SDataAction array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_MonsterAction : SystemData_Base
	{
		[SerializeField] public SDataAction[] data;
	}
}
