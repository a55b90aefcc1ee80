// Stand-in for the Unity engine: legacy Animation - Play starts the default clip; no clips or curves run.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool Play() => true;
	}
}
