/*
 * Keeps a static table of achievement ids and the player level each needs, and unlocks them
 * through Google Play as levels are reached. Init fills the table, subscribes the two result
 * handlers and requests the loaded achievements. When that load succeeds, OnAchievementsLoaded
 * drops entries whose progress is already 100 and submits any entry the current level already
 * meets. OnLevelUp then unlocks entries as levels rise, removing each one so it is not sent twice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ire {
	public class AchievementMgr {
		private static Dictionary<string, int> achievements = new Dictionary<string, int>();

		public static void Init() {
			GameCore.LogDebug("AchievementMgr Init");
			SetAchievements();
			GooglePlayManager.ActionAchievementUpdated += new Action<GP_AchievementResult>(OnAchievementUpdated);
			GooglePlayManager.ActionAchievementsLoaded += OnAchievementsLoaded;
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.LoadAchievements();
		}

		private static void SetAchievements() {
			// Clearing first lets Init run again without duplicate-key exceptions from Add.
			achievements.Clear();
			achievements.Add("ACHIEVEMENT_ID_1", 5);
			achievements.Add("ACHIEVEMENT_ID_2", 10);
			achievements.Add("ACHIEVEMENT_ID_3", 20);
			achievements.Add("ACHIEVEMENT_ID_4", 30);
			achievements.Add("ACHIEVEMENT_ID_5", 40);
			achievements.Add("ACHIEVEMENT_ID_6", 50);
			achievements.Add("ACHIEVEMENT_ID_7", 60);
			achievements.Add("ACHIEVEMENT_ID_8", 70);
			achievements.Add("ACHIEVEMENT_ID_9", 80);
		}

		public static void OnLevelUp(int level) {
			GameCore.LogDebug("AchievementMgr OnLevelUp " + level);
			foreach (KeyValuePair<string, int> kV in achievements) {
				// The break is required because removing from the dictionary invalidates the
				// foreach enumerator, so each call unlocks at most one entry even when the level
				// meets several thresholds.
				if (level >= kV.Value) {
					SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.UnlockAchievementById(kV.Key);
					achievements.Remove(kV.Key);
					break;
				}
			}
		}

		public static void ShowAchievements() {
			GameCore.LogDebug("AchievementMgr ShowAchievements");
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ShowAchievementsUI();
		}

		public static void ResetAchievements() {
			GameCore.LogDebug("AchievementMgr ResetAchievements");
			SA.Common.Pattern.Singleton<GooglePlayManager>.Instance.ResetAllAchievements();
		}

		private static void OnAchievementUpdated(GP_AchievementResult result) {
			GameCore.LogDebug("Achievment Updated: Id: " + result.achievementId + "\n status: " + result.Message);
		}

		private static void OnAchievementsLoaded(GooglePlayResult result) {
			GameCore.LogDebug("AchievementMgr OnAchievementsLoaded");
			if (result.IsSucceeded) {
				foreach (GK_AchievementTemplate tmpl in GameCenterManager.Achievements) {
					// A finished achievement is removed so that OnLevelUp never unlocks it again.
					if (tmpl.Progress == 100f) {
						achievements.Remove(tmpl.Id);
					} else {
						Player player = Player.Instance;
						if (player != null) {
							int playerLevel = player.Level;
							if (achievements.ContainsKey(tmpl.Id) && playerLevel >= achievements[tmpl.Id]) {
								GameCenterManager.SubmitAchievement(100f, tmpl.Id);
								achievements.Remove(tmpl.Id);
							}
						}
					}
				}
			}
			// The handler unsubscribes itself, so it runs once per Init whether the load succeeded
			// or not.
			GooglePlayManager.ActionAchievementsLoaded -= OnAchievementsLoaded;
		}
	}
} // end namespace
