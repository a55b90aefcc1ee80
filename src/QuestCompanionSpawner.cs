/*
 * A companion spawner driven by a child PickerSpawnedController. Start links the picker back to
 * this spawner and hides it, OnIdle shows it, and OnPicked spawns the companion and sets the
 * Encounter state.
 */
using UnityEngine;

namespace Ire
{
    /// <summary>
    /// 퀘스트씬 스폰된 캐릭터가 픽업될때 스폰되는 캐릭터
    /// </summary>
	public class QuestCompanionSpawner : CompanionSpawner
	{
        PickerSpawnedController tombStone;   // 픽커 캐릭터

        void Start()
        {
            tombStone = GetComponentInChildren<PickerSpawnedController>();
            tombStone.Spawner = this;
            OnHide();
        }

        public void OnPicked()
        {
           Spawn();
           SetState(State.Encounter);
        }

        public void OnHide()
        {
            tombStone.gameObject.SetActive(false);
        }

        public void OnIdle()
        {
            tombStone.gameObject.SetActive(true);
        }
    }
}
