/*
 * Serializable table holding the monster rows as an SDataMonster array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Monster : SystemData_Base
	{
		[SerializeField] public SDataMonster[] data;
	}
}
