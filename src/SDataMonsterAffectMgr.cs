/*
 * Adds no members; everything comes from SDataAffectMgr.
 */
namespace Ire
{
	public class SDataMonsterAffectMgr : SDataAffectMgr
	{
	}
}
