// Stand-in for GooglePlayManager (Stan's Assets): the player's unlocked achievements kept in memory; each call answers at once through its event, failing when not connected.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
	public static event Action<GP_AchievementResult> ActionAchievementUpdated;
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;

	// Stand-in: the ids unlocked so far, in unlock order.
	public readonly List<string> UnlockedAchievements = new List<string>();

	public void LoadAchievements()
	{
		GooglePlayResult result = GooglePlayConnection.Connected
			? new GooglePlayResult(true, UnlockedAchievements.Count + " achievements unlocked")
			: new GooglePlayResult(false, "not connected");
		if (ActionAchievementsLoaded != null)
			ActionAchievementsLoaded(result);
	}

	public void UnlockAchievementById(string achievementId)
	{
		GP_AchievementResult result;
		if (!GooglePlayConnection.Connected)
		{
			result = new GP_AchievementResult(false, "not connected", achievementId);
		}
		else
		{
			if (!UnlockedAchievements.Contains(achievementId))
				UnlockedAchievements.Add(achievementId);
			result = new GP_AchievementResult(true, "unlocked", achievementId);
		}
		if (ActionAchievementUpdated != null)
			ActionAchievementUpdated(result);
	}

	public void ShowAchievementsUI()
	{
		UnityEngine.Debug.Log("[Google Play achievements] unlocked: " + string.Join(", ", UnlockedAchievements));
	}

	public void ResetAllAchievements()
	{
		UnlockedAchievements.Clear();
	}
}
