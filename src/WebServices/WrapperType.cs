namespace Cyvatix.WebServices
{
	/// <summary>
	/// The service wrappers that WebServiceUtils can give.
	/// </summary>
	public enum WrapperType
	{
		DUMMY,
		AD_COLONY,
		AD_MOB,
		APPLE_GAME_CENTER,
		GOOGLE_PLAY_GAMES,
		OPEN_IAB,
		PARSE,
		UNITY_ADS
	}
}
