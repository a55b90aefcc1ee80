namespace Ire
{
	/// <summary>
	/// Frame-rate display; GameMgr keeps an unused field of this type.
	/// </summary>
	public class FPS
	{
	}
}
