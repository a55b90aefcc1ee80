namespace Ire
{
	/// <summary>
	/// Player levels keyed by Level; each level starts at Start_Exp.
	/// </summary>
	public class SDataPlayerMgr : SDataIndexMgr<SDataPlayer>
	{
		protected override int GetIndex(SDataPlayer data)
		{
			return data.Level;
		}

		/// <summary>
		/// The highest level whose start exp the given exp reaches; null (logged) when it reaches none.
		/// </summary>
		public SDataPlayer FindByExp(long exp)
		{
			SDataPlayer found = null;
			foreach (SDataPlayer data in dataList.Values)
			{
				if (data.Start_Exp <= exp && (found == null || data.Level > found.Level))
				{
					found = data;
				}
			}
			if (found == null)
			{
				GameCore.LogError("Cant find SDataPlayer for exp " + exp);
			}
			return found;
		}
	}
}
