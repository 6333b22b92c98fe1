// Stand-in for the Unity engine (UnityEngine.SocialPlatforms): the interfaces of a social platform,
// its local user and an achievement, as the project and the Google Play Games stand-in use them.
namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    public interface ILocalUser
    {
        string userName { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
    }
}
