// Stand-in for USSequencer (WellFired uSequencer): plays for Duration seconds over frames (RunningTime follows Time.deltaTime), then raises PlaybackFinished; Stop raises PlaybackStopped. No tracks or timelines are kept.
using System;
using UnityEngine;

namespace WellFired
{
	public class USSequencer : MonoBehaviour
	{
		public float Duration = 10;
		public Action<USSequencer> PlaybackFinished;
		public Action<USSequencer> PlaybackStopped;

		public float RunningTime { get; private set; }
		public bool IsPlaying { get; private set; }

		public void Play()
		{
			IsPlaying = true;
		}

		public void Stop()
		{
			IsPlaying = false;
			RunningTime = 0;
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
			RunningTime = time;
		}

		void Update()
		{
			if (!IsPlaying)
			{
				return;
			}
			RunningTime += Time.deltaTime;
			if (RunningTime >= Duration)
			{
				RunningTime = Duration;
				IsPlaying = false;
				if (PlaybackFinished != null)
				{
					PlaybackFinished(this);
				}
			}
		}
	}
}
