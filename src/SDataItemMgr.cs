/*
 * Keys item records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataItemMgr : SDataIndexMgr<SDataItem>
	{
		protected override int GetIndex(SDataItem data)
		{
			return data.Index;
		}
	}
}
