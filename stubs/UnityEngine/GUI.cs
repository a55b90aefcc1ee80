// Stand-in for the Unity engine: immediate-mode GUI that draws nothing - Label/Box/Button print their text when it changes at a spot;
// Button returns true once for a label after GUI.PressButton(label) (stand-in only). GUISkin is a plain asset.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : ScriptableObject { }

	public class GUI
	{
		static readonly Dictionary<string, string> shown = new Dictionary<string, string>();
		static readonly List<string> presses = new List<string>();

		public static GUISkin skin { get; set; }

		// stand-in only: the next Button drawn with this text reports a click
		public static void PressButton(string text) { presses.Add(text); }

		static void Show(string kind, Rect r, string text)
		{
			string key = kind + "@" + r.x + "," + r.y;
			if (shown.TryGetValue(key, out string old) && old == text) return;
			shown[key] = text;
			Console.WriteLine("[GUI " + kind + "] " + text);
		}

		public static void Label(Rect position, string text) { Show("Label", position, text); }
		public static void Box(Rect position, string text) { Show("Box", position, text); }

		public static bool Button(Rect position, string text)
		{
			Show("Button", position, text);
			return presses.Remove(text);
		}
	}
}
