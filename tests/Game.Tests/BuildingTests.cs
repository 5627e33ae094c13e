/*
 * Exercises the village through its UI: repairing and upgrading buildings, unlocking and levelling
 * weapons and learning their skills, covering a shortfall with amber, the amber shop and its
 * popups, the Home tent's readout and boosters. Each test enters through Village, which writes the
 * wallet, current level and tutorial flag to PlayerPrefs in the setup action it hands to
 * EnterVillage and can add more keys. A building is then opened by tapping its collider and
 * waiting for the panel. Results are read back from StaticData, CurrencyManager and named scene
 * objects' Text, Button and Animator triggers.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests : Play
{
    private static GameObject Named(string name) => Runner.Named(name);

    /// <summary>
    /// Defaults give 0 amber, 5000 rock, 5000 tar and level 0 with the match tutorial off; more
    /// runs last, so it can add keys such as a building's level or override these.
    /// </summary>
    private void Village(int amber = 0, int rock = 5000, int tar = 5000, int level = 0, Action more = null) =>
        EnterVillage(_ =>
        {
            PlayerPrefs.SetInt("PlayerAmber", amber);
            PlayerPrefs.SetInt("PlayerRock", rock);
            PlayerPrefs.SetInt("PlayerTar", tar);
            PlayerPrefs.SetInt("CurrentLevel", level);
            PlayerPrefs.SetInt("Match_Tutorial_On", 0);
            more?.Invoke();
        });

    /// <summary>
    /// In these tests collider 1 opens Home, 2 Attack, 3 Dino and 6 the boosters; the three-second
    /// wait lets the panel finish opening before anything is clicked.
    /// </summary>
    private void OpenBuilding(int collider)
    {
        Run.Tap("Colider" + collider);
        Run.Wait(3f);
    }

    [Fact]
    public void RepairingARuinPaysRaisesItAndOpensItsPanel()
    {
        Village();
        OpenBuilding(2);
        Assert.Contains("Open", Named("Repairs").GetComponent<Animator>().Triggers);
        // Repairing Attack from level 0 costs 110 rock and 90 tar, so 5000 each becomes 4890 rock
        // and 4910 tar.
        Assert.Equal("110", Named("RockCostBg").GetComponent<Text>().text);
        Run.Click("Repair");
        Assert.Equal(1, StaticData.VillageBuildings["Attack"].Level);
        Assert.Equal(5000 - 110, CurrencyManager.Resources.Rock);
        Assert.Equal(5000 - 90, CurrencyManager.Resources.Tar);
        // The level-1 model must replace the level-0 ruin, and the Buildings panel must open after
        // the Repairs one.
        Assert.True(Named("Attack-lv-1").activeSelf);
        Assert.False(Named("Attack-lv-0").activeSelf);
        Assert.Contains("Open", Named("Buildings").GetComponent<Animator>().Triggers);
    }

    [Fact]
    public void LockedRuinsCannotBeRepaired()
    {
        // At level 33, ruins 5 and 6 stay locked (5 asks for level 34) while ruin 3 can be
        // repaired.
        Village(level: 33);
        OpenBuilding(5);
        Assert.False(Named("Repair").GetComponent<Button>().interactable);
        Assert.Equal("Reach level 34", Named("Repairs/Description").GetComponent<Text>().text);
        Run.Click("RepairsClose");
        OpenBuilding(6);
        Assert.False(Named("Repair").GetComponent<Button>().interactable);
        Run.Click("RepairsClose");
        OpenBuilding(3);
        Assert.True(Named("Repair").GetComponent<Button>().interactable);
        Run.Click("RepairsClose");
        // With the village tutorial on, even the repairable Dino ruin's button is off, and its
        // level stays 0.
        VillageTutorialController.Enabled = true;
        Run.Tap("Colider3");
        Assert.False(Named("Repair").GetComponent<Button>().interactable);
        Assert.Equal(0, StaticData.VillageBuildings["Dino"].Level);
    }

    [Fact]
    public void UpgradingRaisesTheLevelUpToThreeThenShowsTheTick()
    {
        // Attack starts at level 1 through its own PlayerPrefs key.
        Village(more: () => PlayerPrefs.SetInt("Attack", 1));
        // Below the player level that level 2 asks, the upgrade is locked.
        OpenBuilding(2);
        Assert.Equal("Locked", Named("UpgradeRow/UpgradeText").GetComponent<Text>().text);
        // Clicking the locked upgrade must leave the level unchanged.
        Run.Click("UpgradeBuilding");
        Assert.Equal(1, StaticData.VillageBuildings["Attack"].Level);
        Run.Click("BuildingsClose");
        // The level needed for Attack level 3 must also cover level 2, since both upgrades in the
        // loop have to pass.
        PlayerPrefs.SetInt("CurrentLevel", StaticData.LvlNeededToBuild(StaticData.BuildingId.Attack, 3));
        for (int level = 2; level <= 3; level++)
        {
            OpenBuilding(2);
            Run.Click("UpgradeBuilding");
            Assert.Equal(level, StaticData.VillageBuildings["Attack"].Level);
        }
        // Levels 2 and 3 cost 230 and 1320 rock, so 5000 leaves 3450.
        Assert.Equal(5000 - 230 - 1320, CurrencyManager.Resources.Rock);
        OpenBuilding(2);
        // At the top level the panel must open without any exception, with the upgrade button off
        // and the tar cost blank.
        Assert.Empty(Engine.Exceptions);
        Assert.False(Named("UpgradeBuilding").GetComponent<Button>().interactable);
        Assert.Equal("", Named("UpgradeRow/TarCost").GetComponent<Text>().text);
    }

    [Fact]
    public void WeaponsAreUnlockedUpgradedAndTheirSkillsLearned()
    {
        // Level 5 and Attack at level 1 let the first weapon be unlocked.
        Village(level: 5, more: () => PlayerPrefs.SetInt("Attack", 1));
        OpenBuilding(2);
        var club = StaticData.Weapons["Attack-Weapon-1"];
        Assert.True(Named("WeaponLock").activeSelf);
        Run.Click("UnlockWeapon");
        Assert.Equal(1, club.Level);
        Assert.False(Named("WeaponLock").activeSelf);
        Run.Click("UpgradeWeapon");
        Assert.Equal(2, club.Level);
        // The label reads level over the cap of 13.
        Assert.Equal("2/13", Named("WeaponCard/LevelText").GetComponent<Text>().text);
        Run.Click("LearnSkill1");
        Assert.True(club.Skills[0].IsLearned);
        // Rock paid is the unlock cost ResourceCost[0], the upgrade ResourceCost[1] and the first
        // skill's cost.
        Assert.Equal(5000 - club.ResourceCost[0].Rock - club.ResourceCost[1].Rock - club.Skills[0].Cost.Rock, CurrencyManager.Resources.Rock);

        // The third skill unlocks at level 10: its card says so, and it cannot be learned yet.
        Assert.Equal("Reach level 10 to unlock", Named("SkillCard3/LockPanel/UnlockAtLevelText").GetComponent<Text>().text);
        // Skill card 2 is open at weapon level 2, unlike card 3.
        Assert.False(Named("SkillCard2/LockPanel").activeSelf);
        Run.Click("LearnSkill3");
        Assert.False(club.Skills[2].IsLearned);
    }

    [Fact]
    public void WeaponsStopAtLevelThirteen()
    {
        // The first weapon's level is saved under the key Attack-Wood-Club, here at the cap of 13.
        Village(more: () => { PlayerPrefs.SetInt("Attack", 1); PlayerPrefs.SetInt("Attack-Wood-Club", 13); });
        OpenBuilding(2);
        Assert.False(Named("UpgradeWeapon").GetComponent<Button>().interactable);
        // Calling LevelUpWeapon directly at the cap must neither raise the level nor take rock.
        LevelsManager.LevelUpWeapon(StaticData.Weapons["Attack-Weapon-1"]);
        Assert.Equal(13, StaticData.Weapons["Attack-Weapon-1"].Level);
        Assert.Equal(5000, CurrencyManager.Resources.Rock);
    }

    [Fact]
    public void AShortfallIsPaidInAmberWhenThereIsEnough()
    {
        // Home costs 90 rock and 120 tar: 7 amber.
        Village(amber: 8, rock: 0);
        OpenBuilding(1);
        Run.Click("Repair");
        Assert.Equal(1, StaticData.VillageBuildings["Home"].Level);
        // 8 amber less 7 leaves 1, and tar stays at 5000, so the whole cost goes on amber, not
        // only the missing rock.
        Assert.Equal(1, CurrencyManager.PlayerAmber);
        Assert.Equal(5000, CurrencyManager.Resources.Tar);
        Assert.Contains("Open", Named("Home").GetComponent<Animator>().Triggers);
    }

    [Fact]
    public void WithoutAmberTheShopOffersItAndACancelChangesNothing()
    {
        // With 1 amber and no rock, unlocking the weapon falls short and opens the amber shop.
        Village(amber: 1, rock: 0, level: 5, more: () => PlayerPrefs.SetInt("Attack", 1));
        OpenBuilding(2);
        Run.Click("Tabs/Tab1/btn");
        Run.Click("UnlockWeapon");
        var shop = Named("AmberShop").GetComponent<Animator>();
        // The shop's animator must receive exactly one trigger, Open.
        Assert.Equal(new[] { "Open" }, shop.Triggers);
        Assert.True(VillageInterfaceManager.ThereIsActivePanel);
        // Packs that would not bring the amber needed (5) are not offered.
        Assert.True(Named("BuyAmber0").GetComponent<Button>().interactable);
        // Closing without buying must leave the weapon at level 0 and the amber at 1.
        Run.Click("AmberShopClose");
        Assert.Equal(0, StaticData.Weapons["Attack-Weapon-1"].Level);
        Assert.Equal(1, CurrencyManager.PlayerAmber);
        // The panel reopens on the tab it was on.
        Assert.True(VillageInterfaceManager.ThereIsActivePanel);
        Assert.Equal("Attack", VillageInterfaceManager.SelectedBuilding);
        Assert.True(Named("WeaponLock").activeSelf);
    }

    [Fact]
    public void APopupsAnswerRunsOnceAndTheCloseButtonClosesTheShopEitherWay()
    {
        Village(amber: 1, rock: 0, level: 5, more: () => PlayerPrefs.SetInt("Attack", 1));
        // Opened from the bar and closed, the shop leaves no panel active.
        Run.Click("OpenAmberShop");
        Run.Click("AmberShopClose");
        Assert.False(VillageInterfaceManager.ThereIsActivePanel);

        // A popup's pack, unpaid: the building's panel comes back.
        OpenBuilding(2);
        Run.Click("Tabs/Tab1/btn");
        Run.Click("UnlockWeapon");
        // No purchase is approved here, so the pack goes unpaid.
        Run.Click("BuyAmber0");
        Assert.Equal("Attack", VillageInterfaceManager.SelectedBuilding);
        Assert.True(VillageInterfaceManager.ThereIsActivePanel);
        Run.Click("BuildingsClose");

        // A later purchase from the bar, paid, runs no old popup's answer.
        Run.Click("OpenAmberShop");
        // Approves only the next purchase, which brings 60 amber: 1 + 60 = 61 after the wait.
        GoogleIAB.ApproveNextPurchase();
        Run.Click("BuyAmber1");
        Run.Wait(2.5f);
        Assert.Equal(61, CurrencyManager.PlayerAmber);
        // The weapon stays locked and the panel stays closed, so the earlier popup's answer did
        // not run.
        Assert.Equal(0, StaticData.Weapons["Attack-Weapon-1"].Level);
        Assert.False(VillageInterfaceManager.ThereIsActivePanel);
    }

    [Fact]
    public void TheHomeTentShowsLevelZoneAndProgress()
    {
        Village(level: 50, more: () => PlayerPrefs.SetInt("Home", 1));
        // Set before opening so the texts below compare against English strings.
        StaticData.ActiveLanguage = LanguageType.English;
        OpenBuilding(1);
        // Level 50 reads as Waterfalls at 50%, and ZoneBubbles2 receives Active.
        Assert.Equal("Level 50", Named("Home/LevelText").GetComponent<Text>().text);
        Assert.Equal("Waterfalls", Named("Home/ZoneText").GetComponent<Text>().text);
        Assert.Equal("50%", Named("Home/PercentageText").GetComponent<Text>().text);
        Assert.Contains("Active", Named("ZoneBubbles2").GetComponent<Animator>().Triggers);
    }

    [Fact]
    public void BoostersAreBoughtForTheNextRunAndReturned()
    {
        // The Booster building is saved at level 1.
        Village(more: () => PlayerPrefs.SetInt("Booster", 1));
        OpenBuilding(6);
        // The first click buys the health booster for 130 rock; a second click refunds it.
        Run.Click("BuyHealth");
        Assert.True(BoosterManager.BoosterIsActive(BoosterType.Health));
        Assert.Equal(5000 - 130, CurrencyManager.Resources.Rock);
        Run.Click("BuyHealth");
        Assert.False(BoosterManager.BoosterIsActive(BoosterType.Health));
        Assert.Equal(5000, CurrencyManager.Resources.Rock);

        // The dino booster needs the dino.
        Run.Click("BuyDino");
        Assert.False(BoosterManager.BoosterIsActive(BoosterType.Dino));
    }

    [Fact]
    public void TheAmberShopShowsPricesAndTakesNoPaymentWithoutTheStore()
    {
        Village();
        Run.Click("OpenAmberShop");
        // The first pack's price label reads $0.99.
        Assert.Equal("$0.99", Named("AmberPack0/Cost").GetComponent<Text>().text);
        // With no approved purchase the attempt is recorded by product id, and no amber arrives.
        Run.Click("BuyAmber0");
        Assert.Equal(0, CurrencyManager.PlayerAmber);
        Assert.Contains("com.funifygames.dinojack.amber1", GoogleIAB.Attempts);

        Run.Click("OpenAmberShop");
        // The approved second pack brings 60 amber.
        GoogleIAB.ApproveNextPurchase();
        Run.Click("BuyAmber1");
        Run.Wait(2.5f);
        Assert.Equal(60, CurrencyManager.PlayerAmber);
    }

    [Fact]
    public void AnAmberPopupReportsFalseWhenClosed()
    {
        Village();
        var shop = Named("AmberShop").GetComponent<AmberBuyController>();
        bool? answer = null;
        // The request takes a cost and a callback for the outcome; closing must report false.
        shop.InititalizeAmberPurchase(new GameResources { Rock = 300 }, ok => answer = ok);
        shop.Close();
        Assert.False(answer);

        answer = null;
        GoogleIAB.ApproveNextPurchase();
        // With a purchase approved, pressing pack 0 must report true.
        shop.InititalizeAmberPurchase(new GameResources { Rock = 300 }, ok => answer = ok);
        shop.PanelPressed(0);
        Assert.True(answer);
        answer = null;
        // A new request after a success still reports false on close, so each request gets its own
        // answer.
        shop.InititalizeAmberPurchase(new GameResources { Rock = 300 }, ok => answer = ok);
        shop.Close();
        Assert.False(answer);
    }
}
