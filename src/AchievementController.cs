using UnityEngine;

/// <summary>
/// Starts the platform's social service (Game Center or Play Games) for the achievements.
/// </summary>
public static class AchievementController
{
    public static void InitSocialPlatform()
    {
        Social.Active.localUser.Authenticate(success =>
        {
            Debug.Log("Social platform authenticated: " + success);
        });
        StaticData.SocialInitialized = true;
    }
}
