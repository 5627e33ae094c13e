// The "Main" scene: the village. The camera carries the village's scripts; "GameObjects" holds the
// buildings' level objects, the tappable building colliders, the hero's five sprites and the walking
// paths; the canvas holds the title screen with the comic, the panels and the resource bar.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class SceneTable
{
    /// <summary>Where each building stands (Colider1 to Colider7: Home, Attack, Spell, Shield, Dino,
    /// Booster, the jungle).</summary>
    public static readonly Vector3[] BuildingPositions =
    {
        new Vector3(-2f, 2.5f), new Vector3(2f, 2.5f), new Vector3(-2f, -0.5f), new Vector3(2f, -0.5f),
        new Vector3(2f, -2.5f), new Vector3(-2f, -2.5f), new Vector3(0f, 4.5f)
    };

    /// <summary>
    /// Builds the village. The OptionsManager is made before Panels runs, because Panels looks it
    /// up with FindObjectOfType.
    /// </summary>
    private static void Village()
    {
        var cam = Camera();
        cam.AddComponent<WebCommunication>();
        cam.AddComponent<GoogleAnalyticsV3>();
        var world = Child(null, "GameObjects");
        // The ambient animators are created under this object.
        var ambient = Child(world, "Ambient");

        // Panels finds this instance at its "ResetProgress" and "Video" buttons. Without it,
        // manager would be null when those buttons are wired.
        Script<OptionsManager>(null, "OptionsManager");
        Script<VillageSoundManager>(null, "VillageSounds");
        Script<GameSoundsManager>(null, "GameSounds");

        // The collider names come from the array index plus one, Colider1 to Colider7, so adding a
        // position to BuildingPositions adds a collider.
        for (int i = 0; i < BuildingPositions.Length; i++)
            Collider(world, "Colider" + (i + 1), BuildingPositions[i]);
        // All five hero sprite objects are siblings under GameObjects, each carrying only a
        // SpriteRenderer.
        foreach (var hero in new[] { "Hero_Forward", "Hero_Backward", "Hero_Left", "Hero_Right", "Hero_Idle" })
            Child(world, hero).AddComponent<SpriteRenderer>();

        // Three animators, Ambient0 to Ambient2, are created under Ambient and handed over as one
        // array.
        Engine.AddScript<RandomAnimationManager>(cam, r =>
            r.Animations = Enumerable.Range(0, 3).Select(i => Child(ambient, "Ambient" + i).AddComponent<Animator>()).ToArray());
        Engine.AddScript<MenuLogic>(cam, m =>
        {
            var levels = Child(world, "BuildingLevels");
            // The level counts differ by building. Home gets five objects, Home-lv-0 to Home-lv-4,
            // while Booster gets only two.
            m.TrainerLevels = Levels(levels, "Home", 5);
            m.BlacksmithLevels = Levels(levels, "Attack", 4);
            m.StaffLevels = Levels(levels, "Spell", 4);
            m.ShieldLevels = Levels(levels, "Shield", 4);
            m.DinoLevels = Levels(levels, "Dino", 4);
            m.AlchemistLevels = Levels(levels, "Booster", 2);
            // Take(6) leaves out the seventh position, the jungle, so there are six smoke objects,
            // Smoke1 to Smoke6, one on each of the other buildings.
            m.SmokePositions = BuildingPositions.Take(6).Select((p, i) => Child(world, "Smoke" + (i + 1), position: p)).ToArray();
        });
        var paths = Child(world, "Paths");
        // The numbers read as x, y pairs. Most paths start at (0, -1.5), and each path that leaves
        // the base ends on a BuildingPositions entry: BaseToTrainer ends at (-2, 2.5), the first
        // one. Moving a building does not move its path.
        Engine.AddScript<HeroVilageMovement>(cam, h =>
        {
            h.BaseToTrainerGameObjects = Waypoints(paths, "BaseToTrainer", 0, -1.5f, 0, 0.5f, -1, 1.5f, -2, 2.5f);
            h.BaseToBlacksmithGameObjects = Waypoints(paths, "BaseToBlacksmith", 0, -1.5f, 0, 0.5f, 1, 1.5f, 2, 2.5f);
            // The three paths that do not start at the base link two buildings: here the path runs
            // from (2, 2.5) to (-2, 2.5).
            h.BlacksmithToTrainerGameObjects = Waypoints(paths, "BlacksmithToTrainer", 2, 2.5f, 0, 3f, -2, 2.5f);
            h.BaseToStaffGameObjects = Waypoints(paths, "BaseToStaff", 0, -1.5f, -1, -1f, -2, -0.5f);
            h.BaseToShieldGameObjects = Waypoints(paths, "BaseToShield", 0, -1.5f, 1, -1f, 2, -0.5f);
            h.BaseToArmorGameObjects = Waypoints(paths, "BaseToArmor", 0, -1.5f, 1, -2f, 2, -2.5f);
            h.ArmorToShieldGameObjects = Waypoints(paths, "ArmorToShield", 2, -2.5f, 2.5f, -1.5f, 2, -0.5f);
            h.BaseToJungleGameObjects = Waypoints(paths, "BaseToJungle", 0, -1.5f, 0, 2f, 0, 4.5f);
            h.BaseToAlchemistGameObjects = Waypoints(paths, "BaseToAlchemist", 0, -1.5f, -1, -2f, -2, -2.5f);
            h.StaffToAlchemistGameObjects = Waypoints(paths, "StaffToAlchemist", -2, -0.5f, -2.5f, -1.5f, -2, -2.5f);
        });

        var canvas = Child(null, "Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<EventSystem>();
        // The panels are built before the resource bar and title screen, so those are added to the
        // canvas after them.
        Panels(canvas);
        Script<ResourcePanel>(canvas, "ResourcePanel");
        // There are two comic pages, each with its own animator and two slides, named
        // ComicPage1Slide1 to ComicPage2Slide2. All of these objects are direct children of the
        // canvas, not of Comic.
        var comic = Script<ComicController>(canvas, "Comic", configure: c => c.Pages = Enumerable.Range(1, 2).Select(p => new ComicPage
        {
            Animator = Child(canvas, "ComicPage" + p).AddComponent<Animator>(),
            Slides = Enumerable.Range(1, 2).Select(i => Script<SlidePlayer>(canvas, "ComicPage" + p + "Slide" + i)).ToList()
        }).ToList());
        var title = Script<PlayScreenController>(canvas, "PlayScreen", configure: p =>
        {
            // This TitleZoomer is separate from the inactive Zoomer that Panels puts on ZoomCanvas
            // for the equipment screen.
            p.zoomer = Script<StartZoomer>(canvas, "TitleZoomer");
            p.EffectCamera = Child(canvas, "EffectCamera").AddComponent<Camera>();
        });
        var playButtons = Child(title.gameObject, "PlayButtons");
        playButtons.AddComponent<Animator>();
        // Both buttons pass the PlayButtons object itself to the title controller.
        Button(playButtons, "Play", () => title.PlayButtonPressed(playButtons));
        Button(playButtons, "Connect", () => title.ConnectButtonPressed(playButtons));
    }

    /// <summary>The village's panels, each with its buttons wired as the scene stores them.</summary>
    private static void Panels(GameObject canvas)
    {
        // Most close buttons below call this delegator's ClosePanel. The home tent is the
        // exception and uses its own OnCloseClick.
        var delegator = Script<InterfaceDelegator>(canvas, "Interface");
        var shop = AmberShop(canvas);
        Button(shop.gameObject, "AmberShopClose", delegator.ClosePanel);

        // The repair button is made inside the configure step, and the menu keeps it as
        // UnlockButton.
        var repairs = Panel<RepairBuildingMenu>(canvas, "Repairs", r => r.UnlockButton = Button(r.gameObject, "Repair", () => r.RepairBuilding()));
        Button(repairs.gameObject, "RepairsClose", delegator.ClosePanel);

        // There are nine items, one for each BoosterType from 0 to 8. Each Buy button's lambda
        // captures its own i, so "Buy" + type calls BoosterPressed with the matching index.
        var boosters = Panel<BoosterController>(canvas, "Boosters", b => b.Items = Enumerable.Range(0, 9).Select(i =>
        {
            var item = Script<BoosterItem>(b.gameObject, "Booster" + (BoosterType)i, configure: x => x.Type = (BoosterType)i);
            item.gameObject.AddComponent<Animator>();
            Button(item.gameObject, "Buy" + (BoosterType)i, () => b.BoosterPressed(i));
            return item;
        }).ToArray());
        Button(boosters.gameObject, "BoostersClose", delegator.ClosePanel);

        var home = Panel<HomeTentController>(canvas, "Home", h => h.Anim = h.GetComponent<Animator>());
        Button(home.gameObject, "HomeClose", home.OnCloseClick);

        var buildings = Panel<BuildingController>(canvas, "Buildings", b =>
        {
            var root = b.gameObject;
            // Each card has its button and its own lock panel.
            SkillController Card(GameObject parent, string name, string button) => WithAnimator(Script<SkillController>(parent, name, configure: w =>
            {
                w.Button = Button(w.gameObject, button, null);
                w.LockPanel = Script<SkillLockPanel>(w.gameObject, "LockPanel");
            }));
            b.Weapon = Card(root, "WeaponCard", "UpgradeWeapon");
            var cards = Child(root, "SkillCards");
            // The three skill cards go under SkillCards, with buttons LearnSkill1 to LearnSkill3.
            b.Skills = Enumerable.Range(1, 3).Select(i => Card(cards, "SkillCard" + i, "LearnSkill" + i)).ToArray();
            b.Upgrade = Script<UpgradePanelController>(root, "UpgradeRow", configure: u => u.UpgradeButton = Button(u.gameObject, "UpgradeBuilding", null));
            b.SkillsLockedParent = Script<LockPanelController>(root, "WeaponLock", configure: l => l.Button = Button(l.gameObject, "UnlockWeapon", null));
            b.BuildingTitle = Child(root, "BuildingTitle");
            b.BuildingTitle.AddComponent<Text>();
            b.TabsParent = Child(root, "Tabs");
            // Tab i runs ChangeTab(i) for i from 1 to 3, so the numbers are one-based. Each tab
            // has a Text child and a button named "btn".
            b.ChangeTabButtons = Enumerable.Range(1, 3).Select(i =>
            {
                var tab = Child(b.TabsParent, "Tab" + i);
                Child(tab, "Text").AddComponent<Text>();
                return Button(tab, "btn", () => b.ChangeTab(i));
            }).ToArray();
            b.CloseButton = Button(root, "BuildingsClose", delegator.ClosePanel);
            b.DinoPanel = Child(root, "DinoPanel");
            b.DinoModel = Child(b.DinoPanel, "DinoModel").AddComponent<Image>();
        });

        // The loading screen and the zoom that lead into the battle survive the scene change.
        var loading = Child(null, "LoadingCanvas");
        // These two objects are created here in Panels. Battle builds its own LoadingCanvas and
        // StartZoomer only when it finds none.
        var zoom = Child(null, "ZoomCanvas");
        var equipment = Panel<EquipmentMenuController>(canvas, "Equipment", e =>
        {
            var root = e.gameObject;
            // Each of the four slots gets four select buttons, indices 0 to 3, and each lambda
            // passes its own index.
            e.AttackButtons = Enumerable.Range(0, 4).Select(i => Button(root, "SelectWeapon" + i, () => e.SelectWeapon(i))).ToArray();
            e.SpellButtons = Enumerable.Range(0, 4).Select(i => Button(root, "SelectSpell" + i, () => e.SelectSpell(i))).ToArray();
            e.ShieldButtons = Enumerable.Range(0, 4).Select(i => Button(root, "SelectShield" + i, () => e.SelectShield(i))).ToArray();
            e.DinoButtons = Enumerable.Range(0, 4).Select(i => Button(root, "SelectDino" + i, () => e.SelectDino(i))).ToArray();
            e.DinoSkeletons = Enumerable.Range(0, 4).Select(i => Child(root, "Dino" + i)).ToArray();
            foreach (var dino in e.DinoSkeletons) dino.AddComponent<SkeletonAnimation>();
            // The four sign animators are in the order Health, Attack, Spell, Shield. The dino
            // sign is set separately below, and every sign gets a StatLabelPulse.
            e.SignAnimators = new[] { "HealthSign", "AttackSign", "SpellSign", "ShieldSign" }.Select(n => Child(root, n).AddComponent<Animator>()).ToArray();
            foreach (var sign in e.SignAnimators) sign.gameObject.AddComponent<StatLabelPulse>();
            e.DinoSign = Child(root, "DinoSign").AddComponent<Animator>();
            e.DinoSign.gameObject.AddComponent<StatLabelPulse>();
            e.DinoParent = Child(root, "DinoParent");
            e.DinoParent.AddComponent<Image>();
            // Selector makes a named child of the equipment panel that carries an Image.
            GameObject Selector(string name) { var go = Child(root, name); go.AddComponent<Image>(); return go; }
            e.SpellSelected = Selector("SpellSelected");
            e.AttackSelected = Selector("AttackSelected");
            e.ShieldSelected = Selector("ShieldSelected");
            e.DinoSelected = Selector("DinoSelected");
            // All three objects the equipment screen uses for leaving the village start inactive.
            e.Zoomer = Script<StartZoomer>(zoom, "Zoomer", active: false);
            e.LoadingScreen = Child(loading, "LoadingScreen", active: false);
            e.LoadingAnimation = Child(loading, "LoadingAnimation", active: false);
        });
        Button(equipment.gameObject, "Go", equipment.AllowSceneLoad);
        Button(equipment.gameObject, "EquipmentBack", equipment.ExitScreen);

        // The credits object is made on the canvas, not inside Options, and is stored on the
        // PanelToggle. The ShowCredits button switches to it through SwitchPanel.
        var options = Panel<PanelToggle>(canvas, "Options", o => o.Credits = Script<CreditsController>(canvas, "Credits", configure: c =>
        {
            // Names and Twitters both have four entries, one per index.
            c.Names = new System.Collections.Generic.List<string> { "Programming", "Art", "Design", "Music" };
            c.Twitters = new System.Collections.Generic.List<string> { "", "", "", "" };
            c.Template = Script<CreditsTemplate>(c.gameObject, "CreditsRow");
        }));
        var sound = Script<OptionsMenuController>(options.gameObject, "OptionsMenu");
        // This lookup needs the OptionsManager that Village creates before it calls Panels.
        var manager = UnityEngine.Object.FindObjectOfType<OptionsManager>();
        // The on and off buttons call the same two methods, passing true or false.
        Button(options.gameObject, "MusicOn", () => sound.ToggleMusic(true));
        Button(options.gameObject, "MusicOff", () => sound.ToggleMusic(false));
        Button(options.gameObject, "SoundOn", () => sound.ToggleSound(true));
        Button(options.gameObject, "SoundOff", () => sound.ToggleSound(false));
        Button(options.gameObject, "ShowCredits", options.SwitchPanel);
        Button(options.gameObject, "ResetProgress", manager.ResetProgress);
        Button(options.gameObject, "Video", manager.WatchVideo);
        Button(options.gameObject, "OptionsClose", delegator.ClosePanel);
        // The title gets the translation Id "options" and starts with the text "OPTIONS".
        var title = Script<Translator>(options.gameObject, "OptionsTitle", configure: t => { t.Id = "options"; t.Text = t.gameObject.AddComponent<Text>(); t.Text.text = "OPTIONS"; });
        var flags = Child(options.gameObject, "Flags");
        var content = Child(flags, "FlagContent");
        // Each LanguageType value gets one flag, named "Flag" plus the value, inside FlagContent.
        // That is the content the carousel scrolls.
        foreach (LanguageType language in Enum.GetValues(typeof(LanguageType)))
            Script<LanguageFlag>(content, "Flag" + language, configure: f => f.Type = language);
        // The carousel takes FlagContent as its content and a separate FlagTarget child of Flags
        // as its target.
        var carousel = Script<UnityEngine.UI.Extensions.HorizontalScrollSnap>(flags, "Carousel", configure: c =>
        {
            c.ContentHolder = content;
            c.Target = Child(flags, "FlagTarget");
            c.Spacing = 2f;
            c.AnimationTime = 0.3f;
            c.Firmness = 100f;
        });
        Button(flags, "NextFlag", carousel.GetToNextFlag);
        Button(flags, "PreviousFlag", carousel.GetToPreviousFlag);

        var quests = Script<QuestScreenController>(canvas, "Quests", configure: q =>
        {
            q.Types = (QuestType[])Enum.GetValues(typeof(QuestType));
            // Quest images are made by a Select over Types, so index i of QuestImages belongs to
            // Types[i].
            q.QuestImages = q.Types.Select(t => (Sprite)Resources.Placeholder(typeof(Sprite), "quest-" + t)).ToArray();
            // The button names are one-based but FinishQuest takes a zero-based index: ClaimQuest1
            // calls FinishQuest(0).
            q.Panels = Enumerable.Range(0, 3).Select(i => WithAnimator(Script<Assets.Scripts.Gui.GUIv2.QuestPanel>(q.gameObject, "Quest" + (i + 1),
                configure: p => p.SuccessButton = Button(p.gameObject, "ClaimQuest" + (i + 1), () => q.FinishQuest(i))))).ToArray();
            q.BigRewardButton = Button(q.gameObject, "BigReward", () => q.CollectBigReward());
            q.BigRewardButton.gameObject.AddComponent<Animator>();
        });

        // The invite or connect button is created with no action.
        var facebook = Panel<FacebookMenuController>(canvas, "Facebook", f => f.InviteFriendsOrConnectButton = Button(f.gameObject, "InviteOrConnect", null));
        Button(facebook.gameObject, "LikePage", facebook.LikeFacebookPage);
        Button(facebook.gameObject, "FacebookClose", delegator.ClosePanel);
        var leaderboard = Script<LeaderboardController>(facebook.gameObject, "Leaderboard", configure: l =>
        {
            // At these sizes the panel view is four rows tall, 400 / 100.
            l.PanelPrefab = Engine.Prefab("LeaderboardRow", row => Engine.AddScript<LeaderboardEntry>(row));
            ((RectTransform)l.PanelPrefab.transform).sizeDelta = new Vector2(500, 100);
            l.PanelView = Child(l.gameObject, "PanelView");
            ((RectTransform)l.PanelView.transform).sizeDelta = new Vector2(500, 400);
        });
        // The leaderboard is filled only when ShowLeaderboard is clicked.
        Button(leaderboard.gameObject, "ShowLeaderboard", leaderboard.Initialize);
        Button(leaderboard.gameObject, "LeaderboardConnect", leaderboard.FacebookConnectClicked);

        Script<VillageTutorialController>(canvas, "VillageTutorial", configure: t =>
        {
            // There are ten points, from (0, 0) to (450, 450), in steps of 50 on both axes.
            t.PositionPoints = Enumerable.Range(0, 10).Select(i => new Vector2(i * 50, i * 50)).ToList();
            t.Pointer = Child(t.gameObject, "Pointer").AddComponent<Animator>();
            // The BonkoCash animator starts on an inactive object.
            t.BonkoCashAnimator = Child(t.gameObject, "BonkoCash", active: false).AddComponent<Animator>();
        });

        var bottom = Child(canvas, "BottomPanel");
        // OpenPanel takes an int, so the VillagePanel value is cast.
        Button(bottom, "OpenAmberShop", () => delegator.OpenPanel((int)VillagePanel.AmberShop));
        // After the options panel opens, the options menu's UpdateStates runs, and it does so on
        // every opening.
        Button(bottom, "OpenOptions", () => { delegator.OpenPanel((int)VillagePanel.Options); sound.UpdateStates(); });
        // The quests button does not go through the delegator; it only calls UpdatePanels.
        Button(bottom, "OpenQuests", quests.UpdatePanels);
        Button(bottom, "OpenFacebook", () => delegator.OpenPanel((int)VillagePanel.Facebook));
        // MenuLogic.instance is read when the button is clicked, not when the scene is built.
        Button(bottom, "Achievements", () => MenuLogic.instance.ShowAchievements());
    }

    /// <summary>
    /// Returns the same script it was given, so it can wrap a Script call inside an expression, as
    /// Card and the quest panels do.
    /// </summary>
    private static T WithAnimator<T>(T script) where T : Component
    {
        script.gameObject.AddComponent<Animator>();
        return script;
    }

    /// <summary>
    /// Creates count children named building + "-lv-" + i, with i from 0 to count - 1. For example,
    /// ("Booster", 2) gives Booster-lv-0 and Booster-lv-1.
    /// </summary>
    private static GameObject[] Levels(GameObject parent, string building, int count) =>
        Enumerable.Range(0, count).Select(i => Child(parent, building + "-lv-" + i)).ToArray();
}
