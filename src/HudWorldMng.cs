namespace Ire
{
	/// <summary>
	/// The world-map HUD; only the currency refresh is used, printed here as the HUD is not built.
	/// </summary>
	public class HudWorldMng
	{
		public static void GetActionCurrency()
		{
			GameCore.LogDebug("HUD currency gem " + Player.Instance.Gem);
		}
	}
}
