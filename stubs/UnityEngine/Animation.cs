// Stand-in for the Unity engine: legacy Animation - Play records the clip name (the default clip is "default") and plays until Stop; no curves run.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		string current;

		public bool isPlaying => current != null && enabled;
		public string playingClip => current;

		public bool Play() => Play("default");
		public bool Play(string animation) { current = animation; return true; }
		public bool IsPlaying(string name) => isPlaying && current == name;
		public void Stop() { current = null; }
		public void Stop(string name) { if (current == name) current = null; }
	}
}
