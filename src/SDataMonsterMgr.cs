/*
 * Keys monster records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataMonsterMgr : SDataIndexMgr<SDataMonster>
	{
		protected override int GetIndex(SDataMonster data)
		{
			return data.Index;
		}
	}
}
