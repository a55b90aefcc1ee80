/*
 * Adds no members; everything comes from SDataActionMgr.
 */
namespace Ire
{
	public class SDataMonsterActionMgr : SDataActionMgr
	{
	}
}
