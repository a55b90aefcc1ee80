/*
 * Keys random skill records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataRandomSkillMgr : SDataIndexMgr<SDataRandomSkill>
	{
		protected override int GetIndex(SDataRandomSkill data)
		{
			return data.Index;
		}
	}
}
