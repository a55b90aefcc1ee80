/*
 * Serializable localization record holding only its Key, empty by default.
 */
using System;

namespace Ire
{
	[Serializable]
	public class SDataLocalize
	{
		public string Key = string.Empty;
	}
}
