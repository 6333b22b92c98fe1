namespace Cyvatix.WebServices
{
	/// <summary>
	/// The app stores that OpenIAB can sell through.
	/// </summary>
	public enum StoreType
	{
		NONE,
		GOOGLE,
		AMAZON,
		SAMSUNG,
		NOKIA,
		YANDEX,
		APPLAND,
		APTOIDE,
		SKUBIT,
		SKUBIT_TEST,
		SLIDEME,
		WINDOWS
	}
}
