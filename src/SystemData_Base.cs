using System;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Base of the system-data table assets; each holds its rows in a public `data` array.
	/// </summary>
	[Serializable]
	public class SystemData_Base : ScriptableObject
	{
	}
}
