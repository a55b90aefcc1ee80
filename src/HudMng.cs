using UnityEngine;

namespace Ire
{
	// The quest HUD's toss texts. The HUD scene itself is not part of this project, so each text
	// is printed with its localize key, time and colour.
	public class HudMng
	{
		public static void AddTossTextTop(string localKey, float showTime, Color color, LocalizeType type)
		{
			GameCore.LogDebug("HUD top [" + type + "] " + localKey + " " + showTime + "s " + color);
		}

		public static void AddTossTextBottom(string localKey, float showTime, Color color, LocalizeType type, bool flag)
		{
			GameCore.LogDebug("HUD bottom [" + type + "] " + localKey + " " + showTime + "s " + color + (flag ? " (flag)" : ""));
		}
	}
}
