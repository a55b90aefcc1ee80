namespace Ire
{
	/// <summary>
	/// A breakable seal stone placed by a SealStoneSpawner; breaking it reports to the spawner.
	/// </summary>
	public class SealStoneController : BreakableController
	{
		private int monsterIndex;

		public int MonsterIndex { get { return monsterIndex; } set { monsterIndex = value; } }

		public void OnSpawned()
		{
			Reset();
		}
	}
}
