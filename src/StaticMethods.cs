/*
 * Sets up analytics and forwards events to Google Analytics, Mixpanel and the IQUSDK, and hosts a
 * text label that pops in, waits and floats out. InitAnalytics must run before LogScreen or
 * LogEvent, because it finds the GoogleAnalyticsV3 component they use. It also hooks LevelsManager
 * purchase events so each purchase is reported by item name. StatsLabels plays in stages: OnEnable
 * starts Enlarge, and the end of Enlarge sets CountDown. Update then counts timeOut down and
 * starts GetOut, which deactivates the object.
 */
using System;
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

public static class StaticMethods {
	private static GoogleAnalyticsV3 GoogleAnalytics;

	/// <summary>
	/// Raised by UpdateServerTime. The null check means a call with no subscribers does nothing.
	/// </summary>
	public static event Action<DateTime> OnServerTimeUpdated;

	public static void UpdateServerTime(DateTime time) {
		if (OnServerTimeUpdated != null)
			OnServerTimeUpdated(time);
	}

    /// <summary>
    /// Kept in static fields so InitAnalytics subscribes these same delegate instances. Each one
    /// forwards the item's Name to LogPurchase.
    /// </summary>
    private static Action<WeaponV2> LogWeaponPurchase = (WeaponV2 weapon) => { LogPurchase(weapon.Name); };
    private static Action<VillageBuildingV2> LogBuildingPurchase = (VillageBuildingV2 building) => { LogPurchase(building.Name); };
    private static Action<SkillV2> LogSkillPurchase = (SkillV2 skill) => { LogPurchase(skill.Name); };

	public static void InitAnalytics() {
        // IQUSDK
        IQU.SDK.IQUSDK.Instance.Start("YOUR_IQU_API_KEY", "YOUR_IQU_SECRET_KEY");
        IQU.SDK.IQUSDK.Instance.LogEnabled = false;

        // Each InitAnalytics call adds these handlers again, so calling it more than once tracks
        // every purchase once per call.
        LevelsManager.OnWeaponPurchased += LogWeaponPurchase;
        LevelsManager.OnBuildingPurchased += LogBuildingPurchase;
        LevelsManager.OnSkillPurchased += LogSkillPurchase;
		// FindObjectOfType returns null when no GoogleAnalyticsV3 is in the scene, and the lines
		// below would then throw.
		GoogleAnalytics = GameObject.FindObjectOfType<GoogleAnalyticsV3>();
		Mixpanel.Token = "YOUR_MIXPANEL_TOKEN";
		Mixpanel.DistinctID = SystemInfo.deviceUniqueIdentifier;

		GoogleAnalytics.bundleIdentifier = "com.torrobex.dinojack";
		GoogleAnalytics.dispatchPeriod = 5;
        GoogleAnalytics.bundleVersion = Application.version;
        GoogleAnalytics.SetUserIDOverride(SystemInfo.deviceUniqueIdentifier);

		// Checking one key guards all four Adds, since Dictionary.Add throws on a duplicate key if
		// InitAnalytics runs again.
		if (!Mixpanel.SuperProperties.ContainsKey("platform")) {
			Mixpanel.SuperProperties.Add("platform", Application.platform.ToString());
			Mixpanel.SuperProperties.Add("device_model", SystemInfo.deviceModel);
			Mixpanel.SuperProperties.Add("device_type", SystemInfo.deviceType.ToString());
			Mixpanel.SuperProperties.Add("resolution", Screen.width + "x" + Screen.height);
		}

		GoogleAnalytics.LogEvent(new EventHitBuilder()
			.SetEventCategory("Game")
			.SetEventAction("Loaded")
			.SetEventLabel("StartGame"));
	}

	//	Used to log screens
	public static void LogScreen(string screenName) {
		GoogleAnalytics.LogScreen(screenName);
		Mixpanel.SendEvent(screenName);
	}

    //	Used for IQUSDK
    public static void LogTutorial(string stepName)
    {
        
        IQU.SDK.IQUSDK.Instance.TrackTutorial(stepName);
    }
    //	Used for IQUSDK
    public static void LogPurchase(string itemName)
    {
        IQU.SDK.IQUSDK.Instance.TrackItemPurchase(itemName);
    }
    //	Used for IQUSDK
    public static void LogRevenue(float amount, float amber)
    {
        IQU.SDK.IQUSDK.Instance.TrackRevenue(amount, StaticData.CurrencyCode, amber);
    }

