/*
 * Serializable table holding the item rows as an SDataItem array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Item : SystemData_Base
	{
		[SerializeField] public SDataItem[] data;
	}
}
