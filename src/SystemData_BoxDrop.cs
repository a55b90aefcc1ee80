/*
 * Serializable table holding the box drop rows as an SDataBoxDrop array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_BoxDrop : SystemData_Base
	{
		[SerializeField] public SDataBoxDrop[] data;
	}
}
