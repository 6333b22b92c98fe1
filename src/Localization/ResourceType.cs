namespace Cyvatix.Localization
{
	/// <summary>
	/// Type of the resources in a localization group.
	/// </summary>
	public enum ResourceType
	{
		TEXT,
		TEXTURE,
		AUDIO
	}
}
