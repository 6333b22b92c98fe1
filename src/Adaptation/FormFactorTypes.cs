namespace Cyvatix.Adaptation
{
	/// <summary>
	/// Form factors of a device's screen.
	/// </summary>
	public enum FormFactorTypes
	{
		SMALL,
		MEDIUM,
		LARGE
	}
}
