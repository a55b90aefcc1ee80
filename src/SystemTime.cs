#define DEBUG
#define USE_LOG

public static class SystemTime {
	private static double _timeAtLaunch = time;
	static SystemTime() {} // runs the initialiser before the first use; else the first timeSinceLaunch was negative
	public static double time {
		get {
			long ticks;
			ticks = System.DateTime.Now.Ticks;
			// DateTime ticks are 100 ns each, so multiplying by 1e-7 gives seconds.
			var seconds = ticks * 1e-7;
			return seconds;
		}
	}

	public static double timeSinceLaunch {
		get {
			return time - _timeAtLaunch;
		}
	}
}
