/*
 * Serializable table holding the popup rows as an SDataPopup array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_Popup : SystemData_Base
	{
		[SerializeField] public SDataPopup[] data;
	}
}
