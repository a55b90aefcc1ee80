namespace Ire
{
	/// <summary>
	/// A named monster fighting on the player's side.
	/// </summary>
	public class ActorController : MonsterController
	{
		private string characterName = string.Empty;

		public string CharacterName { get { return characterName; } }

		public void SetCharacterInfo(string name, int level)
		{
			this.characterName = name;
			this.level = level;
		}
	}
}
