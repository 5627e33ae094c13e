/*
 * Drives the home tent panel that shows the player's level, current zone and progress through that
 * zone. The zone index, the Zone value and the completion fraction all come from
 * StaticData.CurrentPlayerLevel against the same boundaries that LevelCountsByZone holds. Open
 * plays the open animation and calls Refresh, which fills the texts, empties the progress bar and
 * starts two coroutines: one grows the bar along Curve, the other lights the bubble for the
 * current zone.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class HomeTentController : MonoBehaviour, IToggleablePanel
{
    public Animator Anim;
    public Text PrincessText;
    public Text LevelText;
    public Text ZoneText;
    public Scrollbar ProgressBar;
    public Text PercentageText;

    public AnimationCurve Curve;

    public Animator[] ZoneBubbles = new Animator[7];

    /// <summary>
    /// Starting level of each zone index; entry n+1 is where zone n ends, so the map has one more
    /// entry than there are zones.
    /// </summary>
    public Dictionary<int, int> LevelCountsByZone = new Dictionary<int, int>
    {
        {0, 0},
        {1, 14},
        {2, 34},
        {3, 66},
        {4, 95},
        {5, 119},
        {6, 144},
        {7, 200}
    };

    /// <summary>
    /// Zone index 0 to 6 from the same boundaries as LevelCountsByZone, e.g. level 50 is at least
    /// 34 but under 66, giving 2.
    /// </summary>
    public int ZoneNum
    {
        get
        {
            int zoneNum = 0;

            if (StaticData.CurrentPlayerLevel < 14)
            {
                zoneNum = 0;
            }
            else if (StaticData.CurrentPlayerLevel < 34)
            {
                zoneNum = 1;
            }
            else if (StaticData.CurrentPlayerLevel < 66)
            {
                zoneNum = 2;
            }
            else if (StaticData.CurrentPlayerLevel < 95)
            {
                zoneNum = 3;
            }
            else if (StaticData.CurrentPlayerLevel < 119)
            {
                zoneNum = 4;
            }
            else if (StaticData.CurrentPlayerLevel < 144)
            {
                zoneNum = 5;
            }
            else if (StaticData.CurrentPlayerLevel < 200)
            {
                zoneNum = 6;
            }

            return zoneNum;
        }
    }

    /// <summary>
    /// Uses the same boundaries as ZoneNum, so the Zone value and the index stay in step.
    /// </summary>
    public Zone Zone
    {
        get
        {
            Zone zone = Zone.GreenMeadow;
            if (StaticData.CurrentPlayerLevel < 14)
            {
                zone = Zone.GreenMeadow;
            }
            else if (StaticData.CurrentPlayerLevel < 34)
            {
                zone = Zone.WildForest;
            }
            else if (StaticData.CurrentPlayerLevel < 66)
            {
                zone = Zone.Waterfalls;
            }
            else if (StaticData.CurrentPlayerLevel < 95)
            {
                zone = Zone.Wasteland;
            }
            else if (StaticData.CurrentPlayerLevel < 119)
            {
                zone = Zone.MesozoicRuins;
            }
            else if (StaticData.CurrentPlayerLevel < 144)
            {
                zone = Zone.Hills;
            }
            else if (StaticData.CurrentPlayerLevel < 200)
            {
                zone = Zone.TheIslands;
            }
            return zone;
        }
    }

    public float ZoneCompletedAmount
    {
        get
        {
            // Fraction of the current zone done: e.g. level 50 in zone 2 gives (50 - 34) / (66 -
            // 34) = 0.5. The cast on the numerator makes this a float division.
            return (float) (StaticData.CurrentPlayerLevel - this.LevelCountsByZone[this.ZoneNum])/(this.LevelCountsByZone[this.ZoneNum + 1] - LevelCountsByZone[ZoneNum]);
        }
    }

    public static string[] ZoneRewards = new string[7];
	
	public void Open()
    {
        this.Anim.SetTrigger("Open");
        
        Refresh();
    }

    public void Close()
    {
        this.Anim.SetTrigger("Close");

   
    }

    public void OnEnable() {
    }

    public void Update()
    {
        // Pressing the 1 key sets the bar straight to the completion fraction, with no animation.
        if (Input.GetKeyUp(KeyCode.Alpha1))
        {
            this.ProgressBar.size = this.ZoneCompletedAmount;
        }     
    }

    /// <summary>
    /// Waits 0.4 seconds, then over animationTime seconds sets the bar to the completion fraction
    /// times Curve at elapsed / animationTime, so the size it ends on depends on the curve's value
    /// at the end.
    /// </summary>
    public IEnumerator AnimateProgress(float animationTime = 0.8f)
    {
        yield return new WaitForSeconds(0.4f);

        float elapsed = 0;
        while (elapsed < animationTime)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / animationTime;
            
            this.ProgressBar.size = this.ZoneCompletedAmount*Curve.Evaluate(t);

            yield return new WaitForEndOfFrame();                
        }
    }

    public void Refresh()
    {
        LevelText.text = LanguageManager.Get("level") + " " + StaticData.CurrentPlayerLevel;

        ZoneText.text = StaticData.GetZone(Zone);

        // At zone 6 there is no next zone reward, so a fixed line is used; otherwise the key names
        // the next zone, e.g. zone 2 looks up zone-3-reward.
        PrincessText.text = ZoneNum == 6
            ? LanguageManager.Get("beat-the-shaman-and-save-me")
            : LanguageManager.Get("finish-current-zone-and-unlock") + " " + LanguageManager.Get("zone-" + (ZoneNum + 1) + "-reward");
    
        // The bar is emptied before the coroutine grows it, while the percentage below is set at
        // once and floored, e.g. 0.5 shows 50%.
        ProgressBar.size = 0.0f;
        StartCoroutine(AnimateProgress());
        
        PercentageText.text = Mathf.FloorToInt(ZoneCompletedAmount * 100).ToString() + "%";

        StartCoroutine(UpdateAnimators());
    }

    public IEnumerator UpdateAnimators()
    {
        yield return new WaitForSeconds(0.5f);
        // ZoneBubbles is indexed by ZoneNum, so it needs an entry for each zone index from 0 to 6.
        ZoneBubbles[this.ZoneNum].SetTrigger("Active");
    }

    public void OnCloseClick()
    {
        VillageInterfaceManager.ClosePanel();
    }




}
