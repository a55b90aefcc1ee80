/*
 * Serializable player record pairing a Level with a long Start_Exp.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataPlayer
	{
		public int Level;
		public long Start_Exp;
	}
}
