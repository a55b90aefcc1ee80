using UnityEngine;

namespace Ire
{
	/// <summary>
	/// Plays an audio id at its object whenever the object is enabled (a pooled effect's sound);
	/// Stop cuts it.
	/// </summary>
	public class PlayAudio : MonoBehaviour
	{
		public string audioId = string.Empty;

		private AudioObject audioObject;

		void OnEnable()
		{
			if (audioId != string.Empty)
			{
				audioObject = AudioController.Play(audioId, transform.position);
			}
		}

		public void Stop()
		{
			if (audioObject != null)
			{
				audioObject.Stop();
				audioObject = null;
			}
		}
	}
}
