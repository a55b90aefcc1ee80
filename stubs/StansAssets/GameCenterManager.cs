// Stand-in for GameCenterManager (Stan's Assets, iOS Game Center): the achievement list with progress kept in memory; SubmitAchievement sets the progress of an id, adding it if new.
using System.Collections.Generic;

public class GK_AchievementTemplate
{
	public string Id;
	public float Progress { get; set; }
}

public class GameCenterManager
{
	static List<GK_AchievementTemplate> achievements = new List<GK_AchievementTemplate>();

	public static List<GK_AchievementTemplate> Achievements
	{
		get { return achievements; }
	}

	public static void SubmitAchievement(float percent, string achievementId)
	{
		GK_AchievementTemplate tmpl = achievements.Find(a => a.Id == achievementId);
		if (tmpl == null)
		{
			tmpl = new GK_AchievementTemplate { Id = achievementId };
			achievements.Add(tmpl);
		}
		tmpl.Progress = percent;
	}
}
