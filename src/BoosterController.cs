/*
 * Lists boosters with their rock and tar costs and lets the player toggle each one. Buying takes
 * the cost through CurrencyManager and activates the booster; pressing it again refunds the cost
 * and deactivates it. Each toggle starts a coroutine that counts the shown cost from one value to
 * the other. AnimatingItems records which booster types are mid-count, and a press during a count
 * drops the entry so the new count writes its start value at once. Start must run before any
 * press, since it creates AnimatingItems and caches the animator CloseMenu uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class BoosterController : MonoBehaviour, IToggleablePanel
{
    public BoosterItem[] Items;
    public Sprite[] Icons;
    public Color ActiveColor;

    Animator animator;

    /// <summary>
    /// Keys are the booster types whose shown cost AnimateNumbers is counting.
    /// </summary>
    public Dictionary<BoosterType, float> AnimatingItems;

    public void Open()
    {
        this.RefreshItems();
        this.gameObject.SetActive(true);
        this.gameObject.GetComponent<Animator>().SetTrigger("Open");
    }

    private void RefreshItems()
    {
        // The item's index also picks its icon, so Items and Icons must line up by position.
        for (int i = 0; i < Items.Count(); i++)
        {
            this.RefreshBooster(Items[i], StaticData.Boosters[Items[i].Type], i);
        }
    }

    public void BoosterPressed(int item)
    {
        var boosterType = Items[item].Type;

        // Buying and returning both need the cost to be affordable and the booster usable;
        // otherwise only the Touched trigger fires.
        if ((CurrencyManager.Resources.CanBuy(StaticData.Boosters[boosterType].Cost) && StaticData.Boosters[boosterType].CanUse()))
        {
            if (!BoosterManager.BoosterIsActive(boosterType))
            {
                var analyticsParms = new Dictionary<CustomDimension, string>() { { CustomDimension.BoosterType, Items[item].Type.ToString() } };
                StaticMethods.LogEvent("BuyBooster", "Player", "Click", analyticsParms);

                // Dropping the entry makes the new AnimateNumbers reset the shown cost to its
                // start value rather than carry on from a mid-count number.
                if (AnimatingItems.ContainsKey(boosterType))
                {
                    CurrencyManager.RemoveResources(StaticData.Boosters[boosterType].Cost, 0, 1);
                    AnimatingItems.Remove(boosterType);
                } else
                {
                    CurrencyManager.RemoveResources(StaticData.Boosters[boosterType].Cost, 0, 1);
                }
                
                BoosterManager.ActivateBooster(boosterType);
                // Counts the shown cost down from the full cost to zero over half a second, with
                // no delay.
                this.StartCoroutine(this.AnimateNumbers(StaticData.Boosters[Items[item].Type].Cost, new GameResources(), Items[item], 0.5f, 0));
                Items[item].GetComponent<Animator>().SetTrigger("Purchased");
            } else
            {
                var analyticsParms = new Dictionary<CustomDimension, string>() { { CustomDimension.BoosterType, Items[item].Type.ToString() } };
                StaticMethods.LogEvent("ReturnBooster", "Player", "Click", analyticsParms);

                if (AnimatingItems.ContainsKey(boosterType))
                {
                    CurrencyManager.AddResources(StaticData.Boosters[boosterType].Cost, 0, 1);
                    AnimatingItems.Remove(boosterType);
                } else
                {
                    CurrencyManager.AddResources(StaticData.Boosters[boosterType].Cost, 0, 1);
                }

                BoosterManager.DeactivateBooster(boosterType);
                // Counts the shown cost back up from zero to the full cost over half a second,
                // after a one-second delay.
                this.StartCoroutine(this.AnimateNumbers(new GameResources(), StaticData.Boosters[boosterType].Cost, Items[item], 0.5f, 1));
                Items[item].GetComponent<Animator>().SetTrigger("Return");
            }
        }

        Items[item].GetComponent<Animator>().SetTrigger("Touched");
    }

    IEnumerator CloseMenu()
    {
        StaticMethods.LogEvent("BoostersClosed", "Player", "Close", null);
        animator.SetTrigger("Close");
        // Waits for the close animation before hiding the object; Open activates it again.
        yield return new WaitForSeconds(0.5f);
        this.gameObject.SetActive(false);
    }

    IEnumerator AnimateNumbers(GameResources start, GameResources target, BoosterItem item, float animationTime = 1, float delay = 0)
    {
        // Start values are written only if no count is recorded for this type, so a second count
        // on the same item leaves the text alone until its own loop runs.
        if (!AnimatingItems.ContainsKey(item.Type))
        {
            AnimatingItems.Add(item.Type, 0);
            item.RockCost.text = start.Rock.ToString();
            item.TarCost.text = start.Tar.ToString();
        }

        yield return new WaitForSeconds(delay);

        // Shown value is start minus diff times t: from 100 rock down to 0, diff is 100 and at t =
        // 0.25 the text reads 75.
        var diff = start - target;

        float t = 0.0f;

        float elapsed = 0.0f;

        while (t < 1)
        {
            elapsed += Time.deltaTime;
            t = elapsed / animationTime;
            item.RockCost.text = (start - (diff * t)).Rock.ToString();
            item.TarCost.text = (start - (diff * t)).Tar.ToString();
            yield return new WaitForEndOfFrame();
        }

        // The last loop step can carry t past 1, so the exact target is written after the loop.
        item.RockCost.text = target.Rock.ToString();
        item.TarCost.text = target.Tar.ToString();
        // A press during the count may already have removed the entry, hence the check.
        if (AnimatingItems.ContainsKey(item.Type))
        {
            AnimatingItems.Remove(item.Type);
        }

    }

    /// <summary>
    /// The locked branch runs after the active branch, so a locked booster shows the red locked
    /// status even while active.
    /// </summary>
    private void RefreshBooster(BoosterItem item, BoosterV2 data, int i)
    {
        item.Name.text = data.Name.ToUpper();

        item.RockCost.text = data.Cost.Rock.ToString();
        item.TarCost.text = data.Cost.Tar.ToString();

        item.Lock.SetActive(!data.CanUse());
        item.DescriptionPanel.gameObject.SetActive(data.CanUse());

        item.Icon.overrideSprite = Icons[i];

        if (BoosterManager.BoosterIsActive(data.Type))
        {
            item.Status.gameObject.SetActive(true);
            item.Status.color = Color.green;
            item.Status.text = LanguageManager.Get("booster-active").ToUpper();
        } else
        {
            // Panel colours are reset only for inactive boosters; the active branch leaves them as
            // they were.
            item.Panel.color = Color.white;
            item.DescriptionPanel.color = Color.white;
            item.Status.gameObject.SetActive(false);
        }

        if (!data.CanUse())
        {
            item.Status.gameObject.SetActive(true);
            item.Status.text = LanguageManager.Get("booster-locked").ToUpper();
            item.Status.color = Color.red;
            item.CostPanel.SetActive(false);
            item.Icon.color = new Color32(64, 64, 64, 255);
            item.Description.gameObject.SetActive(false);
        } else
        {
            item.Icon.color = new Color32(255, 255, 255, 255);
            item.CostPanel.SetActive(true);
            item.Description.gameObject.SetActive(true);
        }

        item.Description.text = data.Description;
    }

    public void Start()
    {
        this.animator = this.gameObject.GetComponent<Animator>();
        AnimatingItems = new Dictionary<BoosterType, float>();
    }

    public void Close()
    {
        StartCoroutine(this.CloseMenu());
    }

}
