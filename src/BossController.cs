namespace Ire
{
	/// <summary>
	/// A key monster; GameMgr tells bosses apart by type (tips, key enemy position).
	/// </summary>
	public class BossController : MonsterController
	{
	}
}
