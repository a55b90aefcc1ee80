namespace Ire
{
	// The local user's persistent state across quests: chosen difficulty (PlayRounds),
	// experience and level, gems, play time and the inventory.
	public class Player
	{
		static Player instance;
		public static Player Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new Player();
				}
				return instance;
			}
		}

		int gem = 0;
		bool isInitialize = false;
		InventoryMgr invenMgr = new InventoryMgr();

		// Difficulty 1-4 chosen for the quests; spawners pick their per-level entries by it.
		public int PlayRounds { get; set; }

		public long EXP { get; set; }

		// Play time of earlier sessions in seconds; the save adds the current session to it.
		public float PlayTime { get; set; }

		public InventoryMgr InvenMgr { get { return invenMgr; } }

		public int Gem { get { return gem; } }
		public bool IsInitialize { get { return isInitialize; } }

		Player()
		{
			PlayRounds = 1;
		}

		// The highest level of the player table whose start exp EXP reaches.
		public int Level
		{
			get
			{
				SDataPlayer data = SystemDataMgr.Instance.PlayerMgr.FindByExp(EXP);
				return data != null ? data.Level : 1;
			}
		}

		// Reads the saved gems once; a missing save starts at 0.
		public void InitCurrency()
		{
			int saved;
			gem = SaveDataMgr.LoadUserData<int>("UserGem", out saved) ? saved : 0;
			isInitialize = true;
			GameCore.LogDebug("InitCurrency gem " + gem);
		}

		public void AddGem(int gem)
		{
			this.gem += gem;
			GameCore.LogDebug("AddGem " + gem + " -> " + this.gem);
		}
	}
}
