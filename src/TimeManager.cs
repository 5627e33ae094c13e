using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;

internal static class TimeManager
{
    /// <summary>
    /// Expects a JSON object whose values parse as DateTime. The TIME_SERVER_API environment
    /// variable points the game at another server.
    /// </summary>
    private static string TIME_SERVER_API = System.Environment.GetEnvironmentVariable("TIME_SERVER_API") ?? "http://time.example/now.php";

    public static IEnumerator UpdateServerTime()
    {
        WWW request = new WWW(TIME_SERVER_API);

        yield return request;

        if (!string.IsNullOrEmpty(request.text))
        {
            var serverTimeResult = Json.Deserialize(request.text) as Dictionary<string, object>;

            if (serverTimeResult != null)
            {
                // Every value in the response is parsed and broadcast, so a response with several
                // fields fires several updates.
                foreach (var key in serverTimeResult)
                {
                    StaticMethods.UpdateServerTime(System.DateTime.Parse(key.Value.ToString()));
                }
            }
        }
    }
}
