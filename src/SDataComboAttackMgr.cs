/*
 * Keys combo attack records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataComboAttackMgr : SDataIndexMgr<SDataComboAttack>
	{
		protected override int GetIndex(SDataComboAttack data)
		{
			return data.Index;
		}
	}
}
