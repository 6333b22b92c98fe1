/*
 * Holds the plugin's version as compile-time constants, in integer, dotted-string and several key
 * forms.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const int VersionInt = 2337;
        public const string VersionString = "0.9.21";
        public const string VersionKey = "00921";
        public const string VersionKeyCPP = "00911";
        public const string VersionKeyU5 = "00915";

        public const int MinGmsCoreVersionCode = 0;
    }
}
