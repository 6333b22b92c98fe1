// Stand-in for the Unity engine (UnityEngine.Social): the active social platform. Until a platform
// makes itself active (as Google Play Games' Activate does), or after it is set to null, the
// engine's default local platform is active, as in the engine; EngineHost.Reset goes back to it.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform s_active;

        static Social() { EngineHost.ResetHandlers += () => Active = null; }

        /// <summary>The platform that Social's calls go to; the default local one while none is set.</summary>
        public static ISocialPlatform Active
        {
            get { return s_active ?? (s_active = new Local()); }
            set { s_active = value; }
        }

        /// <summary>The local user of the active platform.</summary>
        public static ILocalUser localUser { get { return Active == null ? null : Active.localUser; } }

        /// <summary>The engine's default platform: a local user who is not signed in anywhere.</summary>
        private sealed class Local : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public string userName { get { return string.Empty; } }
        }
    }
}
