/*
 * Serializable popup record carrying only the Index its manager keys by.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataPopup
	{
		public int Index;
	}
}
