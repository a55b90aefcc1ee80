// Stand-in for the Unity Channel store service (UnityEngine.Store): Initialize answers from the app info given; Login fails, as there is no channel account on this machine.
namespace UnityEngine.Store
{
	public class AppInfo
	{
		public string appId;
		public string appKey;
		public string clientId;
		public string clientKey;
		public bool debug;
	}

	public class UserInfo
	{
		public string channel;
		public string userId;
	}

	public interface ILoginListener
	{
		void OnInitialized();
		void OnInitializeFailed(string message);
		void OnLogin(UserInfo userInfo);
		void OnLoginFailed(string message);
	}

	public static class StoreService
	{
		static AppInfo app;

		public static void Initialize(AppInfo appInfo, ILoginListener listener)
		{
			if (appInfo == null || string.IsNullOrEmpty(appInfo.appId))
			{
				listener.OnInitializeFailed("no app id");
				return;
			}
			app = appInfo;
			listener.OnInitialized();
		}

		public static void Login(ILoginListener listener)
		{
			listener.OnLoginFailed((app == null) ? "store service not initialized" : "no Unity Channel account on this machine");
		}
	}
}
