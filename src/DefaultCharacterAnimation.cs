using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Character animation of the characters: commands start the run or attack state, hits play
	/// the hit state of their step, and a one-shot state goes back to Idle when it is done, as the
	/// animator controller's exit transitions do.
	/// </summary>
	public class DefaultCharacterAnimation : CharacterAnimation
	{
		public string attackState = "Attack";

		private bool awake;

		/// <summary>
		/// When the owner (on a parent object) woke first and already asked for the reset, the
		/// reset runs now that the animator is bound.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			awake = true;
			if (this.owner != null)
			{
				Reset();
			}
		}

		public override void Reset()
		{
			if (awake)
			{
				base.Reset();
			}
		}

		public override void SetCommand(Vector3 vel, Command cmd)
		{
			this.curCommand = cmd;
			this.curSpeed = vel.magnitude;
			this.runAniTo = new Vector2(vel.x, vel.z);
			ApplyCommand(vel, cmd);
		}

		protected override void ApplyCommand(Vector3 direction, Command cmd)
		{
			if (this.owner.HP == null || this.owner.HP.IsAlive == false)
			{
				return;
			}
			switch (cmd)
			{
			case Command.Run:
				if (IsNeutral() && IsRunning() == false)
				{
					this.animator.Play(this.run_State, 0);
				}
				break;
			case Command.None:
				if (IsRunning())
				{
					this.animator.Play(this.idle_State, 0);
				}
				break;
			case Command.Attack:
				if (IsNeutral())
				{
					PlayAnimation(attackState);
				}
				break;
			}
		}

		public override bool IsGuarding()
		{
			return this.curCommand == Command.Guard;
		}

		public override bool IsEvading()
		{
			return this.curCommand == Command.Dodge;
		}

		/// <summary>
		/// Step 0 is no reaction; steps 1 to 3 play Hit1 to Hit3 and a higher step the Explode
		/// knockdown. A running reaction that already covers the step is not restarted.
		/// </summary>
		public override void Hit(Affect_Damage affect, int hit_step, bool back_attack)
		{
			if (back_attack)
			{
				this.animator.Play(this.backHit_State, 0, 0.0f);
				return;
			}
			if (hit_step <= 0)
			{
				return;
			}
			int state = this.explode_State;
			switch (hit_step)
			{
			case 1:
				state = this.hit1_State;
				break;
			case 2:
				state = this.hit2_State;
				break;
			case 3:
				state = this.hit3_State;
				break;
			}
			if (IsHitting(state))
			{
				return;
			}
			Vector3 dir = affect.GetHitDirection();
			if (dir != Vector3.up)
			{
				this.owner.CachedTransform.forward = dir;
			}
			this.animator.Play(state, 0, 0.0f);
		}

		public override void Encounter()
		{
			if (this.owner.HP.IsAlive)
			{
				this.animator.Play(this.encounter_State, 0);
			}
		}

		/// <summary>
		/// Idle, Run, Wait, Die, Back_Hold and the mission states last until code leaves them;
		/// Stun lasts while stunned; any other state returns to Idle at its end.
		/// </summary>
		protected virtual void LateUpdate()
		{
			if (this.owner == null || this.animator == null || this.owner.HP == null || this.owner.HP.IsAlive == false)
			{
				return;
			}
			AnimatorStateInfo info = this.animator.GetCurrentAnimatorStateInfo(0);
			int hash = info.fullPathHash;
			if (hash == this.idle_State || hash == this.run_State || hash == this.wait_State || hash == this.die_State
				|| hash == this.backHold_State || hash == this.missionSuccess_State || hash == this.missionFail_State)
			{
				return;
			}
			if (hash == this.stun_State)
			{
				if (this.stun == false)
				{
					Idle();
				}
				return;
			}
			if (info.normalizedTime >= 1.0f)
			{
				Idle();
			}
		}
	}
}
