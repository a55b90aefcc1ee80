namespace Ire
{
	/// <summary>
	/// Adds no members; everything comes from SDataActionMgr.
	/// </summary>
	public class SDataPlayerActionMgr : SDataActionMgr
	{
	}
}
