using System.Collections.Generic;
using UnityEngine;

namespace Ire
{
	/// <summary>
	/// A fighter built from player gear (companion, NPC ally or corrupt warrior): it uses the
	/// player action and affect tables, carries a level and buffs, and a rim tint.
	/// </summary>
	public class ComradeController : MonsterController
	{
		private bool isBoss;
		private List<SDataSkill> buffs = new List<SDataSkill>();

		public bool IsBoss { get { return isBoss; } }

		protected override bool UsePlayerData
		{
			get { return true; }
		}

		public void SetRimMaterial(Color32 mainColor, Color32 rimColor, float rimPower, float rimIntensity, float intensity)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			for (int i = 0; i < renderers.Length; ++i)
			{
				Material m = renderers[i].material;
				if (m == null)
				{
					continue;
				}
				if (m.HasProperty("_Color"))
				{
					m.SetColor("_Color", mainColor);
				}
				if (m.HasProperty("_RimColor"))
				{
					m.SetColor("_RimColor", rimColor);
				}
				if (m.HasProperty("_RimPower"))
				{
					m.SetFloat("_RimPower", rimPower);
				}
				if (m.HasProperty("_RimIntensity"))
				{
					m.SetFloat("_RimIntensity", rimIntensity);
				}
				if (m.HasProperty("_Intensity"))
				{
					m.SetFloat("_Intensity", intensity);
				}
			}
		}

		public void SetCharacterInfo(bool isBoss, string name, int level, List<InventoryData> items)
		{
			this.isBoss = isBoss;
			this.level = level;
		}

		/// <summary>
		/// The buff's ability stays added for this life and is added again on every reset.
		/// </summary>
		public void AddBuff(SDataSkill buff)
		{
			if (buff == null)
			{
				return;
			}
			buffs.Add(buff);
			ability.Add(buff.Ability);
			buff.ShowParticleEffect(this);
		}

		protected override void SetAbility()
		{
			base.SetAbility();
			for (int i = 0; i < buffs.Count; ++i)
			{
				ability.Add(buffs[i].Ability);
			}
		}
	}
}
