// Stand-in for Unity's Social API (Game Center / Play Games): the local user is not signed in and
// authenticating answers false; showing the achievements UI is only counted.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
    internal class LocalUser : ILocalUser
    {
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
    }
    internal class Platform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new LocalUser();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.Platform();
        public static int AchievementsShown { get; private set; }
        public static void ShowAchievementsUI() { AchievementsShown++; Debug.Log("Social: the achievements UI is asked for (no one is signed in)"); }
    }
}
