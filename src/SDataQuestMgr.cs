/*
 * Keys quest records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataQuestMgr : SDataIndexMgr<SDataQuest>
	{
		protected override int GetIndex(SDataQuest data)
		{
			return data.Index;
		}
	}
}
