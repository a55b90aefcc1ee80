/*
 * Shows one monster for previewing animations. Start calls Init, which loads the prefab named by
 * the monster table row. Spawn instantiates a fresh copy at the spawner, hides its shadow, reads
 * the layer-0 state list from the Mecanim event data and plays the first state. NextAni and
 * PrevAni step through that list with wraparound.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ire
{
	public class MonsterDummySpawner : Spawner
	{
		public int monster_index;
		
		protected GameObject monster_prefab;
		private MonsterController controller;
		private List<int> states;
		private int stateIndex;
		
		public MonsterDummySpawner():
			base()
		{
		}
		
		public void Start()
		{
			Init();
		}
		
		public override void Init()
		{
			// A zero or negative index, or a missing row, leaves the prefab null.
			if(monster_index>0) {
				SDataMonster monsterData=SystemDataMgr.Instance.MonsterMgr.Find(monster_index);
				if(monsterData!=null) {
					monster_prefab=ResourcesMgr.LoadResource("Monster/"+monsterData.Resource) as GameObject;
				}
			}
		}
		
		public override GameObject Spawn()
		{
			spawned=Instantiate(monster_prefab, transform.position, transform.rotation);
			spawned.SetActive(true);
			controller=spawned.GetComponent<MonsterController>();
			
			// The controller's event data is registered with the manager before the state list is
			// read from it.
			MecanimEventManager.SetEventDataSource(controller.mecanimEventData);
			controller.CharacterAnimation.Reset();
			
			Transform shadow=Util.FindRecursively(spawned.transform, "Shadow");
			if(shadow!=null) {
				shadow.gameObject.SetActive(false);
			}
			
			controller.MonsterIndex=monster_index;
			controller.LoadAdditionalData();
			
			MecanimEventEmitter mee=controller.GetComponentInChildren<MecanimEventEmitter>();
			// States are read for layer 0 of the emitter's animator controller, and playback
			// restarts at the first one.
			states=MecanimEventManager.GetStates(mee.animatorController.GetInstanceID(), 0);
			stateIndex=0;
			
			PlayAni();
			
			return spawned;
		}
		
		public override void Despawn()
		{
			Destroy(spawned);
		}
		
		public void NextAni()
		{
			stateIndex++;
			// With 5 states, index 4 steps to 5 and wraps to 0.
			if(stateIndex>=states.Count) {
				stateIndex=0;
			}
			PlayAni();
		}

		public void PrevAni()
		{
			stateIndex--;
			// With 5 states, index 0 steps to -1 and wraps to 4.
			if(stateIndex<0) {
				stateIndex=states.Count-1;
			}
			PlayAni();
		}

		public void PlayAni()
		{
			Animator anim=controller.CharacterAnimation.animator;
			anim.Play(states[stateIndex], 0);

			string stateName=MecanimStates.GetStateName(states[stateIndex]);
			// A state name such as "Stun" turns stun on; any other name releases it. A name
			// containing "Run" drives forward.
			if(stateName.Contains("Stun")) {
				controller.CharacterAnimation.Stun();
			}else {
				controller.CharacterAnimation.ReleaseStun();
			}

			if(stateName.Contains("Run")) {
				controller.CharacterAnimation.SetCommand(Vector3.forward, Command.Run);
			}else {
				controller.CharacterAnimation.SetCommand(Vector3.zero, Command.None);
			}
		}
	}
}
