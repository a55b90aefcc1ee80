/*
 * Serializable table holding the combo attack rows as an array.
 */
using System;
using UnityEngine;

namespace Ire
{
	[Serializable]
	public class SystemData_ComboAttack : SystemData_Base
	{
		[SerializeField] public SDataComboAttack[] data;
	}
}
