using System.Collections.Generic;

namespace Ire
{
	/// <summary>
	/// Skills grouped by type, one row per grade. A repeated type and grade aborts Initialize with false and
	/// keeps the rows before it.
	/// </summary>
	public class SDataSkillMgr
	{
		public Dictionary<SkillType, List<SDataSkill>> dataList = new Dictionary<SkillType, List<SDataSkill>>();

		public bool Initialize(SDataSkill[] array)
		{
			for (int i = 0, max = array.Length; i < max; ++i)
			{
				SDataSkill skill = array[i];
				List<SDataSkill> list = null;
				if (!dataList.TryGetValue(skill.Type, out list))
				{
					list = new List<SDataSkill>();
					dataList.Add(skill.Type, list);
				}
				if (list.Exists(s => s.Grade == skill.Grade))
				{
					GameCore.LogError(" contain same Skill " + skill.Type + " " + skill.Grade);
					return false;
				}
				list.Add(skill);
			}
			return true;
		}

		public void Clear()
		{
			foreach (List<SDataSkill> list in dataList.Values)
			{
				foreach (SDataSkill skill in list)
				{
					skill.Clear();
				}
			}
			dataList.Clear();
		}

		/// <summary>
		/// The first row of the type (the buff an NPC gives); null and logged when there is none.
		/// </summary>
		public SDataSkill FindBuff(SkillType type)
		{
			List<SDataSkill> list = null;
			if (dataList.TryGetValue(type, out list) && list.Count > 0)
			{
				return list[0];
			}
			GameCore.LogError("Cant find SDataSkill " + type);
			return null;
		}
	}
}
