/*
 * Runs a village tutorial as a queue of step coroutines. Start grants tutorial resources once and
 * builds Steps from the current building levels and weapon rank, skipping goals already met. It
 * then starts AnimateTutorial, which runs one step at a time and waits for the shared
 * canStartNextStep flag before the next. Each step subscribes lambdas to VillageInterfaceManager,
 * LevelsManager or EquipmentMenuController events that move the Pointer through ShowPointer and
 * set a local condition. It polls that condition each frame and then sets canStartNextStep.
 * SendPlayerToJungleAfterComics separately waits for the intro comic to end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

class VillageTutorialController : MonoBehaviour {

    /// <summary>
    /// Anchored positions for the pointer. Indices 0 through 9 are read below, so the list needs at
    /// least ten entries.
    /// </summary>
    public List<Vector2> PositionPoints;
    public Animator Pointer;
    public Animator BonkoCashAnimator;
    /// <summary>
    /// True from the start of GetPlayerToAcknowledgeTheirNewfoundCash until its resources are
    /// added.
    /// </summary>
    public static bool BonkoIsActive;
    public GameObject BonkoScreenBlocker;
    public Text BonkoTarText;
    public Text BonkoRockText;
    /// <summary>
    /// Set true in Start when the village tutorial runs, and false once GetPlayerToBuyWeapon sees a
    /// purchase.
    /// </summary>
    public static bool Enabled;
    public List<ClickMaskController> Masks;

    /// <summary>
    /// Run in list order by AnimateTutorial. Each step receives whether its index was already
    /// marked as started in PlayerPrefs.
    /// </summary>
    public List<Func<bool, IEnumerator>> Steps;

    /// <summary>
    /// True while the Home building is still at level 0, which is when the home steps are queued.
    /// </summary>
    bool homeTentCondition
    {
        get
        {
            return StaticData.VillageBuildings["Home"].Level == 0;
        }
    }

    bool attackCondition
    {
        get
        {
            return StaticData.VillageBuildings["Attack"].Level == 0;
        }
    }

    bool weaponCondition
    {
        get
        {
            return StaticData.PlayerMaxWeaponRank(TileType.Attack) == 0;
        }
    }

    /// <summary>
    /// Reads the flag AnimateTutorial writes when it starts step i. Indices follow the Steps list
    /// built in this session, so the same key can refer to a different step if the conditions
    /// differ.
    /// </summary>
    bool StepCompleted(int i)
    {
        return PlayerPrefs.GetInt("village-tutorial-step-" + i + "-started", 0) > 0;
    }

    public void Start()
    {
        VillageInterfaceManager.UnsubscribeListeners();

        // The match-tutorial branch and the village-tutorial branch are independent, so both can
        // start in one call.
        if (StaticData.MatchTutorialEnabled)
        {
            StartCoroutine(SendPlayerToJungleAfterComics());
        }

        if (StaticData.VillageTutorialEnabled)
        {
            Enabled = true;
            
            // The payout runs only while this key is 0. The coroutine stores a nonzero value after
            // paying, so a later Start skips it, but a scene left before the payout shows it
            // again.
            if (PlayerPrefs.GetInt("tutorial_cash_recieved", 0) == 0)
            {
                // Sums the first ResourceCost entry of Attack, of Home and of the first Attack
                // weapon, the same total later added by GetPlayerToAcknowledgeTheirNewfoundCash.
                // For example, Tar costs of 10, 5 and 3 show "+18".
                var resource = StaticData.VillageBuildings["Attack"].ResourceCost[0] + StaticData.VillageBuildings["Home"].ResourceCost[0] + StaticData.VillageBuildings["Attack"].Weapons[0].ResourceCost[0];
                BonkoTarText.text = "+" + resource.Tar;
                BonkoRockText.text = "+" + resource.Rock;
                StartCoroutine(GetPlayerToAcknowledgeTheirNewfoundCash(false));
            }

            Steps = new List<Func<bool, IEnumerator>>();
            // Steps are appended only for goals not yet met, so a returning player resumes at the
            // first unfinished goal.
            if (homeTentCondition)
            {
                Steps.Add(GetPlayerToOpenHomeTent);
                Steps.Add(GetPlayerToRepairHomeTent);
                Steps.Add(GetPlayerToCloseHomeTent);
            }

            if (attackCondition)
            {
                Steps.Add(GetPlayerToOpenAttack);
                Steps.Add(GetPlayerToRepairAttack);
            }

            // If Attack is already repaired, its panel still has to be opened before buying, hence
            // the extra open step in the else branch.
            if (weaponCondition)
            {
                if (attackCondition)
                {
                    Steps.Add(GetPlayerToBuyWeapon);
                    Steps.Add(GetPlayerToCloseAttack);
                }
                else
                {
                    Steps.Add(GetPlayerToOpenAttack);
                    Steps.Add(GetPlayerToBuyWeapon);
                    Steps.Add(GetPlayerToCloseAttack);
                }
            }

            // These final three steps are queued on every run.
            Steps.Add(GetPlayerToGotoJungle);
            Steps.Add(GetPlayerToSelectWeapon);
            Steps.Add(GetPlayerToStartGame);

            StartCoroutine(AnimateTutorial());
        }
    }

    /// <summary>
    /// Waits each frame until the comic clears BeginningIntroEnabled. It then shows the pointer at
    /// PositionPoints[6], hides it whenever a village panel opens and shows it again when one
    /// closes.
    /// </summary>
    public IEnumerator SendPlayerToJungleAfterComics()
    {
        while (StaticData.BeginningIntroEnabled)
        {
            yield return new WaitForEndOfFrame();
        }

        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            ShowPointer(PositionPoints[6], false, false);
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[6], true, true);
        };

        ShowPointer(PositionPoints[6], true, true);
    }

    public void Update()
    {
        // Debug keys. T enables the village tutorial, reruns Start and plays the cash reward. Z
        // re-enables the tutorial and clears the started flags for step indices 0 to 99.
        if (Input.GetKeyUp(KeyCode.T))
        {
            StaticData.VillageTutorialEnabled = true;
            Start();
        }

        if (Input.GetKeyUp(KeyCode.T))
        {
            StartCoroutine(GetPlayerToAcknowledgeTheirNewfoundCash(false));
        }

        if (Input.GetKeyUp(KeyCode.Z))
        {
            StaticData.VillageTutorialEnabled = true;
            for (var i = 0; i < 100; i++)
            {
                PlayerPrefs.SetInt("village-tutorial-step-" + i + "-started", 0);
            }
        }
    }

    /// <summary>
    /// Shows the Bonko cash animator and waits 1.5 s. It then waits until a mouse button is held or
    /// a touch exists while StaticData.GameStarted is true.
    /// </summary>
    public IEnumerator GetPlayerToAcknowledgeTheirNewfoundCash(bool useless)
    {
        BonkoIsActive = true;
        BonkoCashAnimator.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        while (!(
            (Input.GetMouseButton(0) ||
            Input.touches.Length > 0 ||
            Input.GetMouseButton(1)) && StaticData.GameStarted))
        {
            yield return new WaitForEndOfFrame();
        }

        BonkoCashAnimator.SetTrigger("Start");
        yield return new WaitForSeconds(0.8f);
        // Adds the same total that Start wrote into the Bonko texts.
        CurrencyManager.AddResources(StaticData.VillageBuildings["Attack"].ResourceCost[0] + StaticData.VillageBuildings["Home"].ResourceCost[0] + StaticData.VillageBuildings["Attack"].Weapons[0].ResourceCost[0], 0f, 3f);

        // Any nonzero value marks the reward as paid, since Start checks only for 0.
        PlayerPrefs.SetInt("tutorial_cash_recieved", 10);
        BonkoIsActive = false;
    }

    /// <summary>
    /// show toggles the pointer's GameObject and animate drives its Animator's On bool. The
    /// position is applied even when the pointer is hidden.
    /// </summary>
    public void ShowPointer(Vector2 pos, bool show, bool animate)
    {
        Pointer.gameObject.SetActive(show);
        Pointer.GetComponent<RectTransform>().anchoredPosition = pos;
        Pointer.SetBool("On", animate);
    }
    
    /// <summary>
    /// Completes when the Repairs panel opens with Home selected. Opening any other panel hides the
    /// pointer, and closing a panel shows it again at PositionPoints[0].
    /// </summary>
    IEnumerator GetPlayerToOpenHomeTent(bool previouslyCompleted)
    {
        bool condition = false;
        // Each lambda captures this step's local condition, so only the step's own subscriptions
        // can set it.
        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Repairs && VillageInterfaceManager.SelectedBuilding == "Home")
            {
                condition = true;
            }
            else
            {
                ShowPointer(PositionPoints[0], false, false);
            }
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[0], true, true);
        };

        ShowPointer(PositionPoints[0], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }
        VillageInterfaceManager.UnsubscribeListeners();
        // AnimateTutorial polls this shared flag and resets it to false before starting the next
        // step.
        canStartNextStep = true;
    }

    /// <summary>
    /// Completes when LevelsManager reports the Home building purchased. While the Home Repairs
    /// panel is open the pointer sits on PositionPoints[1]; other panels hide it, and closing
    /// returns it to PositionPoints[0].
    /// </summary>
    IEnumerator GetPlayerToRepairHomeTent(bool previouslyCompleted)
    {
        var condition = false;
        LevelsManager.OnBuildingPurchased += (building) => 
        {
            if (building.BuildingNumber == StaticData.BuildingId.Home)
            {
                condition = true;
            }
        };

        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Repairs && VillageInterfaceManager.SelectedBuilding == "Home")
            {
                ShowPointer(PositionPoints[1], true, true);
            }
            else
            {
                ShowPointer(PositionPoints[0], false, false);
            }
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[0], true, true);    
        };

        ShowPointer(PositionPoints[1], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }
        VillageInterfaceManager.UnsubscribeListeners();
        canStartNextStep = true;
    }

    /// <summary>
    /// Completes on the next panel close of any kind, with the pointer hidden meanwhile.
    /// </summary>
    IEnumerator GetPlayerToCloseHomeTent(bool previouslyCompleted)
    {
        bool condition = false;
        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            condition = true;
        };

        ShowPointer(PositionPoints[9], false, false);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }

        canStartNextStep = true;
    }

    /// <summary>
    /// Either the Repairs or the Buildings panel opening with Attack selected completes it. That
    /// lets the same step serve before repairing and, when queued alone, before buying a weapon.
    /// </summary>
    IEnumerator GetPlayerToOpenAttack(bool previouslyCompleted)
    {
        bool condition = false;
        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Repairs || villagePanel == VillagePanel.Buildings)
            {
                if (VillageInterfaceManager.SelectedBuilding == "Attack")
                {
                    condition = true;
                    return;
                }
            }
            // The pointer is hidden here, so Vector2.down only sets its stored position.
            ShowPointer(Vector2.down, false, false);
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[2], true, true);
        };

        ShowPointer(PositionPoints[2], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();    
        }
        VillageInterfaceManager.UnsubscribeListeners();
        canStartNextStep = true;
    }

    /// <summary>
    /// Completes when LevelsManager reports the Attack building purchased. The pointer is at
    /// PositionPoints[3] while the Attack Repairs panel is open and returns to PositionPoints[2] on
    /// close.
    /// </summary>
    IEnumerator GetPlayerToRepairAttack(bool previouslyCompleted)
    {
        bool condition = false;
        LevelsManager.OnBuildingPurchased += (building) => 
        {
            if (building.BuildingNumber == StaticData.BuildingId.Attack)
            {
                condition = true;
            }
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[2], true, true);
        };

        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Repairs && VillageInterfaceManager.SelectedBuilding == "Attack")
            {
                ShowPointer(PositionPoints[3], true, true);
            }
            else
            {
                ShowPointer(PositionPoints[2], false, false);
            }
        };

        
        ShowPointer(PositionPoints[3], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }

        VillageInterfaceManager.UnsubscribeListeners();
        canStartNextStep = true;
    }

    /// <summary>
    /// Any OnWeaponPurchased event completes this step, whichever weapon was bought. The pointer
    /// uses PositionPoints[4] while the Attack Buildings panel is open.
    /// </summary>
    IEnumerator GetPlayerToBuyWeapon(bool previouslyCompleted)
    {
        bool condition = false;
        LevelsManager.OnWeaponPurchased += (weapon) => 
        {
            condition = true;
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[2], true, true);
        };

        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Buildings && VillageInterfaceManager.SelectedBuilding == "Attack")
            {
                ShowPointer(PositionPoints[4], true, true);
            }
            else
            {
                ShowPointer(PositionPoints[2], false, false);
            }
        };

        ShowPointer(PositionPoints[4], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }

        // Enabled turns false here, before the close and jungle steps run.
        Enabled = false;
        VillageInterfaceManager.UnsubscribeListeners();
        canStartNextStep = true;
    }

    /// <summary>
    /// Completes on the next panel close of any kind, with the pointer hidden.
    /// </summary>
    IEnumerator GetPlayerToCloseAttack(bool previouslyCompleted)
    {
        bool condition = false;
        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            condition = true;
        };

        ShowPointer(PositionPoints[5], false, false);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }

        canStartNextStep = true;
    }

    /// <summary>
    /// Sets the Attack weapon rank to 0 through StaticData.SetWeaponRank first. It then completes
    /// when the Equipment panel opens or, checked after each frame, when
    /// EquipmentMenuController.IsOpen is already true.
    /// </summary>
    IEnumerator GetPlayerToGotoJungle(bool previouslyCompleted)
    {
        bool condition = false;
        StaticData.SetWeaponRank(StaticData.BuildingId.Attack, 0);
        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Equipment)
            {
                condition = true;
            }
            else
            {
                ShowPointer(PositionPoints[6], false, false);
            }
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[6], true, true);
        };

        ShowPointer(PositionPoints[6], true, true);
        while (!condition)
        {
            yield return new WaitForEndOfFrame();
            if (EquipmentMenuController.IsOpen)
            {
                break;
            }
        }

        // The village tutorial flag is cleared here, yet the next two steps still run because
        // AnimateTutorial iterates Steps on its own counter.
        StaticData.VillageTutorialEnabled = false;
        VillageInterfaceManager.UnsubscribeListeners();

        canStartNextStep = true;
    }

    /// <summary>
    /// Completes when a weapon with PositionInHierarchy 1 is chosen. The pointer stays on
    /// PositionPoints[7] while Equipment is open, hides on other panels and returns to
    /// PositionPoints[6] on close.
    /// </summary>
    public IEnumerator GetPlayerToSelectWeapon(bool previouslyCompleted)
    {
        bool condition = false;
        EquipmentMenuController.OnWeaponChanged += (weapon) => 
        {
            if (weapon.PositionInHierarchy == 1)
            {
                condition = true;
            }
        };

        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[6], true, true);
        };
        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Equipment)
            {
                ShowPointer(PositionPoints[7], true, true);
            }
            else
            {
                ShowPointer(PositionPoints[7], false, false);
            }
        };

        ShowPointer(PositionPoints[7], true, true);

        while (!condition)
        {
            yield return new WaitForEndOfFrame();
        }
        VillageInterfaceManager.UnsubscribeListeners();

        canStartNextStep = true;
    }

    /// <summary>
    /// Shows the pointer at PositionPoints[8] and sets canStartNextStep without waiting, so
    /// AnimateTutorial moves on at its first check.
    /// </summary>
    IEnumerator GetPlayerToStartGame(bool previouslyCompleted)
    {
        ShowPointer(PositionPoints[8], true, true);
        VillageInterfaceManager.OnVillagePanelClose += (villagePanel) => 
        {
            ShowPointer(PositionPoints[6], true, true);
        };
        VillageInterfaceManager.OnVillagePanelOpen += (villagePanel) => 
        {
            if (villagePanel == VillagePanel.Equipment)
            {
                ShowPointer(PositionPoints[8], true, true);
            }
            else
            {
                ShowPointer(PositionPoints[8], false, false);
            }
        };
        StaticData.VillageTutorialEnabled = false;
        VillageInterfaceManager.UnsubscribeListeners();
        canStartNextStep = true;
        yield break;
    }

    /// <summary>
    /// Handshake between the running step and AnimateTutorial. Only one step runs at a time, so a
    /// single flag is enough.
    /// </summary>
    bool canStartNextStep = false;
    IEnumerator AnimateTutorial()
    {
        var i = 0;
        while (i < Steps.Count)
        {
            // The step starts before its started flag is written, so it receives whether this
            // index was marked in an earlier session, not the current one.
            StartCoroutine(Steps[i](StepCompleted(i)));
            PlayerPrefs.SetInt("village-tutorial-step-" + i + "-started", 1);
            while (!canStartNextStep)
            {
                // If a load begins once all building and weapon goals are met, the tutorial flag
                // is switched off while the current step keeps running.
                if (EquipmentMenuController.LoadIsStarting && !(homeTentCondition || attackCondition || weaponCondition))
                {
                    StaticData.VillageTutorialEnabled = false;
                }
                yield return new WaitForEndOfFrame();
            }
            // Logs the zero-based index of the step just finished.
            StaticMethods.LogTutorial("Village Tutorial Step " + i);
            canStartNextStep = false;
            i++;
        }

        // Reached after the whole list. GetPlayerToGotoJungle and GetPlayerToStartGame also clear
        // this flag earlier.
        StaticData.VillageTutorialEnabled = false;
    }

}
