// Stand-ins for the analytics SDKs (Google Analytics' GoogleAnalyticsV3 and EventHitBuilder, Mixpanel,
// IQU): they send nothing and keep what they are sent, so a test can read it.
using System.Collections.Generic;
using UnityEngine;

public class EventHitBuilder
{
    public string Action;
    public readonly Dictionary<int, string> Metrics = new Dictionary<int, string>();
    public readonly Dictionary<int, string> Dimensions = new Dictionary<int, string>();
    /// <summary>
    /// This stub drops the category and the label, so a test can read only the action, the metrics
    /// and the dimensions; the plug-in's builder keeps both for the hit it sends.
    /// </summary>
    public EventHitBuilder SetEventCategory(string c) => this;
    public EventHitBuilder SetEventAction(string a) { Action = a; return this; }
    public EventHitBuilder SetEventLabel(string l) => this;
    public EventHitBuilder SetCustomMetric(int index, string value) { Metrics[index] = value; return this; }
    public EventHitBuilder SetCustomDimension(int index, string value) { Dimensions[index] = value; return this; }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public string bundleIdentifier;
    public string bundleVersion;
    public int dispatchPeriod;
    public readonly List<EventHitBuilder> Events = new List<EventHitBuilder>();
    public readonly List<string> Screens = new List<string>();
    public void SetUserIDOverride(string id) { }
    public void LogEvent(EventHitBuilder e) => Events.Add(e);
    public void LogScreen(string name) => Screens.Add(name);
    public void DispatchHits() { }
}

public static class Mixpanel
{
    public static string Token;
    public static string DistinctID;
    public static Dictionary<string, object> SuperProperties = new Dictionary<string, object>();
    public static readonly List<(string name, Dictionary<string, object> properties)> Sent = new List<(string, Dictionary<string, object>)>();
    public static void SendEvent(string name) => SendEvent(name, null);
    public static void SendEvent(string name, Dictionary<string, object> properties) => Sent.Add((name, properties));
}

namespace IQU.SDK
{
    public class IQUSDK
    {
        public static IQUSDK Instance { get; } = new IQUSDK();
        public bool LogEnabled { get; set; }
        public readonly List<string> Tracked = new List<string>();
        public void Start(string apiKey, string secretKey) { }
        public void TrackTutorial(string step) => Tracked.Add("tutorial:" + step);
        public void TrackItemPurchase(string item) => Tracked.Add("purchase:" + item);
        public void TrackRevenue(float amount, string currency, float virtualAmount) => Tracked.Add("revenue:" + amount + " " + currency + " " + virtualAmount);
    }
}
