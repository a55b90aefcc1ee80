/*
 * Serializable table holding the quest rows as an SDataQuest array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Quest : SystemData_Base
	{
		[SerializeField] public SDataQuest[] data;
	}
}
