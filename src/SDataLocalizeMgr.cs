using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// Localize rows keyed by Key; a repeated key aborts Initialize with false, keeping the rows before it.
	/// </summary>
	public class SDataLocalizeMgr
	{
		public Dictionary<string, SDataLocalize> dataList = new Dictionary<string, SDataLocalize>();

		public bool Initialize(SDataLocalize[] array)
		{
			for (int i = 0, max = array.Length; i < max; ++i)
			{
				if (dataList.ContainsKey(array[i].Key))
				{
					GameCore.LogError(" contain same Key " + array[i].Key);
					return false;
				}
				dataList.Add(array[i].Key, array[i]);
			}
			return true;
		}
	}
}
