using System;

namespace Ire
{
	/// <summary>
	/// One reward of a box: the box gives it when the roll (1..9999) lies in ProbabilityStart..ProbabilityEnd.
	/// RewardIndex -1 means nothing.
	/// </summary>
	[Serializable]
	public class SDataBoxDrop
	{
		public int BoxIndex;
		public int ProbabilityStart;
		public int ProbabilityEnd;
		public int RewardIndex = -1;
		public int RewardAmount;

		/// <summary>
		/// The record caches nothing.
		/// </summary>
		public void Clear()
		{
		}
	}
}
