// Stand-in for the result types of Stan's Assets (Google Play results, SA.Common.Models.Result): success flag and message, plus what each result carries.
namespace SA.Common.Models
{
	public class Result
	{
		public bool IsSucceeded { get; private set; }
	}
}

public class GooglePlayResult
{
	public bool IsSucceeded { get; private set; }
	public string Message { get; private set; }

	public GooglePlayResult(bool succeeded, string message)
	{
		IsSucceeded = succeeded;
		Message = message;
	}
}

public class GP_AchievementResult : GooglePlayResult
{
	public string achievementId { get; private set; }

	public GP_AchievementResult(bool succeeded, string message, string achievementId) : base(succeeded, message)
	{
		this.achievementId = achievementId;
	}
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	public GP_Snapshot Snapshot { get; private set; }

	public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot) : base(succeeded, message)
	{
		Snapshot = snapshot;
	}
}

public enum AndroidDialogResult
{
	YES
}
