using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	// Owner of a group of spawners (its children). The spawners report combat, damage, deaths,
	// suicides and ends here. A key mother is one of the quest's goals: once every spawner of
	// the group has died GameMgr is told KeyMotherDie, once every one has ended KeyMotherEnd.
	// Tribe is the tribe of the group's monsters (set by the spawners from the monster data).
	public class Mother : MonoBehaviour
	{
		public bool is_key = false;

		Tribe tribe;
		public Tribe Tribe { get { return tribe; } set { tribe = value; } }

		List<Spawner> spawners = null;
		HashSet<Spawner> died = new HashSet<Spawner>();
		HashSet<Spawner> ended = new HashSet<Spawner>();
		bool inCombat = false;
		bool isDie = false;
		bool isEnd = false;
		bool registered = false;

		public bool IsEnd { get { return isEnd; } }

		// The group's spawners, gathered on first use (spawners may report during GameMgr's
		// Awake, before this object's own Awake).
		public List<Spawner> Spawners
		{
			get
			{
				if (spawners == null)
				{
					spawners = new List<Spawner>(GetComponentsInChildren<Spawner>(true));
				}
				return spawners;
			}
		}

		GameMgr GM
		{
			get { return Util.GetGameManager(); }
		}

		void Start()
		{
			// A group with no spawner left for this quest level is no goal.
			Spawners.RemoveAll(s => s == null);
			if (is_key && Spawners.Count > 0)
			{
				GM.RegisterKeyMother(this);
				registered = true;
			}
		}

		public void RemoveUnusedSpawner(Spawner spawner)
		{
			Spawners.Remove(spawner);
		}

		// The first spawner to fight brings the rest of the group that is already out (idle,
		// waiting or patrolling) into the fight.
		public void StartCombat()
		{
			if (inCombat)
			{
				return;
			}
			inCombat = true;
			GameCore.LogDebug(this, "StartCombat");

			foreach (Spawner s in Spawners.ToArray())
			{
				MonsterBaseSpawner msp = s as MonsterBaseSpawner;
				if (msp == null)
				{
					continue;
				}
				Spawner.State state = msp.GetState();
				if (state == Spawner.State.Idle || state == Spawner.State.Wait || state == Spawner.State.Patrol)
				{
					msp.OnAttack();
				}
			}
		}

		// A member of the group was hit: the whole group fights back.
		public void Hit(float remainHp)
		{
			StartCombat();
		}

		// A monster of the group killed itself: the others that are still out play the
		// player-success reaction.
		public void SuicideSpawner(Spawner spawner)
		{
			GameCore.LogDebug(this, "SuicideSpawner " + spawner.name);
			foreach (Spawner s in Spawners.ToArray())
			{
				if (s != null && s != spawner)
				{
					s.OnSuicide();
				}
			}
		}

		// A boss of the group calls for help: every spawner of the group spawns at the point
		// (or, if already out, joins the fight).
		public void PlaySummon(Vector3 pos)
		{
			GameCore.LogDebug(this, "PlaySummon at " + pos);
			foreach (Spawner s in Spawners.ToArray())
			{
				if (s != null && !ended.Contains(s))
				{
					s.OnSummon(pos, "OnEncounter");
				}
			}
		}

		// Once every spawner of the group has died, a key mother is reported dead (its dying
		// monsters are still out, so GameMgr can see them).
		public void DieSpawner(Spawner spawner)
		{
			if (!died.Add(spawner))
			{
				return;
			}
			GameCore.LogDebug(this, "DieSpawner " + spawner.name + " (" + died.Count + "/" + Spawners.Count + ")");
			if (AllIn(died))
			{
				ReportDie();
			}
		}

		// Once every spawner of the group has ended, a key mother is reported ended.
		public void EndSpawner(Spawner spawner)
		{
			if (!ended.Add(spawner) || isEnd)
			{
				return;
			}
			GameCore.LogDebug(this, "EndSpawner " + spawner.name + " (" + ended.Count + "/" + Spawners.Count + ")");
			if (!AllIn(ended))
			{
				return;
			}

			isEnd = true;
			ReportDie();
			if (registered)
			{
				GM.KeyMotherEnd();
			}
		}

		// Spawners that removed themselves for this quest level are no longer waited for.
		bool AllIn(HashSet<Spawner> set)
		{
			Spawners.RemoveAll(s => s == null);
			foreach (Spawner s in Spawners)
			{
				if (!set.Contains(s))
				{
					return false;
				}
			}
			return true;
		}

		void ReportDie()
		{
			if (isDie)
			{
				return;
			}
			isDie = true;
			GameCore.LogDebug(this, "all spawners died, tribe " + tribe);
			if (registered)
			{
				GM.KeyMotherDie(this);
			}
		}
	}
}
