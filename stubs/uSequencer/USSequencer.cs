// Stand-in for USSequencer (WellFired uSequencer): plays for Duration seconds over frames (its running time follows Time.deltaTime), then raises PlaybackFinished; Stop raises PlaybackStopped. No tracks or timelines are kept.
using System;
using UnityEngine;

namespace WellFired
{
	public class USSequencer : MonoBehaviour
	{
		public float Duration = 10;
		public Action<USSequencer> PlaybackFinished;
		public Action<USSequencer> PlaybackStopped;

		float runningTime;
		bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
			runningTime = 0;
			if (PlaybackStopped != null)
			{
				PlaybackStopped(this);
			}
		}

		// No cached data is kept by the stand-in.
		public void ResetCachedData()
		{
		}

		public void SetPlaybackTime(float time)
		{
			runningTime = time;
		}

		void Update()
		{
			if (!isPlaying)
			{
				return;
			}
			runningTime += Time.deltaTime;
			if (runningTime >= Duration)
			{
				runningTime = Duration;
				isPlaying = false;
				if (PlaybackFinished != null)
				{
					PlaybackFinished(this);
				}
			}
		}
	}
}
