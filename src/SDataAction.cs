using System;

namespace Ire
{
	/// <summary>
	/// One row of an action table. Key groups the actions of one character; Name is unique within a key.
	/// </summary>
	[Serializable]
	public class SDataAction : SDataEffect
	{
		public string Key = string.Empty;
		public string Name = string.Empty;
		public ActionType Type;
		public Target Target;
		public string AffectName = string.Empty;
		public string NextAction = string.Empty;
		public int Angle;
		public int NumDot = 1;
		public float Distance;
		public float HoldTime;
		public float Speed;
		public float Stick;
		public bool Aim;
	}
}
