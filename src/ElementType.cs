namespace Ire
{
	public enum ElementType
	{
		None,
		Fire,
		Ice,
		Thunder,
		Dark,
		Holy,
	}
}
