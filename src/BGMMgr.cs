/*
 * Tracks music requests per audio id, each with a priority and the set of objects that asked for
 * it, and plays through AudioController. A new id takes over the current music only if it outranks
 * the tracked current track, or if the current music is untracked or absent. It is recorded either
 * way, so it can play later. When the last requester of an id stops it and that id was audible,
 * the highest-priority remaining id starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Ire {
	[Serializable]
	public class BGM_Priority {
		public string audio_id = string.Empty;
		public int priority = 1;

		public BGM_Priority(string id, int p) {
			audio_id = id;
			priority = p;
		}
	}

	public class BGMMgr {
		/// <summary>
		/// Keyed by audio id; an entry lives until its last referencing actor is removed or StopAll
		/// runs.
		/// </summary>
		private Dictionary<string, BGM_Info> playingBGM = new Dictionary<string, BGM_Info>();

		private class BGM_Info {
			public int priority = -1;
			private List<UnityEngine.Object> refActors = new List<UnityEngine.Object>();

			public BGM_Info(UnityEngine.Object actor, int priority) {
				this.priority = priority;
				refActors.Add(actor);
			}

			public void AddRefActor(UnityEngine.Object actor) {
				if (!refActors.Contains(actor)) {
					refActors.Add(actor);
				}
			}

			/// <summary>
			/// Returns true only when the actor was registered and was the last one, which tells
			/// StopBGM to drop the id.
			/// </summary>
			public bool RemoveRefActor(UnityEngine.Object actor) {
				if (!refActors.Contains(actor))
					return false;

				refActors.Remove(actor);

				if (refActors.Count > 0)
					return false;

				return true;
			}
		}

		public void StopAll(float fadeout) {
			AudioController.StopMusic(fadeout);
			// Tracking is cleared along with playback, so later PlayBGM calls treat every id as
			// new.
			playingBGM.Clear();
		}

		public void PlayBGM(UnityEngine.Object actor, string audio_id, int priority) {
			if (string.IsNullOrEmpty(audio_id))
				return;

			if (!playingBGM.ContainsKey(audio_id)) {
				AudioObject curMusic = AudioController.GetCurrentMusic();
				if (curMusic != null) {
					if (playingBGM.ContainsKey(curMusic.audioID)) {
						int nowPriority = playingBGM[curMusic.audioID].priority;
						// Strictly greater wins: with current priority 2, a new request of
						// priority 2 keeps the current track playing.
						if (nowPriority < priority) {
							AudioController.PlayMusic(audio_id, 1f, 0f, 0f);
						}
					} else {
						AudioController.PlayMusic(audio_id, 1f, 0f, 0f);
					}
				} else {
					AudioController.PlayMusic(audio_id, 1f, 0f, 0f);
				}

				// Recorded even when not played, so StopBGM can pick it as a replacement later.
				BGM_Info _info = new BGM_Info(actor, priority);
				playingBGM.Add(audio_id, _info);
			} else {
				// An id that is already tracked keeps its first priority; later callers only add a
				// reference.
				playingBGM[audio_id].AddRefActor(actor);
			}
		}

		public void StopBGM(UnityEngine.Object actor, string audio_id) {
			if (string.IsNullOrEmpty(audio_id))
				return;

			if (playingBGM.ContainsKey(audio_id)) {
				if (playingBGM[audio_id].RemoveRefActor(actor)) {
					playingBGM.Remove(audio_id);

					AudioObject curMusic = AudioController.GetCurrentMusic();
					// A replacement is chosen only if nothing is playing or the stopped id is the
					// one being heard.
					if (curMusic == null || curMusic.audioID == audio_id) {
						string playBGM = string.Empty;
						int playBGMPriority = -1;

						var iter = playingBGM.GetEnumerator();
						while (iter.MoveNext()) {
							// The scan starts at -1 with a strict comparison, so among equal
							// priorities the first in enumeration order wins. If nothing remains,
							// playBGM stays string.Empty and is passed as is.
							if (iter.Current.Value.priority > playBGMPriority) {
								playBGMPriority = iter.Current.Value.priority;
								playBGM = iter.Current.Key;
							}
						}

						AudioController.PlayMusic(playBGM, 1f, 0f, 0f);
					}
				}
			}
		}

		public void PauseBGM(float fadeout) {
			AudioController.PauseMusic(fadeout);
		}

		public void ResumeBGM(float fadein) {
			AudioController.UnpauseMusic(fadein);
		}

	}
}
