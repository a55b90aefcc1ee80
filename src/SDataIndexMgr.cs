using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// A table of rows keyed by an int index. Like SDataAffectMgr, a repeated index aborts Initialize with
	/// false and keeps the rows added before it.
	/// </summary>
	public abstract class SDataIndexMgr<T> where T : class
	{
		public Dictionary<int, T> dataList = new Dictionary<int, T>();

		protected abstract int GetIndex(T data);

		public bool Initialize(T[] array)
		{
			for (int i = 0, max = array.Length; i < max; ++i)
			{
				int index = GetIndex(array[i]);
				if (dataList.ContainsKey(index))
				{
					GameCore.LogError(" contain same Index " + typeof(T).Name + " " + index);
					return false;
				}
				dataList.Add(index, array[i]);
			}
			return true;
		}

		public virtual void Clear()
		{
			dataList.Clear();
		}

		/// <summary>
		/// Returns null when the index is absent, and logs it.
		/// </summary>
		public T Find(int index)
		{
			return Find(index, true);
		}

		public T Find(int index, bool logError)
		{
			T data = null;
			if (dataList.TryGetValue(index, out data))
			{
				return data;
			}
			if (logError)
			{
				GameCore.LogError("Cant find " + typeof(T).Name + " " + index);
			}
			return null;
		}
	}
}
