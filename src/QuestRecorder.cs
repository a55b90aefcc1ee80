/*
 * Counts a run's deaths, revives and opened boxes, collects picked items, and logs each event
 * under the GameMgr given at construction.
 */
using System.Collections.Generic;

namespace Ire
{
	// Records a quest run for the result screen: play seconds, deaths, revives, picked items and
	// opened boxes.
	public class QuestRecorder
	{
		GameMgr gm;

		/// <summary>
		/// Set from outside; the recorder only reads it for the death log.
		/// </summary>
		public float PlaySecond { get; set; }
		public int DieCount { get; private set; }
		public int ReviveCount { get; private set; }
		public int OpenBoxCount { get; private set; }
		public List<DropData> PickedItems = new List<DropData>();

		public QuestRecorder(GameMgr gm)
		{
			this.gm = gm;
		}

		public void OnPlayerDie()
		{
			++DieCount;
			GameCore.LogDebug(gm, "Recorder die " + DieCount + " at " + PlaySecond.ToString("0.00") + "s");
		}

		public void OnPlayerRevive()
		{
			++ReviveCount;
			GameCore.LogDebug(gm, "Recorder revive " + ReviveCount);
		}

		public void PickupDropItems(DropData[] items)
		{
			// A null array is ignored; items are appended as given, with duplicates kept.
			if (items == null)
			{
				return;
			}
			for (int i = 0; i < items.Length; ++i)
			{
				PickedItems.Add(items[i]);
				GameCore.LogDebug(gm, "Recorder pickup item " + items[i].index + " x" + items[i].count);
			}
		}

		public void OnOpenTresureBox()
		{
			++OpenBoxCount;
			GameCore.LogDebug(gm, "Recorder open box " + OpenBoxCount);
		}
	}
}
