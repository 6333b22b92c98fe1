namespace Cyvatix.WebServices {
    using System;

    /// <summary>
    /// Статические методы, их задача - предоставить глобальную точку доступа ко всем врапперам.
    /// </summary>
    public static class WebServiceUtils {
        /// <summary>
        /// Делегат вызываемый при получении награды. Вознаградить игрока указанным количеством очков.
        /// </summary>
        public static event Action<uint> OnRewardEarned = delegate { };


        /// <summary>
        /// Специальное событие, вызывается когда игрок награжден. Сработать, для того чтобы вознаградить игрока определенным количеством очков.
        /// </summary>
        public static void RewardEarned(uint points) { OnRewardEarned(points); }

        /// <summary>
        /// Возвращает обертку типа IAchievements.
        /// </summary>
        public static IAchievements Achievements(WrapperType wrapperType) { return GetWrapper<IAchievements>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IAnalytics.
        /// </summary>
        public static IAnalytics Analytics(WrapperType wrapperType) { return GetWrapper<IAnalytics>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IAuthenticate.
        /// </summary>
        public static IAuthenticate Authenticate(WrapperType wrapperType) { return GetWrapper<IAuthenticate>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IBanners.
        /// </summary>
        public static IBanners Banners(WrapperType wrapperType) { return GetWrapper<IBanners>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IConnection.
        /// </summary>
        public static IConnection Connection(WrapperType wrapperType) { return GetWrapper<IConnection>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IDatabase.
        /// </summary>
        public static IDatabase Database(WrapperType wrapperType) { return GetWrapper<IDatabase>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IInitialization.
        /// </summary>
        public static IInitialization Wrapper(WrapperType wrapperType) { return GetWrapper<IInitialization>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IInterstitials.
        /// </summary>
        public static IInterstitials Interstitials(WrapperType wrapperType) { return GetWrapper<IInterstitials>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа ILeaderboards.
        /// </summary>
        public static ILeaderboards Leaderboards(WrapperType wrapperType) { return GetWrapper<ILeaderboards>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IOfferwall.
        /// </summary>
        public static IOfferwall Offerwall(WrapperType wrapperType) { return GetWrapper<IOfferwall>(wrapperType); }

        /// <summary>
        /// Возвращает обертку типа IPurchase.
        /// </summary>
        public static IPurchase Purchase(WrapperType wrapperType) { return GetWrapper<IPurchase>(wrapperType); }

        /// <summary>
        /// Возвращает обертку по типу врапера.
        /// </summary>
        private static T GetWrapper<T>(WrapperType wrapperType) where T : class {
            // The dummy is the fallback for any wrapper type that no case handles.
            object wrapper = DummyWrapper.Instance;
            switch (wrapperType) {
                case WrapperType.AD_COLONY:
                    wrapper = AdColonyWrapper.Instance;
                    break;
                
                case WrapperType.AD_MOB:
				    wrapper = AdMobWrapper.Instance;
				    break;

                case WrapperType.APPLE_GAME_CENTER:
                    // A new object is built on each call, so this wrapper carries no state between
                    // calls. Its flags mark which interfaces count as supported.
                    wrapper = new TestWrapper() {
                        SupportIAchievements = true,
                        SupportIAnalytics = false,
                        SupportIAuthenticate = true,
                        SupportIBanners = false,
                        SupportIConnection = true,
                        SupportIDatabase = false,
                        SupportIInitialization = true,
                        SupportIInterstitials = false,
                        SupportILeaderboards = true,
                        SupportIOfferwall = false,
                        SupportIPurchase = false
                    };
                    break;

                case WrapperType.GOOGLE_PLAY_GAMES:
                    wrapper = GooglePlayGamesWrapper.Instance;
                    break;

                case WrapperType.OPEN_IAB:
                    wrapper = OpenIABWrapper.Instance;
                    break;

                case WrapperType.UNITY_ADS:
                    wrapper = UnityAdsWrapper.Instance;
                    break;

                default:
                    break;
            }
            // If the chosen wrapper does not implement T, the dummy is returned instead, so
            // callers never get null for a known dummy. For example, asking for IBanners on
            // AD_COLONY gives DummyWrapper.Instance.
            return wrapper is T ? wrapper as T : DummyWrapper.Instance as T;
        }
    }
}
