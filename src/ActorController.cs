namespace Ire
{
	/// <summary>
	/// A named monster fighting on the player's side.
	/// </summary>
	public class ActorController : MonsterController
	{
		public void SetCharacterInfo(string name, int level)
		{
			this.level = level;
		}
	}
}
