/*
 * Serializable NPC record: index, level, ints for six equipment slots, and a SkillType buff.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataNPC
	{
		public int Index;
		public int Level;
		public int Weapon;
		public int Head;
		public int Upper;
		public int Lower;
		public int Gloves;
		public int Boots;
		public SkillType Buff;
	}
}
