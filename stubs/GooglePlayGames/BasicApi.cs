// Stand-in for the Google Play Games plugin (GooglePlayGames.BasicApi and GooglePlayGames.OurUtils):
// the app-state client interfaces and the null check that the project's UnsupportedAppStateClient uses.
using System;

namespace GooglePlayGames.BasicApi
{
    /// <summary>Receives the answers of an app-state client.</summary>
    public interface OnStateLoadedListener
    {
    }

    /// <summary>Loads and saves the game's state slots.</summary>
    public interface AppStateClient
    {
        void LoadState(int slot, OnStateLoadedListener listener);
        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
    }
}

namespace GooglePlayGames.OurUtils
{
    public static class Misc
    {
        /// <summary>Gives the value back, or throws when it is null.</summary>
        public static T CheckNotNull<T>(T value)
        {
            if (value == null) throw new ArgumentNullException();
            return value;
        }
    }
}
