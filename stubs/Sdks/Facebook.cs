// Stand-in for the Facebook SDK (FB): a sign-in service, not rebuilt. Logging in signs in a local
// player. Its friends and their scores come from the file a run supplies (facebook.json under
// Application.persistentDataPath, or the path in FACEBOOK_DATA):
//   {"me": {"id", "first_name", "last_name"}, "friends": [{"id", "first_name", "last_name", "score", "installed"}]}
// ("installed": true for a friend who has joined the game). Scores the game posts and the requests it
// sends are kept in facebook.json in the save folder, never in a supplied file. Nothing is made up:
// with no file there are no friends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.MiniJSON;
using UnityEngine;

public enum HttpMethod { GET, POST, DELETE }

public class FBResult
{
    public string Text { get; internal set; }
    public string Error { get; internal set; }
}

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }
    public static readonly List<string> Permissions = new List<string>();

    private static string SavePath => Path.Combine(Application.persistentDataPath, "facebook.json");
    private static string DataPath => Environment.GetEnvironmentVariable("FACEBOOK_DATA") ?? SavePath;
    /// <summary>What the game posts: the player with its score, and the requests sent.</summary>
    private static readonly string[] Posted = { "me", "requests" };

    private static Dictionary<string, object> Read(string path) =>
        (File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as Dictionary<string, object> : null) ?? new Dictionary<string, object>();

    private static Dictionary<string, object> Load()
    {
        var data = Read(DataPath);
        var saved = Read(SavePath);
        foreach (var key in Posted.Where(saved.ContainsKey)) data[key] = saved[key];
        if (!(data.TryGetValue("me", out var me) && me is Dictionary<string, object>))
            data["me"] = new Dictionary<string, object> { { "id", "local-player" }, { "first_name", "Local" }, { "last_name", "Player" } };
        if (!(data.TryGetValue("friends", out var f) && f is List<object>)) data["friends"] = new List<object>();
        if (!(data.TryGetValue("requests", out var r) && r is List<object>)) data["requests"] = new List<object>();
        return data;
    }
    private static void Save(Dictionary<string, object> data)
    {
        var saved = Read(SavePath);
        foreach (var key in Posted) saved[key] = data[key];
        Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
        File.WriteAllText(SavePath, Json.Serialize(saved));
    }
    private static Dictionary<string, object> Me(Dictionary<string, object> data) => (Dictionary<string, object>)data["me"];
    private static IEnumerable<Dictionary<string, object>> Friends(Dictionary<string, object> data) => ((List<object>)data["friends"]).OfType<Dictionary<string, object>>();

    /// <summary>Forgets the session (a test's fresh start).</summary>
    public static void Reset() { IsInitialized = false; IsLoggedIn = false; UserId = null; Permissions.Clear(); }

    public static void Init(Action onInitComplete)
    {
        IsInitialized = true;
        onInitComplete?.Invoke();
    }

    /// <summary>Signs in the local player with the asked permissions.</summary>
    public static void Login(string scope, Action<FBResult> callback)
    {
        IsInitialized = true;
        IsLoggedIn = true;
        UserId = (string)Me(Load())["id"];
        foreach (var p in (scope ?? "").Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
            if (!Permissions.Contains(p)) Permissions.Add(p);
        callback?.Invoke(new FBResult { Text = Json.Serialize(new Dictionary<string, object> { { "user_id", UserId }, { "access_token", "local" } }) });
    }

    /// <summary>The graph calls the game makes: "/me", "/me/friends", "/me/permissions", "/app/scores"
    /// and posting "/me/scores" with a "score" field.</summary>
    public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn) { callback?.Invoke(new FBResult { Error = "not logged in" }); return; }
        var data = Load();
        var path = query.Split('?')[0];
        object answer;
        switch (path)
        {
            case "/me":
                answer = Me(data);
                break;
            case "/me/friends":
                answer = new Dictionary<string, object> { { "data", Friends(data).Select(f => (object)new Dictionary<string, object> { { "id", f["id"] }, { "first_name", f.GetValueOrDefault("first_name") }, { "last_name", f.GetValueOrDefault("last_name") }, { "installed", f.GetValueOrDefault("installed") is true } }).ToList() } };
                break;
            case "/me/permissions":
                answer = new Dictionary<string, object> { { "data", Permissions.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList() } };
                break;
            case "/me/scores" when method == HttpMethod.POST:
                if (!Permissions.Contains("publish_actions")) { callback?.Invoke(new FBResult { Error = "publish_actions not granted" }); return; }
                Me(data)["score"] = long.Parse(formData["score"]);
                Save(data);
                answer = new Dictionary<string, object> { { "success", true } };
                break;
            case "/app/scores":
                answer = new Dictionary<string, object> { { "data", new[] { Me(data) }.Concat(Friends(data)).Where(u => u.ContainsKey("score")).Select(u => (object)new Dictionary<string, object> {
                    { "user", new Dictionary<string, object> { { "id", u["id"] }, { "name", (u.GetValueOrDefault("first_name") + " " + u.GetValueOrDefault("last_name")).Trim() } } },
                    { "score", u["score"] } }).ToList() } };
                break;
            default:
                callback?.Invoke(new FBResult { Error = "unknown graph path " + path });
                return;
        }
        callback?.Invoke(new FBResult { Text = Json.Serialize(answer) });
    }

    /// <summary>Sends a request to the player's friends (all of them unless given); they are kept.</summary>
    public static void AppRequest(string message, string[] to, Action<FBResult> callback)
    {
        if (!IsLoggedIn) { callback?.Invoke(new FBResult { Error = "not logged in" }); return; }
        var data = Load();
        var recipients = (to ?? Friends(data).Select(f => (string)f["id"]).ToArray()).ToList();
        var requests = (List<object>)data["requests"];
        string id = "request-" + (requests.Count + 1);
        requests.Add(new Dictionary<string, object> { { "id", id }, { "message", message }, { "to", recipients.Cast<object>().ToList() } });
        Save(data);
        callback?.Invoke(new FBResult { Text = Json.Serialize(new Dictionary<string, object> { { "request", id }, { "to", recipients } }) });
    }
}
