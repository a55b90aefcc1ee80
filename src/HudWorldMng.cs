namespace Ire
{
	// The world-map HUD; only the currency refresh is used, printed here as the HUD is not built.
	public class HudWorldMng
	{
		public static void GetActionCurrency()
		{
			GameCore.LogDebug("HUD currency gem " + Player.Instance.Gem);
		}
	}
}
