// The "Game" scene: the battle. The camera carries the battle's scripts; "TheGame" holds the board,
// the hero, the enemies' layer and the match collectors; the canvas holds the resource bar, the health
// bars, the charge orbs, the end screens and the tutorial. Prefabs (tiles, enemies, dinos, trails) are
// kept out of the scene.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public static partial class SceneTable
{
    /// <summary>A prefab with a sprite and a box collider (a board tile, a pickup).</summary>
    private static GameObject SpritePrefab(string name, float collider = 0f)
    {
        // Each prefab gets a SpriteRenderer, and the collider argument is both a switch and a
        // size: with the default 0 no BoxCollider2D is added, and 1.2 gives a 1.2 by 1.2 box.
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            if (collider > 0) go.AddComponent<BoxCollider2D>().size = new Vector2(collider, collider);
        });
    }

    /// <summary>A prefab of an animated character (an enemy, a dino).</summary>
    private static GameObject SkeletonPrefab(string name)
    {
        // The SpriteRenderer and the SkeletonAnimation share one object; Battle builds one of
        // these for each entry of StaticData.Monsters and for each of the four dino levels.
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<SkeletonAnimation>();
        });
    }

    /// <summary>A trail prefab: its particles sit on its first child; only spell trails have a sprite.</summary>
    private static GameObject TrailPrefab(string name, bool sprite)
    {
        // The sprite flag changes only the SpriteRenderer, so each trail prefab has two
        // ParticleSystems whatever the flag: one on the root and one on its "Particles" child.
        return Engine.Prefab(name, go =>
        {
            if (sprite) go.AddComponent<SpriteRenderer>();
            go.AddComponent<ParticleSystem>();
            var particles = new GameObject("Particles");
            // Passing false keeps the child's local position, rotation and scale, so "Particles"
            // sits at the root's origin.
            particles.transform.SetParent(go.transform, false);
            particles.AddComponent<ParticleSystem>();
        });
    }

    /// <summary>The battle's canvas: resource bar and dove menu, amber shop, end screens, tutorial
    /// and dev menu, with their buttons.</summary>
    private static void HeadsUp(GameObject canvas, GameLogic logic)
    {
        // The shop is built first because the resource bar and the victory screen both keep a
        // reference to it.
        var shop = AmberShop(canvas);
        Button(shop.gameObject, "AmberShopClose", shop.Close);

        // The dove menu is built inside the configure step, so it hangs under the resource panel,
        // and its buy button calls this same panel's BuyDoveFlight.
        var bar = Script<ResourcePanel>(canvas, "ResourcePanel", configure: r =>
        {
            r.AmberBuyMenu = shop;
            r.DoveMenu = Child(r.gameObject, "DoveMenu");
            r.DoveMenu.AddComponent<Animator>();
            Button(r.DoveMenu, "BuyDoveFlight", r.BuyDoveFlight);
        });
        // The toggle button is kept in a variable because the tutorial below needs its object as
        // DovewingsButton.
        var dove = Button(bar.gameObject, "DoveFlight", bar.ToggleDoveFlight);

        var end = Panel<VictoryScreenController>(canvas, "VictoryScreen", v =>
        {
            v.AmberMenu = shop;
            v.RedDot = Engine.Prefab("RedDot", d => d.AddComponent<Image>());
            v.FriendPortraitPrefab = Engine.Prefab("FriendPortrait", f => Engine.AddScript<FriendPortraitController>(f));
        });
        Button(end.gameObject, "Continue", end.PayToContinue);
        Button(end.gameObject, "WatchAd", end.PlayAdvertisement);
        // GoHome runs two calls in a set order: the screen's own OnGoHomeClicked first, then
        // GameLogic.ReturnHome.
        Button(end.gameObject, "GoHome", () => { end.OnGoHomeClicked(); logic.ReturnHome(); });
        Button(end.gameObject, "ShareScore", end.ShareScoreToFacebook);
        // GameLogic receives the same controller twice, once as FinishScreen and once as
        // VictoryScreen.
        logic.FinishScreen = end;
        logic.VictoryScreen = end;
        // Hidden until GameLogic.Finish shows it.
        end.gameObject.SetActive(false);

        Panel<RewardsPanel>(canvas, "RewardsPanel", r =>
        {
            r.PanelAnimator = r.GetComponent<Animator>();
            // BuildingImages is made by a Select over this same BuildingIds array, so the two
            // arrays have the same length and index i of one belongs to index i of the other.
            r.BuildingIds = (StaticData.BuildingId[])Enum.GetValues(typeof(StaticData.BuildingId));
            r.BuildingImages = r.BuildingIds.Select(b => (Sprite)Resources.Placeholder(typeof(Sprite), "building-" + b)).ToArray();
        });

        Script<GameTutorialController>(canvas, "GameTutorial", configure: t =>
        {
            // The orbs are read from the TrailController on the GameLogic's object, which is the
            // camera, so Battle must add TrailController before it calls HeadsUp. Each orb carries
            // a ChargeOrb, which gives the tutorial five ChargeOrbs in the order Attack, Spell,
            // Dino, Shield, Mushroom.
            t.Orbs = logic.GetComponent<TrailController>().Orbs.Select(o => o.GetComponent<ChargeOrb>()).ToArray();
            t.DovewingsButton = dove.gameObject;
        });

        // The dev panel starts inactive; its toggle button sits on the DevMenu object itself, and
        // the other five buttons sit on the hidden panel.
        var dev = Script<DevMenu>(canvas, "DevMenu", configure: d => d.menu = Child(d.gameObject, "DevMenuPanel", active: false));
        Button(dev.gameObject, "ToggleDevMenu", dev.ToggleMenu);
        Button(dev.menu, "TurnDino", dev.TurnDino);
        Button(dev.menu, "ToggleMushroom", dev.ToggleMushroom);
        Button(dev.menu, "ToggleBot", dev.ToggleBot);
        Button(dev.menu, "SpeedUpBot", dev.SpeedUpBot);
        Button(dev.menu, "SpeedDownBot", dev.SpeedDownBot);
    }

    /// <summary>
    /// Builds the battle in an order the wiring depends on: the scene objects come first, then the
    /// camera scripts that refer to them, and the canvas heads-up display last.
    /// </summary>
    private static void Battle()
    {
        // The loading screen and zoom the village kept alive come along; started here directly,
        // the battle makes its own.
        if (GameObject.Find("LoadingCanvas") == null)
            Child(Child(null, "LoadingCanvas"), "LoadingScreen");
        // A StartZoomer is made only when none exists, so one brought in from the village is not
        // duplicated.
        if (UnityEngine.Object.FindObjectOfType<StartZoomer>() == null)
            Script<StartZoomer>(Child(null, "ZoomCanvas"), "Zoomer");

        // Every battle script (Bejewed, GameLogic, TrailController, ParticlesRepository,
        // AutoMatcher) sits on this camera, so they can find each other with GetComponent.
        var cam = Camera();
        cam.AddComponent<WebCommunication>();
        cam.AddComponent<GoogleAnalyticsV3>();
        Script<GameSoundsManager>(null, "GameSounds");
        Script<BoardSoundsManager>(null, "BoardSounds");

        var game = Child(null, "TheGame");
        Child(game, "BejewedStartPosition", position: new Vector3(-3.6f, 0.9f));
        Child(null, "EffectObject");
        Child(game, "TheCave");
        // Each of the three collectors is a child of TheGame that carries only a SpriteRenderer.
        foreach (var collector in new[] { "MatchTar", "MatchRock", "MatchSpell" })
            Child(game, collector).AddComponent<SpriteRenderer>();
        // This same object is passed to GameLogic as TheHero.
        var hero = Child(game, "Hero", position: new Vector3(-1.5f, 4f));
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<SkeletonAnimation>();
        hero.AddComponent<HeroAnimActions>();

        var canvas = Child(null, "Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<EventSystem>();
        // The pause and banana-bomb colliders mirror each other across x = 0 at the same height.
        Collider(canvas, "PauseBtn", new Vector3(3.2f, 6.2f), 0.6f);
        Collider(canvas, "BananaBomb", new Vector3(-3.2f, 6.2f), 0.6f);

        Engine.AddScript<Bejewed>(cam, b =>
        {
            // Index i of AvailableTiles holds the prefab for (TileType)i, named after the enum
            // value, for the eight values 0 to 7; each has a 1.2 collider.
            b.AvailableTiles = Enumerable.Range(0, 8).Select(i => SpritePrefab("Tile" + (TileType)i, 1.2f)).ToArray();
            // ActiveTile, TarBomb and Blinker keep the default 0 and get no collider, while
            // WildTile and AmberSpirit get the same 1.2 box as the tiles.
            b.ActiveTile = SpritePrefab("ActiveTile");
            b.WildTile = SpritePrefab("WildTile", 1.2f);
            b.AmberSpirit = SpritePrefab("AmberSpirit", 1.2f);
            b.TarBomb = SpritePrefab("TarBomb");
            b.Blinker = SpritePrefab("Blinker");
            // The assist pointer sits under TheGame, and its "Pointer" child starts hidden.
            b.PtrAssist = Script<TouchAssistPointer>(game, "PtrAssist", configure: p =>
            {
                p.Pointer = Child(p.gameObject, "Pointer", active: false);
                p.Pointer.AddComponent<SpriteRenderer>();
            });
        });
        Engine.AddScript<GameLogic>(cam, g =>
        {
            g.TheHero = hero;
            // Enemy prefabs follow the order of StaticData.Monsters and are named by each
            // monster's Id.
            g.AvailableObstacles = StaticData.Monsters.Select(m => SkeletonPrefab("Enemy" + m.Id)).ToArray();
            g.DinoLevels = Enumerable.Range(0, 4).Select(i => SkeletonPrefab("Dino" + i)).ToArray();
            g.ChainLabel = Engine.Prefab("ChainLabel", l => l.AddComponent<Text>());
            // Both blur overlays sit on the canvas and start inactive; the first carries an Image
            // and the second a RawImage.
            g.BlurTexture = Child(canvas, "BlurTexture", active: false);
            g.BlurTexture.AddComponent<Image>();
            g.PermanentBlurTexture = Child(canvas, "PermanentBlurTexture", active: false);
            g.PermanentBlurTexture.AddComponent<RawImage>();
            g.LvlGen = Script<LevelGenerator>(game, "LevelGenerator", configure: l =>
            {
                // The notification is put on the canvas even though its LevelGenerator lives under
                // TheGame.
                l.LevelUpNotification = Child(canvas, "LevelUpNotification").AddComponent<Animator>();
                Child(l.LevelUpNotification.gameObject, "Text").AddComponent<Text>();
            });
        });
        Engine.AddScript<TrailController>(cam, t =>
        {
            t.Renderer = TrailPrefab("Trail", false);
            t.SpellRenderer = TrailPrefab("SpellTrail", true);
            // The index sets each orb's x to -2.4 + 1.2 * i: from -2.4 for Attack to 2.4 for
            // Mushroom, in steps of 1.2, all at y 1.6.
            t.Orbs = new[] { TileType.Attack, TileType.Spell, TileType.Dino, TileType.Shield, TileType.Mushroom }.Select((type, i) =>
            {
                var orb = Collider(canvas, type + "Orb", new Vector3(-2.4f + 1.2f * i, 1.6f), 1f);
                orb.AddComponent<SpriteRenderer>();
                orb.AddComponent<Animator>();
                // Each orb's ChargeOrb gets the tile type the orb was made for.
                Engine.AddScript<ChargeOrb>(orb, o => o.Type = type);
                return orb;
            }).ToArray();
        });
        // The skills' effects, nine an element (tiers 1 to 3, skills 1 to 3 in each), as blank art.
        Engine.AddScript<ParticlesRepository>(cam, p =>
        {
            // Within each list, i / 3 + 1 is the tier and i % 3 + 1 the skill: i = 0 gives
            // "Attack-1-Skill-1", i = 4 gives "Attack-2-Skill-2" and i = 8 gives
            // "Attack-3-Skill-3". AddRange appends these to whatever each list already holds.
            foreach (var (element, list) in new[] { ("Attack", p.AttackSkills), ("Spell", p.SpellSkills), ("Shield", p.ShieldSkills), ("Dino", p.DinoSkills) })
                list.AddRange(Enumerable.Range(0, 9).Select(i => Engine.Prefab(element + "-" + (i / 3 + 1) + "-Skill-" + (i % 3 + 1))));
        });
        cam.AddComponent<AutoMatcher>();
        // HeadsUp comes last because it reads the GameLogic and the TrailController orbs that are
        // set up above.
        HeadsUp(canvas, cam.GetComponent<GameLogic>());
    }
}
