/*
 * Drives the end-of-run screen: it animates a flag along a fixed path of map points from the level
 * the player started at to their current level, counts up the run's tar and rock totals, and
 * places friends' portraits near the flag. It also offers a paid or ad-funded continue. UpdateText
 * starts each showing by refreshing the labels and calling InitializeMap, which resets the
 * per-showing flags and starts the MovePlayer coroutine. Continuing runs through PayToContinue and
 * ReturnToGame. Amber is charged in OnTransitionBecomeVisible, and the shared freebie flag makes
 * that step skip the charge once after a rewarded ad.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Heyzap;
using UnityEngine;
using UnityEngine.UI;

public class VictoryScreenController : MonoBehaviour
{
    public Text RockText,TarText,LevelText,FlagText;
    public Text ContinueAmberCost;
    public Text AmberText;
    public GameObject FriendPortraitPrefab,FriendContainer;
    public GameObject Map;
    public RectTransform Cross;
    public GameObject RedDot;
    public GameObject Flag;
    public AmberBuyController AmberMenu;
    /// <summary>
    /// Pool of path markers placed behind the moving flag; InitDotPool fills it with ten copies of
    /// RedDot, and MovePlayer uses at most Dots.Length of them.
    /// </summary>
    public GameObject[] Dots;
    /// <summary>
    /// Holds the map's anchored position as it was before InitializeMap reset it to zero.
    /// </summary>
    private Vector2 centerPoint;
    /// <summary>
    /// Portrait pool that InitializeFriends reads by the same index as
    /// StaticData.FacebookMeRanking; CreateFriendPool adds one entry per ranking entry.
    /// </summary>
    public List<FriendPortraitController> friendList;
    public Animator WatchVideoAnimator;
    public Animator FlagAnimator;
    public AnimationCurve ScoreLerpCurve;
    public bool CartogrpahyEnabled = false;
    /// <summary>
    /// Set by MovePlayer after its first full flag animation, so the "Video" trigger fires from
    /// there only once.
    /// </summary>
    public bool AlreadyLoaded = false;
    /// <summary>
    /// These two flags block PayToContinue; InitializeMap clears both on every showing, so each
    /// showing allows at most one continue.
    /// </summary>
    private bool AlreadyResurrected = false;
    private bool AlreadyGoingHome = false;
    /// <summary>
    /// Set when a rewarded ad finishes, so PayToContinue skips the price check and
    /// OnTransitionBecomeVisible skips the amber charge; that method clears it again.
    /// </summary>
    private bool freebie = false;
    
    public static int PlayerStartLevel => StaticData.PlayerStartLevel;

    public void OnGoHomeClicked()
    {
        AlreadyGoingHome = true;
    }

    public void InitDotPool()
    {
        Dots = new GameObject[10];
        for(int i=0;i<Dots.Length;++i)
        {
            // Instantiated with world position kept, then reparented under Map, so the anchored
            // positions that MovePlayer sets later are in map space, the same space as points.
            Dots[i] = Instantiate(RedDot);
            Dots[i].transform.SetParent(Map.transform,true);
        }
    }
    public void Awake()
    {
        // The debug dump runs before the friend pool is built, so it sees only Map's existing
        // children.
        if(CartogrpahyEnabled)
            GenerateArrayOfVectors();
        CreateFriendPool();
    }
    public void CreateFriendPool()
    {
        // The pool size is fixed here, at Awake; InitializeFriends indexes friendList with the
        // indices of this same ranking list.
        for(int i=0;i<StaticData.FacebookMeRanking.Count;++i)
        {
            friendList.Add(Instantiate(FriendPortraitPrefab).GetComponent<FriendPortraitController>());
        }
    }
    private void GenerateArrayOfVectors()
    {
        // Writes one line per direct child of Map, formatted as a C# Vector2 initializer with an f
        // suffix and a trailing comma, matching the layout of the points array below. The file
        // goes in the user's application data folder and is overwritten each time.
        using(var f = new FileStream(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "vector3massive.txt"), FileMode.Create))
        {
            var wr = new StreamWriter(f);
            foreach (Transform item in Map.transform)
            {
                wr.WriteLine("new Vector2({0}f, {1}f),", 
                    item.gameObject.GetComponent<RectTransform>().anchoredPosition.x, 
                    item.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
            }
            wr.Close();
        }
        Debug.Log(points[199]);
        // Moving the map by the negated point and placing the flag on that point shows the last
        // path entry (index 199 of the 200 points).
        Map.GetComponent<RectTransform>().anchoredPosition = -points[199];
        Flag.GetComponent<RectTransform>().localPosition = points[199];
    }

    /// <summary>
    /// Path positions in the map's local space, one per level, indexed by level number.
    /// InitializeMap, MovePlayer and InitializeFriends all index this array directly.
    /// </summary>
    Vector2[] points = new Vector2[]
    { 
        new Vector2(-1049.6f, 297.8f), new Vector2(-1082.86f, 307.82f), new Vector2(-1113f, 326.2f), new Vector2(-1128.7f, 343.7f), new Vector2(-1143.2f, 362.4f), 
        new Vector2(-1146.2f, 386.6f), new Vector2(-1142f, 408.4f), new Vector2(-1133.5f, 430.8f), new Vector2(-1115.4f, 452.6f), new Vector2(-1093f, 468.9f), 
        new Vector2(-1059.8f, 481f), new Vector2(-1024.1f, 484f), new Vector2(-987.8f, 474.9f), new Vector2(-960.01f, 463.31f), new Vector2(-926.7f, 455.5f), 
        new Vector2(-891f, 449.5f), new Vector2(-857.2f, 454.3f), new Vector2(-817.7f, 460.8f), new Vector2(-791.5f, 471.4f), new Vector2(-764.5f, 484.7f), 
        new Vector2(-743.2f, 498.8f), new Vector2(-720.8f, 514.4f), new Vector2(-703.7f, 529.6f), new Vector2(-680.5f, 546f), new Vector2(-651.6f, 556.6f), 
        new Vector2(-614.4f, 561.1f), new Vector2(-577.1f, 563.8f), new Vector2(-540.6f, 563.8f), new Vector2(-504.5f, 563.4f), new Vector2(-467.6f, 563.8f), 
        new Vector2(-429.6f, 562.7f), new Vector2(-394.6f, 561.2f), new Vector2(-357.7f, 558.5f), new Vector2(-317.8f, 552.8f), new Vector2(-242.9f, 509.8f), 
        new Vector2(-204.9f, 509f), new Vector2(-173.7f, 521.2f), new Vector2(-136.8f, 520.8f), new Vector2(-105.6f, 503.7f), new Vector2(-86.6f, 478.2f), 
        new Vector2(-109f, 458f), new Vector2(-148.5f, 450f), new Vector2(-188.8f, 435.2f), new Vector2(-196.8f, 408f), new Vector2(-196.1f, 380f), 
        new Vector2(-199.7f, 357.5f), new Vector2(-207.3f, 335.3f), new Vector2(-224f, 305.9f), new Vector2(-240f, 283f), new Vector2(-259.2f, 263f), 
        new Vector2(-279.5f, 242.7f), new Vector2(-306.7f, 224.2f), new Vector2(-357.9f, 196.2f), new Vector2(-391.3f, 182.8f), new Vector2(-424.6f, 171.4f), 
        new Vector2(-470f, 155.8f), new Vector2(-508.5f, 147.1f), new Vector2(-545.6f, 139.1f), new Vector2(-583.1f, 135.3f), new Vector2(-626.8f, 130.4f), 
        new Vector2(-675.7f, 130.1f), new Vector2(-716.6f, 135.6f), new Vector2(-753.4f, 144.3f), new Vector2(-788.8f, 155.1f), new Vector2(-828.7f, 163.1f), 
        new Vector2(-863f, 155.1f), new Vector2(-879f, 134.3f), new Vector2(-878.3f, 112.1f), new Vector2(-872.4f, 90.9f), new Vector2(-862.3f, 72.2f), 
        new Vector2(-839.4f, 56.9f), new Vector2(-820.7f, 40.3f), new Vector2(-801.6f, 21.6f), new Vector2(-784.3f, 4.6f), new Vector2(-764.5f, -10.7f), 
        new Vector2(-742.3f, -27.3f), new Vector2(-720.1f, -43.3f), new Vector2(-699.6f, -63.4f), new Vector2(-693.4f, -86.6f), new Vector2(-700.3f, -109.5f), 
        new Vector2(-707.9f, -127.9f), new Vector2(-714.1f, -147.7f), new Vector2(-698.8f, -164.7f), new Vector2(-671.1f, -177.9f), new Vector2(-636.4f, -178.9f), 
        new Vector2(-596.5f, -177.9f), new Vector2(-559f, -179.6f), new Vector2(-525.4f, -188.3f), new Vector2(-506f, -206f), new Vector2(-496.7f, -225.5f), 
        new Vector2(-479.7f, -243.2f), new Vector2(-445.7f, -253.6f), new Vector2(-411f, -250.8f), new Vector2(-376f, -251.5f), new Vector2(-339.9f, -251.2f), 
        new Vector2(-306.3f, -257.8f), new Vector2(-276.5f, -279.3f), new Vector2(-267.1f, -305.7f), new Vector2(-262.9f, -335.5f), new Vector2(-243.1f, -360.1f), 
        new Vector2(-207.7f, -367.4f), new Vector2(-168.9f, -362.9f), new Vector2(-129.7f, -381.3f), new Vector2(-95.7f, -403.1f), new Vector2(-55.5f, -412.1f), 
        new Vector2(-14.6f, -405.9f), new Vector2(22.2f, -386.5f), new Vector2(50.3f, -360.8f), new Vector2(74.6f, -333.8f), new Vector2(99.2f, -309.9f), 
        new Vector2(129.4f, -285.3f), new Vector2(162.3f, -268.7f), new Vector2(204.3f, -259.7f), new Vector2(239f, -243.4f), new Vector2(244.5f, -213.6f), 
        new Vector2(240.7f, -188.3f), new Vector2(243.5f, -159.5f), new Vector2(247.3f, -134.5f), new Vector2(258.7f, -101.9f), new Vector2(270.1f, -80.4f), 
        new Vector2(288.1f, -53.4f), new Vector2(288.4f, -29.1f), new Vector2(271.4f, -9f), new Vector2(246.8f, 7.6f), new Vector2(225.6f, 27.4f), 
        new Vector2(198.6f, 45.8f), new Vector2(175.4f, 60.4f), new Vector2(134.5f, 72.9f), new Vector2(95.7f, 76f), new Vector2(56.2f, 71.8f), 
        new Vector2(18.1f, 65.6f), new Vector2(-21.1f, 55.2f), new Vector2(-59.9f, 51f), new Vector2(-99.1f, 48.2f), new Vector2(-138.6f, 45.4f), 
        new Vector2(-181.6f, 44.4f), new Vector2(-223.9f, 45.1f), new Vector2(-255.5f, 56.5f), new Vector2(-255.8f, 80.4f), new Vector2(-244f, 105.4f), 
        new Vector2(-227f, 126.6f), new Vector2(-190.9f, 141.2f), new Vector2(-147.6f, 147.4f), new Vector2(-109.8f, 143.6f), new Vector2(-73.4f, 141.2f), 
        new Vector2(-36.3f, 136.3f), new Vector2(6f, 137f), new Vector2(47.3f, 146f), new Vector2(71.9f, 158.8f), new Vector2(95.1f, 178.2f), 
        new Vector2(118.7f, 196.2f), new Vector2(139.8f, 212.2f), new Vector2(164.8f, 228.2f), new Vector2(184.9f, 246.9f), new Vector2(211.3f, 268.4f), 
        new Vector2(238f, 281.2f), new Vector2(261.9f, 297.2f), new Vector2(294.8f, 309f), new Vector2(326.7f, 315.9f), new Vector2(364.8f, 320.8f),
        new Vector2(400.9f, 315.9f), new Vector2(428.3f, 305.8f), new Vector2(457.1f, 289.8f), new Vector2(483.8f, 268f), new Vector2(505.6f, 247.9f),
        new Vector2(524f, 221.9f), new Vector2(537.2f, 198f), new Vector2(554.5f, 171f), new Vector2(570.8f, 136.7f), new Vector2(583.6f, 112.8f),
        new Vector2(593.7f, 86.8f), new Vector2(608.3f, 61.1f), new Vector2(646.4f, 47.9f), new Vector2(678f, 33.7f), new Vector2(715.5f, 12.2f),
        new Vector2(742.5f, -10f), new Vector2(770.9f, -28.7f), new Vector2(810.8f, -42.6f), new Vector2(847.2f, -69f), new Vector2(826f, -100.9f),
        new Vector2(801f, -127.3f), new Vector2(782.1f, -160f), new Vector2(782.1f, -194.9f), new Vector2(773.4f, -221.8f), new Vector2(750.2f, -247.9f),
        new Vector2(732.8f, -274.8f), new Vector2(715.4f, -306f), new Vector2(711.8f, -334.3f), new Vector2(717.6f, -359.7f), new Vector2(751f, -377.9f),
        new Vector2(787.3f, -385.9f), new Vector2(824.3f, -382.3f), new Vector2(851.2f, -360.5f), new Vector2(862.1f, -333.6f), new Vector2(873f, -306f),
        new Vector2(887.5f, -280.6f), new Vector2(916.5f, -254.5f), new Vector2(945.5f, -232f), new Vector2(958.6f, -206.6f), new Vector2(993.5f, -184.8f)
    };

    public void UpdateText()
    {
        // Refreshes the balance, the continue price and the level label before starting the map
        // animation; UpdateText is the entry point for each showing.
        AmberText.text = CurrencyManager.PlayerAmber.ToString();
        ContinueAmberCost.text = StaticData.PayToContinuePrice.ToString();
        LevelText.text = LanguageManager.Get("level") + " " + StaticData.CurrentPlayerLevel;

        InitializeMap();
    }

    public void ZeroText()
    {
        TarText.text = "0";
        RockText.text = "0";
    }

    public void OnTransitionEnd()
    {
        // Both counters run at the same time with the default 2.5 second duration, reading this
        // run's totals from the GameLogic on the main camera.
        StartCoroutine(CountUpScore(Camera.main.GetComponent<GameLogic>().SessionTar, TarText));
        StartCoroutine(CountUpScore(Camera.main.GetComponent<GameLogic>().SessionRock, RockText));
    }

    public void InitializeMap()
    {
        ZeroText();
        // Clearing these flags here lets the player continue again after a new run reaches this
        // screen.
        AlreadyResurrected = false;
        AlreadyGoingHome = false;
        if(HZVideoAd.IsAvailable())
        {
            GetComponent<Animator>().SetTrigger("Video");
        }

        FlagText.text = StaticData.CurrentPlayerLevel.ToString();
        // The old anchored position is saved in centerPoint before the map and flag are snapped to
        // the origin.
        Vector2 prev = Map.GetComponent<RectTransform>().anchoredPosition;
        FlagAnimator.SetTrigger("Prepare");
        Flag.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        Map.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
        
        // Converts the current level's point into a normalised pivot, so that with
        // anchoredPosition at zero that point sits on the anchor. Example: a map 2400 wide and a
        // point at x = -1049.6 gives (-1049.6 + 1200) / 2400, about 0.063.
        float x = (points[StaticData.CurrentPlayerLevel].x + Map.GetComponent<RectTransform>().sizeDelta.x/2) / Map.GetComponent<RectTransform>().sizeDelta.x;
        float y = (points[StaticData.CurrentPlayerLevel].y + Map.GetComponent<RectTransform>().sizeDelta.y/2) / Map.GetComponent<RectTransform>().sizeDelta.y; 
        Map.GetComponent<RectTransform>().pivot = new Vector2(x, y);
        centerPoint = prev;
        // The duration grows with levels gained: 0.5 s plus 0.25 s per level, so starting at level
        // 10 and reaching level 14 gives 0.5 + 4 × 0.25 = 1.5 seconds.
        StartCoroutine(MovePlayer(0.5f + ((StaticData.CurrentPlayerLevel - PlayerStartLevel ) * 0.25f) ));
    }

    public void PlayAdvertisement()
    {
        Debug.Log("Playing Advertisement");
        Debug.Log("Ad is available : " + HZIncentivizedAd.IsAvailable());
        if (HZIncentivizedAd.IsAvailable())
        {
            // The listener is set again on each call, before Show. "show" and "hide" pause and
            // resume the game, the audio states mute and unmute the camera's AudioListener, and a
            // completed reward grants a free continue.
            HZIncentivizedAd.SetDisplayListener (delegate(string state, string tag) 
            {
                switch (state) 
                {
                    case "show":
                        Camera.main.GetComponent<GameLogic>().OnPause = true;
                        break;
                    case "hide":
                        Camera.main.GetComponent<GameLogic>().OnPause = false;
                        break;
                    case "available":
                        break;
                    case "fetch_failed": 
                        StaticMethods.LogEvent("AdFailedToShow", "technical", "viewad");
                        break;
                    case "failed": 
                        StaticMethods.LogEvent("AdFailedToShow", "technical", "viewad");
                        break;
                    case "audio_starting":
                        Camera.main.GetComponent<AudioListener>().enabled = false;
                        break;
                    case "audio_finished":
                        Camera.main.GetComponent<AudioListener>().enabled = true;
                        break;
                    case "incentivized_result_complete":
                        // freebie must be set before PayToContinue runs, so that call takes the
                        // free path without checking amber.
                        freebie = true;
                        StartCoroutine(DelayReturnToGame());
                        break;
                }
            }
            );

            HZIncentivizedAd.Show();
        }
    }

    IEnumerator DelayReturnToGame()
    {
        // The half-second wait comes between the ad's completion callback and the continue.
        yield return new WaitForSeconds(0.5f);
        PayToContinue();
    }

    public void InitializeFriends()
    {
        int prev = 0;
        // Sorts ascending by scoreValue, so the loop below visits friends from the lowest level
        // up.
        StaticData.FacebookMeRanking.Sort((ranking, ranking1) => 
        {
            if(ranking.scoreValue > ranking1.scoreValue)
            {
                return 1;
            }
            if(ranking.scoreValue == ranking1.scoreValue)
            {
                return 0;
            }
            return -1;
        });
        for(int i=0;i<StaticData.FacebookMeRanking.Count;++i)
        {
            var rank = StaticData.FacebookMeRanking[i];
            if(rank.User.FacebookId != StaticData.FacebookMe.FacebookId)
            {
                // Requiring a strictly higher level than the last placed friend allows at most one
                // portrait per level, and friends at level 0 never show because prev starts at 0.
                // Each shown friend must also be within 400 units of the flag.
                if(rank.scoreValue > prev)
                {
                    if(Vector2.Distance(points[rank.scoreValue],new Vector2(Flag.transform.localPosition.x,Flag.transform.localPosition.y)) < 400f)
                    {
                        var player = friendList[i];
                        player.gameObject.SetActive(true);
                player.gameObject.transform.SetParent(FriendContainer.transform,true);
                        player.Picture.sprite = rank.User.picture;
                        player.GetComponent<RectTransform>().localPosition = points[rank.scoreValue];
                        prev = rank.scoreValue;
                        continue;
                    }
                }
            }
            // Reached for the player's own entry, for a level already used and for friends too far
            // away; their pooled portraits are hidden.
            friendList[i].gameObject.SetActive(false);
        }
    }

    public IEnumerator MovePlayer(float animationTime = 3.0f)
    {
        // Counts the levels gained this run. With none gained, the flag and cross are placed at
        // once and no dots are drawn.
        int beatLevels = StaticData.CurrentPlayerLevel - PlayerStartLevel;
        if(beatLevels < 1)
        {
            Flag.GetComponent<RectTransform>().anchoredPosition = points[StaticData.CurrentPlayerLevel];
            Cross.anchoredPosition = points[PlayerStartLevel];
            FlagAnimator.SetTrigger("Start");
            yield break;
        }
        List<Vector2> pts = new List<Vector2>();
        // Adds beatLevels + 1 points, from the start level to the current level inclusive, so the
        // spline passes through every level gained.
        for(int i=0;i<=beatLevels;++i)
        {
            pts.Add(points[PlayerStartLevel+i]);
        }
        BezierSpline2D spline = new BezierSpline2D(pts);
        yield return new WaitForSeconds(0.5f);
        // Uses two dots per level gained, capped at the pool size. Example: 3 levels gives 6 dots
        // spaced about 1/6 of the animation apart; 8 levels would need 16 but gets 10.
        int numberOfDotsToUse = beatLevels*2 < Dots.Length ? beatLevels*2 : Dots.Length;
        float elapsedSecs=0;
        float lastAddedT=0;
        float deltaPerDot = 1f/numberOfDotsToUse;
        int numberOfAddedDots = 0;
        Cross.anchoredPosition = points[PlayerStartLevel];
        while(elapsedSecs < animationTime)
        {
            elapsedSecs += Time.deltaTime;
            float t = elapsedSecs/animationTime;
            // A dot is placed only after t has moved more than deltaPerDot past the last placed
            // dot. Spacing then follows time, and at most numberOfDotsToUse dots are placed.
            if(t > lastAddedT + deltaPerDot)
            {
                Dots[numberOfAddedDots].GetComponent<RectTransform>().anchoredPosition = spline.Evaluate(t);
                // A placed dot's scale is set to one.
                Dots[numberOfAddedDots].transform.localScale = Vector3.one;
                ++numberOfAddedDots;
                lastAddedT = t;
            }
            // The flag follows the same spline as the dots, with t as the fraction of
            // animationTime elapsed.
            Flag.GetComponent<RectTransform>().anchoredPosition = spline.Evaluate(t);
            yield return new WaitForEndOfFrame();
        }
        FlagAnimator.SetTrigger("Start");
        if(!AlreadyLoaded)
        {
            AlreadyLoaded = true;
            GetComponent<Animator>().SetTrigger("Video");
        }
    }

    public void ShareScoreToFacebook()
    {
        // With publish permission the score is sent directly; without it the login asks for post
        // permissions.
        if (StaticData.AvailablePermissions.Contains("publish_actions"))
        {
            Camera.main.GetComponent<WebCommunication>().UpdateScore();
        }
        else
        {
            Camera.main.GetComponent<WebCommunication>().LoginWithPostPermissions();
        }
    }

    private void ReturnToGame()
    {
        // Set before the "Return" trigger, so clicks that arrive during the transition hit the
        // guard in PayToContinue.
        AlreadyResurrected = true;
        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.GenericButtonClick);
        GetComponent<Animator>().SetTrigger("Return");
    }

    public void OnTransitionBecomeVisible()
    {
        if (!freebie)
        {
            // The charge happens here, not in PayToContinue. A purchased continue pays
            // PayToContinuePrice when the transition becomes visible, and an ad-funded one only
            // consumes the freebie flag.
            CurrencyManager.RemoveAmber(StaticData.PayToContinuePrice);
        }
        else
        {
            freebie = false;
        }
        Camera.main.GetComponent<GameLogic>().OnPayToContinueBought();
    }

    public void PayToContinue()
    {
        // The click sound plays even when the guard below ignores the click.
        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.GenericButtonClick);
        if (AlreadyResurrected || AlreadyGoingHome)
        {
            return;
        }

        GameResources price = new GameResources { Amber = StaticData.PayToContinuePrice };
        // freebie lets an ad reward continue whatever the amber balance. Otherwise, with too
        // little amber, the purchase menu opens and the continue goes ahead only if its callback
        // reports a purchase.
        if (CurrencyManager.CanBuy(price) || freebie)
        {
            ReturnToGame();
        }
        else
        {
            AmberMenu.InititalizeAmberPurchase(new GameResources { Amber = StaticData.PayToContinuePrice }, bought =>
            {
                if (bought)
                {
                    ReturnToGame();
                }
            });
        }
    }

    public IEnumerator CountUpScore(int score, Text field, float animationTime = 2.5f)
    {
        float elapsed = 0;
        field.text = "0";
        while(elapsed < animationTime)
        {
            elapsed += Time.deltaTime;
            // t runs from 0 to about 1 over animationTime and is shaped by ScoreLerpCurve.
            // Example: a score of 200 with the curve at 0.5 shows "100", since the cast truncates.
            // Scores of zero or below stay "0".
            float t = elapsed/animationTime;
            if(score > 0)
                field.text = ((int)(score * ScoreLerpCurve.Evaluate(t))).ToString();
            else
                field.text = "0";
            yield return new WaitForEndOfFrame();
        }
    }
}
