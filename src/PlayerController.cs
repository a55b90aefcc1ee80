using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// The local player's character: player action and affect tables, rage, weapon, camera, cut
	/// scenes, revive; its death goes through GameMgr's player death.
	/// </summary>
	public class PlayerController : MoveController
	{
		public MecanimEventData mecanimEventData;

		private Vector3 startFallingPoint = new Vector3(0.0f, float.MaxValue, 0.0f);

		public Rage Rage { get { return rage; } }

		/// <summary>
		/// Where the character last left the ground; y is float.MaxValue while it stands on it.
		/// </summary>
		public Vector3 StartFallingPoint { get { return startFallingPoint; } }

		protected override bool UsePlayerData
		{
			get { return true; }
		}

		protected override void Reset()
		{
			base.Reset();
			startFallingPoint = new Vector3(0.0f, float.MaxValue, 0.0f);
		}

		protected override void Update()
		{
			base.Update();
			RaycastHit hit;
			int ground = LayerMask.NameToLayer("ground");
			bool grounded = ground >= 0 && Physics.Raycast(cachedTransform.position + Vector3.up * 0.5f, -Vector3.up, out hit, 1.5f, 1 << ground);
			if (grounded)
			{
				startFallingPoint = new Vector3(0.0f, float.MaxValue, 0.0f);
			}
			else if (startFallingPoint.y == float.MaxValue)
			{
				startFallingPoint = cachedTransform.position;
			}
		}

		public void SetCharacterInfo(int level)
		{
			this.level = level;
		}

		public void SetData(List<InventoryData> items)
		{
		}

		/// <summary>
		/// The weapon's type keys the player's action list and is the animation's item type, which
		/// picks the element particle folder.
		/// </summary>
		public void SetWeapon(SDataItem weapon)
		{
			if (weapon == null)
			{
				return;
			}
			actionKey = weapon.Type.ToString();
			if (characterAnimation != null)
			{
				characterAnimation.itemType = weapon.Type;
			}
		}

		public void LoadAdditionalData()
		{
			LoadActionEffects(mecanimEventData);
			if (characterAnimation != null)
			{
				characterAnimation.SetParticlePrefabs();
			}
		}

		public void SetCameraMan(CameraMan cm)
		{
			cameraMan = cm;
		}

		public void OnPickupItem()
		{
			GameCore.LogDebug(name + " picked up items");
		}

		public void OnStartCutScene()
		{
			Move(Vector3.zero);
			if (characterAnimation != null)
			{
				characterAnimation.Pause();
			}
		}

		public void OnEndCutScene()
		{
			if (characterAnimation != null)
			{
				characterAnimation.Resume();
				characterAnimation.Idle();
			}
		}

		public void Revive()
		{
			Reset();
			if (characterAnimation != null)
			{
				characterAnimation.Revive();
			}
		}

		protected override void OnDie()
		{
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				gm.OnPlayerDie();
			}
		}

		protected override void OnDeathEnd()
		{
			GameMgr gm = Util.GetGameManager();
			if (gm != null)
			{
				gm.EndPlayerDie();
			}
			base.OnDeathEnd();
		}
	}
}
