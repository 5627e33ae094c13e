/*
 * Drives the Facebook SDK: InitializeFacebook signs in when needed and then loads permissions and
 * scores. RefreshScores fires three separate graph queries whose callbacks fill the player, the
 * friends and the ranking in StaticData. UpdateScore and LoginWithPostPermissions post the
 * player's level and then reload. Query answers are read through Parse, and users are built by
 * ToUser.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

/// <summary>
/// The game's Facebook side: sign-in, the player's and friends' profiles and scores, permissions,
/// invites and score posting. It fills StaticData's Facebook fields and records friends who joined
/// for the Facebook panel's rewards.
/// </summary>
public class WebCommunication : MonoBehaviour
{
    public void InitializeFacebook()
    {
        // An existing session is reused; on this path the permissions are not reloaded.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            RefreshScores();
            return;
        }
        // Login runs only from Init's callback, and a failed login, or one that leaves no session,
        // returns before anything is marked as connected.
        FB.Init(() => FB.Login(StaticData.FacebookPermissions, result =>
        {
            if (!string.IsNullOrEmpty(result.Error) || !FB.IsLoggedIn)
                return;
            StaticData.HasConnectedWithFacebook = true;
            StaticMethods.LogEvent("FacebookConnected", "Player", "Login");
            UpdatePermissions();
            RefreshScores();
        }));
    }

    /// <summary>
    /// Loads the player, the friends (each one who plays is recorded as joined) and the scores,
    /// into FacebookMe, FacebookFriends and FacebookMeRanking.
    /// </summary>
    public void RefreshScores()
    {
        if (!FB.IsLoggedIn)
            return;
        // The three requests are not chained, so their callbacks may finish in any order; the
        // scores callback reads FacebookMe and FacebookFriends as they stand when it runs.
        FB.API("/me?fields=id,first_name,last_name", HttpMethod.GET, result =>
        {
            var me = Parse(result);
            if (me == null) return;
            StaticData.FacebookMe = ToUser(me);
        });
        FB.API("/me/friends?fields=id,first_name,last_name,installed", HttpMethod.GET, result =>
        {
            var answer = Parse(result);
            if (answer == null) return;
            // The dictionary is rebuilt each time, so a friend no longer returned drops out, and a
            // duplicate id keeps its last entry.
            StaticData.FacebookFriends = new Dictionary<string, FBUser>();
            foreach (var friend in ((List<object>)answer["data"]).Cast<Dictionary<string, object>>())
            {
                var user = ToUser(friend);
                StaticData.FacebookFriends[user.FacebookId] = user;
                if (user.IsInstalled)
                    FacebookMenuController.AddInvitationalId(user.FacebookId);
            }
            FacebookMenuController.Save();
        });
        FB.API("/app/scores", HttpMethod.GET, result =>
        {
            var answer = Parse(result);
            if (answer == null) return;
            StaticData.FacebookMeRanking = new List<FBRanking>();
            foreach (var entry in ((List<object>)answer["data"]).Cast<Dictionary<string, object>>())
            {
                // Each entry is matched by user id, first against the player and then against the
                // friends; entries for anyone else are skipped.
                var id = (string)((Dictionary<string, object>)entry["user"])["id"];
                var user = id == StaticData.FacebookMe.FacebookId ? StaticData.FacebookMe
                    : StaticData.FacebookFriends.ContainsKey(id) ? StaticData.FacebookFriends[id] : null;
                if (user == null) continue;
                // The score is stored as text, whatever JSON type it arrived as.
                user.Ranking = new FBRanking { User = user, score = entry["score"].ToString() };
                StaticData.FacebookMeRanking.Add(user.Ranking);
            }
        });
    }

    /// <summary>
    /// Posts the player's level as the score, then reloads the scores.
    /// </summary>
    public void UpdateScore()
    {
        if (!FB.IsLoggedIn)
            return;
        var form = new Dictionary<string, string> { { "score", StaticData.CurrentPlayerLevel.ToString() } };
        FB.API("/me/scores", HttpMethod.POST, result =>
        {
            // Scores are reloaded only after a successful post.
            if (string.IsNullOrEmpty(result.Error))
                RefreshScores();
        }, form);
    }

    public void UpdatePermissions()
    {
        FB.API("/me/permissions", HttpMethod.GET, result =>
        {
            var answer = Parse(result);
            if (answer == null) return;
            // Only permissions with status "granted" are kept, and this list replaces the old one.
            StaticData.AvailablePermissions = ((List<object>)answer["data"]).Cast<Dictionary<string, object>>()
                .Where(p => (string)p["status"] == "granted").Select(p => (string)p["permission"]).ToList();
        });
    }

    /// <summary>
    /// On the first sessions, the device's language is taken when the game has it.
    /// </summary>
    public void UpdateLanguage()
    {
        // The system language is mapped to a LanguageType by name, through Enum.Parse on its
        // string form.
        if (LanguageManager.IsLanguageSupported(Application.systemLanguage))
            LanguageManager.ChangeLanguage((LanguageType)System.Enum.Parse(typeof(LanguageType), Application.systemLanguage.ToString()));
    }

    public void SendInvites()
    {
        if (!FB.IsLoggedIn)
            return;
        StaticMethods.LogEvent("InviteFriends", "Player", "Click");
        FB.AppRequest(LanguageManager.Get("invite-friends-to-get-amber"), null, result =>
        {
            if (string.IsNullOrEmpty(result.Error))
                Debug.Log("Invites sent: " + result.Text);
        });
    }

    /// <summary>
    /// Asks for the permission to post, then posts the score.
    /// </summary>
    public void LoginWithPostPermissions()
    {
        FB.Login("publish_actions", result =>
        {
            if (!string.IsNullOrEmpty(result.Error))
                return;
            // The permission is added to the local list at once, and the UpdatePermissions answer
            // later replaces the whole list.
            StaticData.AvailablePermissions.Add("publish_actions");
            UpdatePermissions();
            UpdateScore();
        });
    }

    private static Dictionary<string, object> Parse(FBResult result)
    {
        // A failed call is logged and gives null, so each caller simply returns; a text that is
        // not a JSON object also gives null through the as-cast.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook: " + result.Error);
            return null;
        }
        return Json.Deserialize(result.Text) as Dictionary<string, object>;
    }

    private static FBUser ToUser(Dictionary<string, object> data)
    {
        object installed;
        // Missing names become empty strings, installed counts only when it is a boolean true, and
        // a missing id throws.
        return new FBUser
        {
            FacebookId = (string)data["id"],
            FirstName = data.ContainsKey("first_name") ? (string)data["first_name"] : "",
            LastName = data.ContainsKey("last_name") ? (string)data["last_name"] : "",
            IsInstalled = data.TryGetValue("installed", out installed) && installed is bool && (bool)installed
        };
    }
}
