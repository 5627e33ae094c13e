/*
 * Keeps the level and resource counters in sync with CurrencyManager and runs the dove flight menu
 * in a level. ToggleDoveFlight opens the menu and pauses GameLogic with a darkening fade, or
 * closes it and unpauses after a short delay; canToggle blocks toggling for 1 s after each switch
 * and while an amber purchase dialog is open. BuyDoveFlight spends the amber cost, closes the menu
 * and triggers the wings half a second later, or routes through AmberBuyMenu and retries if amber
 * was bought.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourcePanel : MonoBehaviour
{
    public Text Score;
    public Text Tar;
    public Text Rock;
    public Text Amber;
    public Text ScoreBg;
    public Text TarBg;
    public Text RockBg;
    public Text AmberBg;
    public Image DarkBg;

    private GameResources currentResources;
    public AmberBuyController AmberBuyMenu;
    public GameObject DoveMenu;
    public Text DoveAmberCost;

    public bool doveTimeout;

    /// <summary>
    /// False while a toggle is cooling down or an amber purchase dialog is open.
    /// </summary>
    private bool canToggle = true;

    public void Start()
    {
        // Paired with the removal in OnDestroy so a destroyed panel is not called on later
        // updates.
        CurrencyManager.OnResourcesUpdate += UpdateText;
        if (DoveAmberCost != null)
        {
            DoveAmberCost.text = StaticData.DoveFlightAmberCost.ToString();
        }
        UpdateText(CurrencyManager.Resources);
    }

    public IEnumerator TimeoutToggle(float delay = 1f)
    {
        yield return new WaitForSeconds(delay);
        // Sets the flag rather than flipping it, so a purchase dialog that already unlocked the
        // toggle does not lock it again.
        canToggle = true;
    }

    public void ButtonClicked()
    {
        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.OpenBuilding);
    }

    public void ToggleDoveFlight()
    {
        StaticMethods.LogEvent("ToggleDoveMenu", "Player", "Click");
        // The event is logged even when the toggle is locked.
        if (!canToggle) return;

        GameSoundsManager.Instance.Play(GameSoundsManager.Instance.OpenBuilding);

        if (Camera.main.GetComponent<GameLogic>().OnPause)
        {
            StaticMethods.LogScreen("Level");
            GameSoundsManager.Instance.Play(GameSoundsManager.Instance.OpenBuilding);
            DoveMenu.GetComponent<Animator>().SetTrigger("Exit");
            StartCoroutine(ResumeGameWithDelay(0.5f));
        }
        else
        {
            StaticMethods.LogScreen("DoveScreen");
            GameSoundsManager.Instance.Play(GameSoundsManager.Instance.OpenBuilding);
            DoveMenu.GetComponent<Animator>().SetTrigger("Start");
            StartCoroutine(FadeTo(new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f), 0.6f));
            // OnPause is flipped rather than set, so this and ResumeGameWithDelay must alternate
            // for the pause state to match the menu.
            Camera.main.GetComponent<GameLogic>().OnPause = !Camera.main.GetComponent<GameLogic>().OnPause;
        }

        // canToggle was true to get past the check, so this always locks; TimeoutToggle unlocks it
        // after its default 1 s.
        canToggle = !canToggle;
        StartCoroutine(TimeoutToggle());
    }

    private IEnumerator FadeTo(Color start, Color end, float animationTime = 0.6f)
    {
        // The overlay is switched on before fading in and off only after fading out to zero alpha.
        if (start.a == 0f)
        {
            DarkBg.gameObject.SetActive(true);
        }

        float elapsed = 0;

        while (elapsed < animationTime)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / animationTime;

            // Color.Lerp clamps t, so the last frame sets exactly the end colour.
            DarkBg.color = Color.Lerp(start, end, t);
            yield return new WaitForEndOfFrame();
        }

        if (end.a == 0f)
        {
            DarkBg.gameObject.SetActive(false);
        }
    }

    private IEnumerator ResumeGameWithDelay(float delay)
    {
        // The fade lasts delay + 0.1 s, e.g. 0.6 s for 0.5, so the game resumes 0.1 s before the
        // overlay is fully gone.
        StartCoroutine(FadeTo(new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f), delay + 0.1f));
        yield return new WaitForSeconds(delay);
        Camera.main.GetComponent<GameLogic>().OnPause = !Camera.main.GetComponent<GameLogic>().OnPause;
    }

    private void OnDestroy()
    {
        CurrencyManager.OnResourcesUpdate -= UpdateText;
    }

    private void UpdateText(GameResources rsc)
    {
        Score.text = StaticData.CurrentPlayerLevel.ToString();
        Amber.text = rsc.Amber.ToString();
        Rock.text = rsc.Rock.ToString();
        Tar.text = rsc.Tar.ToString();

        // The background copies are optional and skipped when not assigned.
        if (ScoreBg != null){ ScoreBg.text = StaticData.CurrentPlayerLevel.ToString(); }
        if (AmberBg != null){ AmberBg.text = rsc.Amber.ToString(); }
        if (RockBg != null){ RockBg.text = rsc.Rock.ToString(); }
        if (TarBg != null){ TarBg.text = rsc.Tar.ToString(); }
    }

    IEnumerator TimeoutTrigger(float seconds)
    {
        yield return new WaitForSeconds(seconds);
    }

    public void BuyDoveFlight()
    {
        // The direct purchase only happens while the hero is not already flying.
        if (!Camera.main.GetComponent<GameLogic>().HeroIsFlying)
        {
            GameResources resourcesToBuy = new GameResources() { Amber = StaticData.DoveFlightAmberCost };

            if (CurrencyManager.CanBuy(resourcesToBuy))
            {
                // Metrics for the purchase: health as SessionHP over SessionMaxHP times 100,
                // matches per second and player level.
                Dictionary<CustomMetric, string> metrics = new Dictionary<CustomMetric, string>()
                {
                    { CustomMetric.PlayerHealth, (Camera.main.GetComponent<GameLogic>().SessionHP / Camera.main.GetComponent<GameLogic>().SessionMaxHP * 100f).ToString() },
                    { CustomMetric.MatchesPerSecond, MoveCounter.MatchesPerSecond.ToString() },
                    { CustomMetric.Level, StaticData.CurrentPlayerLevel.ToString() }
                };

                StaticMethods.LogEvent("BuyDoveFlight", "Player", "Buy", metrics: metrics);
                StaticMethods.LogScreen("Level");

                CurrencyManager.RemoveResources(new GameResources() { Amber = StaticData.DoveFlightAmberCost }, 0, 2f);
                DoveMenu.GetComponent<Animator>().SetTrigger("Exit");
                StartCoroutine(ResumeGameWithDelay(0.5f));
                // Both coroutines wait 0.5 s, so the wings are triggered at about the time the
                // game is unpaused.
                StartCoroutine(BuyDoveFlightWithDelay(0.5f));
                return;
            }
        }

        // Reached when the hero is flying or the amber is short: toggling is locked while the
        // purchase dialog is open, the callback unlocks it, and after a purchase the method runs
        // again to re-check and buy.
        canToggle = false;

        AmberBuyMenu.InititalizeAmberPurchase(new GameResources() { Amber = StaticData.DoveFlightAmberCost }, purchased =>
        {

            canToggle = true;

            if (purchased)
            {
                BuyDoveFlight();
            }
        });
    }

    public IEnumerator BuyDoveFlightWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Camera.main.GetComponent<GameLogic>().OnPurchaseDoveWings();
    }
}
