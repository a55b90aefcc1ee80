/*
 * Keys popup records by their Index field within SDataIndexMgr.
 */
namespace Ire
{
	public class SDataPopupMgr : SDataIndexMgr<SDataPopup>
	{
		protected override int GetIndex(SDataPopup data)
		{
			return data.Index;
		}
	}
}
