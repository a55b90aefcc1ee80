/*
 * Shows a combined comrade model in a preview scene and steps through its animator states. Awake
 * runs Init directly. Spawn builds the model once, strips weapon trails and the shadow, registers
 * its mecanim event data, collects the layer-0 state list and plays the first state. NextAni and
 * PrevAni move a wrapping index through that list, and PlayAni plays the state and sets stun and
 * run flags from the state's name. Despawn destroys the model instead of returning it to the
 * spawner.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
    public class PreviewDummySpawner : DummySpawner
    {
        ComradeController controller;
        // 애니 프리뷰 관련
        List<int> states;
        int stateIndex;

        protected override void Awake()
        {
            base.Awake();

            Init();
        }

        public override GameObject Spawn()
        {
            // Repeated calls return the existing model, so the state list is built only once.
            if (spawned != null)
                return spawned;

            SDataItem weapon_item = SystemDataMgr.Instance.ItemMgr.Find(weapon, false);
            GameObject original = ResourcesMgr.LoadResource("Player/" + weapon_item.Type + "/Comrade") as GameObject;
            GameObject instance = GameObject.Instantiate(original, cachedPosition, cachedRotation);
            if (instance != null)
            {
                // Unlike PlayerSpawner, the cape is always included here.
                spawned = character.Combine(true, instance, weapon, upper, lower, head, gloves, boots, cape);
                spawned.SetActive(true);
                // weapon에 trail 달려있어서 애니 프리뷰시 삭제해줘야함
                RemoveWeaponTrail(spawned.transform);

                controller = spawned.GetComponent<ComradeController>();
                // The controller's event data is registered before the animation reset, so reset
                // events refer to this model.
                MecanimEventManager.SetEventDataSource(controller.mecanimEventData);
                controller.CharacterAnimation.Reset(); // 이벤트 인자들 초기화

                // AD 시작 시퀀스 상의 문제로 강제로 그림자 삭제
                Transform trans = Util.FindRecursively(spawned.transform, "Shadow");
                if (trans != null)
                    trans.gameObject.SetActive(false);

                controller.LoadAdditionalData();

                // 돌아가는 애니 리스트 뽑기
                MecanimEventEmitter evt = controller.GetComponentInChildren<MecanimEventEmitter>();
                // States come from layer 0 of the animator controller found on the emitter.
                // stateIndex restarts at 0 for a new model.
                states = MecanimEventManager.GetStates(evt.animatorController.GetInstanceID(), 0);
                stateIndex = 0;
                // 처음 애니 출력하기
                PlayAni();
            }
            else
                GameCore.LogError("fail to spawn " + original.name);

            original = null;

            return spawned;
        }

        /// <summary>
        /// weapon에 trail 달려있어서 진행씬에서 이펙트 이상하게 표시되어서 추가
        /// </summary>
        /// <param name="dummy"></param>
        void RemoveWeaponTrail(Transform dummy)
        {
            // right weapon
            Transform weapon = Util.FindRecursively(dummy, "Weapon_R");
            if (weapon != null)
            {
                MeleeWeaponTrail trail = weapon.GetComponentInChildren<MeleeWeaponTrail>();
                if (trail != null)
                {
                    Destroy(trail.gameObject);
                }
            }

            // left weapon
            Transform weapon2 = Util.FindRecursively(dummy, "Weapon_L");
            if (weapon2 != null)
            {
                MeleeWeaponTrail trail = weapon2.GetComponentInChildren<MeleeWeaponTrail>();
                if (trail != null)
                {
                    Destroy(trail.gameObject);
                }
            }
        }

        public override void Despawn()
        {
            if (spawned != null)
            {
                // Destroyed rather than re-parented, so the next Spawn rebuilds the model from the
                // prefab.
                Destroy(spawned);
                spawned = null;
                character.Despawn();
            }
        }

        // 프리뷰씬의 다음, 이전버튼에 의해서 호출
        public void NextAni()
        {
            // With 5 states, index 4 advances to 5 and wraps to 0.
            stateIndex++;
            //꼬리물기 형식으로 다음 애니를 출력
            if (stateIndex >= states.Count)
                stateIndex = 0;

            PlayAni();
        }

        public void PrevAni()
        {
            // With 5 states, index 0 goes to -1 and wraps to 4.
            stateIndex--;
            //꼬리물기 형식으로 이전 애니를 출력
            if (stateIndex < 0)
                stateIndex = states.Count - 1;

            PlayAni();
        }

        // 각 애니에 대한 설정들을 처리.
        public void PlayAni()
        {
            Animator anima = controller.CharacterAnimation.animator;
            anima.Play(states[stateIndex], 0); // 인덱스에 해당하는 애니 state 출력
            string state_name = MecanimStates.GetStateName(states[stateIndex]);
            // Flags are chosen by substring of the state name: "Stun" states enable stun and every
            // other state releases it. "Run" states get a forward Run command, and all others get
            // no command.
            if (state_name.Contains("Stun"))
                controller.CharacterAnimation.Stun();
            else
                controller.CharacterAnimation.ReleaseStun();

            // 픽션 스피드를 위해서 Run일때만
            if (state_name.Contains("Run"))
                controller.CharacterAnimation.SetCommand(Vector3.forward, Command.Run);
            else
                controller.CharacterAnimation.SetCommand(Vector3.zero, Command.None);

        }
    }
}
