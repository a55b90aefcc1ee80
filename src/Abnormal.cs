using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Gauge of one abnormal state (stun, weak, poison, explosion). Abnormal damage fills it; at
	/// its maximum the matching affect of the attacker's affect table (named after the type) is
	/// put on the owner, and the state stays active until that affect ends.
	/// </summary>
	public class Abnormal
	{
		private MoveController owner;
		private AbnormalType type = AbnormalType.None;
		private float maxValue;
		private float value;
		private bool activate;
		private SDataAffect affectData;

		public bool IsActivate
		{
			get { return activate; }
		}

		public void Init(MoveController owner, AbnormalType type, float maxValue)
		{
			this.owner = owner;
			this.type = type;
			this.maxValue = maxValue;
			Reset();
		}

		public void Reset()
		{
			value = 0.0f;
			activate = false;
			affectData = null;
		}

		public void OnDamage(Affect_Damage affect)
		{
			if (activate || type == AbnormalType.None)
			{
				return;
			}
			value += affect.GetAbnormalDamage(type);
			if (value >= maxValue)
			{
				value = 0.0f;
				Activate(affect.Creator);
			}
		}

		private void Activate(MoveController creator)
		{
			SDataAffect data = creator.GetAffect(type.ToString());
			if (data == null)
			{
				return;
			}
			Affect affect = null;
			switch (type)
			{
			case AbnormalType.Stun:
				affect = new Affect_Stun();
				break;
			case AbnormalType.Weak:
				affect = new Affect_Weak();
				break;
			case AbnormalType.Poison:
				affect = new Affect_Poison();
				break;
			case AbnormalType.Explosion:
				affect = new Affect_Explosion();
				break;
			}
			affectData = data;
			activate = true;
			affect.Init(creator, owner, ActionType.None, data, Vector3.zero);
			owner.AddAffect(affect);
		}

		public SDataAffect GetAffectData()
		{
			return affectData;
		}

		public void DeActivate()
		{
			activate = false;
			value = 0.0f;
		}

		public void OnDie()
		{
			Reset();
		}
	}
}
