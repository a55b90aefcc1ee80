namespace Ire
{
	/// <summary>
	/// A breakable seal stone placed by a SealStoneSpawner; breaking it reports to the spawner.
	/// </summary>
	public class SealStoneController : BreakableController
	{
		public int MonsterIndex { get; set; }

		public void OnSpawned()
		{
			Reset();
		}
	}
}
