namespace Ire
{
	/// <summary>
	/// Type of CharacterAnimation.aiController; no AI logic lives in it.
	/// </summary>
	public class AIController
	{
	}
}
