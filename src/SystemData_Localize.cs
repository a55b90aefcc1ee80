/*
 * Serializable table holding the localization rows as an array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Localize : SystemData_Base
	{
		[SerializeField] public SDataLocalize[] data;
	}
}
