namespace Ire
{
	// Frame-rate display; GameMgr keeps an unused field of this type.
	public class FPS
	{
	}
}
