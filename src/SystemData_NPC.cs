/*
 * Serializable table holding the NPC rows as an SDataNPC array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_NPC : SystemData_Base
	{
		[SerializeField] public SDataNPC[] data;
	}
}
