// Stand-in for the Unity engine (UnityEngine.Social): the active social platform. None is active
// until a platform makes itself active (as Google Play Games' Activate does); EngineHost.Reset
// clears it.
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        static Social() { EngineHost.ResetHandlers += () => Active = null; }

        /// <summary>The platform that Social's calls go to; null while none is active.</summary>
        public static ISocialPlatform Active { get; set; }

        /// <summary>The local user of the active platform.</summary>
        public static ILocalUser localUser { get { return Active == null ? null : Active.localUser; } }
    }
}