	//	Default for events						
	public static void LogEvent(string eventName, string eventCategory = "", string eventAction = "",
								Dictionary<CustomDimension, string> dimensions = null,
								Dictionary<CustomMetric, string> metrics = null) {
		// Mixpanel receives the same dimensions and metrics as the Google hit, keyed by enum name,
		// plus a local-time timestamp.
		Dictionary<string, object> mixPanelDictionary = new Dictionary<string, object>();
		mixPanelDictionary.Add("timestamp", DateTime.Now.ToString());
		
		EventHitBuilder e = new EventHitBuilder();
		// Every event carries the seconds since the level loaded as its session duration metric.
		e.SetCustomMetric((int)CustomMetric.Session_Duration, Time.timeSinceLevelLoad.ToString());
		// An empty category or action is left unset on the hit rather than sent as an empty
		// string.
		if (eventCategory != string.Empty) {
			e.SetEventCategory(eventCategory);
		}

		if (eventAction != string.Empty) {
			e.SetEventAction(eventAction);
		}

		// The event name serves as the Google event label and as the Mixpanel event name.
		e.SetEventLabel(eventName);
		
		if (dimensions != null) {
			foreach (CustomDimension dimension in dimensions.Keys) {
				mixPanelDictionary.Add(dimension.ToString(), dimensions[dimension]);
				e.SetCustomDimension((int)dimension, dimensions[dimension]);
			}
		}

		if (metrics != null) {
			foreach (CustomMetric metric in metrics.Keys) {
				mixPanelDictionary.Add(metric.ToString(), metrics[metric]);
				e.SetCustomMetric((int)metric, metrics[metric]);
			}
		}

		GoogleAnalytics.LogEvent(e);
		// Sends the hit right away rather than waiting for the five-second dispatch period set in
		// InitAnalytics.
		GoogleAnalytics.DispatchHits();
		Mixpanel.SendEvent(eventName, mixPanelDictionary);
	}
}

public class StatsLabels : MonoBehaviour {

	/// <summary>
	/// AnimationTime is how many seconds GetOut spends moving the label up one unit. ScalingTime is
	/// the length of the scale animations in both Enlarge and GetOut.
	/// </summary>
	public float AnimationTime = 1f;
	public float ScalingTime = 0.6f; 

	/// <summary>
	/// Seconds the label stays at full size after Enlarge ends, before GetOut starts.
	/// </summary>
	public float TimeOut = 1f;

	public bool CountDown = false;
	public bool TransitionOut = false;

	public float SizeDifference = 6f;

	public float TxtSize;

	public AnimationCurve SizeInCurve;
	public AnimationCurve SizeOutCurve;
	public AnimationCurve MovementOutCurve;

	float timeOut;
		
	public UnityEngine.UI.Text txt;

	public bool Resize = true;
	public bool isEnabled = true;

	public IEnumerator Enlarge() {
		
		// elapsedTime counts down from ScalingTime, so the loop runs for roughly ScalingTime
		// seconds of frames.
		float elapsedTime = ScalingTime;

		Vector3 targetSize = Vector3.one;
		this.txt.rectTransform.localScale = Vector3.zero;
		Vector3 startSize = this.txt.rectTransform.localScale;
				
		while (elapsedTime > 0)
		{
			elapsedTime -= Time.deltaTime;

			// t runs from 0 to 1; with 0.3 s left of 0.6, t is 0.5.
			float t = 1f - elapsedTime / ScalingTime;
			
			txt.transform.localScale = Vector3.Lerp(startSize, targetSize, SizeInCurve.Evaluate(t));
			
			yield return new WaitForEndOfFrame();
		}
		
		// Setting CountDown lets Update start consuming timeOut.
		CountDown = true;							
	}

	void Start() {
		txt = this.transform.GetComponent<UnityEngine.UI.Text>();
	}

	void OnEnable() {
		CountDown = false;
		TransitionOut = false;
		isEnabled = true;
		// Enlarge starts here, so Update does not start it a second time.
		Resize = false;
		timeOut = TimeOut;
		
		this.StartCoroutine(Enlarge());
        // The integer overload of Random.Range excludes its maximum, so the tilt is a whole number
        // of degrees from -5 to 4.
        this.transform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range (-5, 5));
	}

	void OnDisable() {
		isEnabled = false;
	}

	void Update() {
		if (!isEnabled)
			return;

		if (Resize) {
			this.StartCoroutine(Enlarge());
			Resize = false;
		}

		// With TimeOut at zero or below, GetOut starts on the first Update without waiting for
		// Enlarge to finish.
		if (timeOut > 0 && CountDown) {
			timeOut -= Time.deltaTime;
		} else if (timeOut <= 0) {
			this.StartCoroutine(GetOut());
			// Clearing isEnabled stops further Update work, so GetOut is started only once per
			// enable.
			isEnabled = false;
		}
	}

	IEnumerator GetOut() {
		Vector3 targetSize = Vector3.zero * TxtSize;
		Vector3 startSize = Vector3.one;
		
		Vector3 startPosition = txt.rectTransform.position;
		Vector3 targetPosition = txt.rectTransform.position + new Vector3(0f, 1f, 0f);
		
		float elapsedTime = AnimationTime;
		// Scale follows ScalingTime and movement follows AnimationTime, while the loop length
		// follows AnimationTime. Example: with 1 and 0.6, the scale curve reaches its end after
		// 0.6 s while movement t is still 0.6.
		float elapsedScaleTime = ScalingTime;
		
		while (elapsedTime > 0) {
			elapsedTime -= Time.deltaTime;
			elapsedScaleTime -= Time.deltaTime;
			
			float t =  1f - elapsedTime / AnimationTime;
			float tScale =  1f - elapsedScaleTime / ScalingTime;
			
			txt.transform.localScale = Vector3.Lerp(startSize, targetSize, SizeOutCurve.Evaluate(tScale));
			txt.transform.position = Vector3.Lerp(startPosition, targetPosition, MovementOutCurve.Evaluate(t));
			
			yield return new WaitForEndOfFrame();
		}

		// Deactivating calls OnDisable. The next enable resets the state in OnEnable and plays the
		// sequence again.
		this.transform.gameObject.SetActive(false);
	}

}
