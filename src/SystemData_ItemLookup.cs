using System;

namespace Ire
{
	/// <summary>
	/// Item lookup asset referenced by ComSDataPrefabList; no table reads it.
	/// </summary>
	[Serializable]
	public class SystemData_ItemLookup : SystemData_Base
	{
	}
}
