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
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            if (collider > 0) go.AddComponent<BoxCollider2D>().size = new Vector2(collider, collider);
        });
    }

    /// <summary>A prefab of an animated character (an enemy, a dino).</summary>
    private static GameObject SkeletonPrefab(string name)
    {
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<SkeletonAnimation>();
        });
    }

    /// <summary>A trail prefab: its particles sit on its first child.</summary>
    private static GameObject TrailPrefab(string name)
    {
        return Engine.Prefab(name, go =>
        {
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<ParticleSystem>();
            var particles = new GameObject("Particles");
            particles.transform.SetParent(go.transform, false);
            particles.AddComponent<ParticleSystem>();
        });
    }

    private static void Battle()
    {
        // The loading screen and zoom the village kept alive come along; started here directly,
        // the battle makes its own.
        if (GameObject.Find("LoadingCanvas") == null)
            Child(Child(null, "LoadingCanvas"), "LoadingScreen");
        if (UnityEngine.Object.FindObjectOfType<StartZoomer>() == null)
            Script<StartZoomer>(Child(null, "ZoomCanvas"), "Zoomer");

        var cam = Camera();
        cam.AddComponent<WebCommunication>();
        cam.AddComponent<GoogleAnalyticsV3>();
        Script<GameSoundsManager>(null, "GameSounds");
        Script<BoardSoundsManager>(null, "BoardSounds");

        var game = Child(null, "TheGame");
        Child(game, "BejewedStartPosition", position: new Vector3(-3.6f, 0.9f));
        Child(null, "EffectObject");
        Child(game, "TheCave");
        foreach (var collector in new[] { "MatchTar", "MatchRock", "MatchSpell" })
            Child(game, collector).AddComponent<SpriteRenderer>();
        var hero = Child(game, "Hero", position: new Vector3(-1.5f, 4f));
        hero.AddComponent<SpriteRenderer>();
        hero.AddComponent<SkeletonAnimation>();
        hero.AddComponent<HeroAnimActions>();

        var canvas = Child(null, "Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<EventSystem>();
        Collider(canvas, "PauseBtn", new Vector3(3.2f, 6.2f), 0.6f);
        Collider(canvas, "BananaBomb", new Vector3(-3.2f, 6.2f), 0.6f);

        Engine.AddScript<Bejewed>(cam, b =>
        {
            b.AvailableTiles = Enumerable.Range(0, 8).Select(i => SpritePrefab("Tile" + (TileType)i, 1.2f)).ToArray();
            b.ActiveTile = SpritePrefab("ActiveTile");
            b.WildTile = SpritePrefab("WildTile", 1.2f);
            b.AmberSpirit = SpritePrefab("AmberSpirit", 1.2f);
            b.TarBomb = SpritePrefab("TarBomb");
            b.Blinker = SpritePrefab("Blinker");
            b.PtrAssist = Script<TouchAssistPointer>(game, "PtrAssist", configure: p =>
            {
                p.Pointer = Child(p.gameObject, "Pointer", active: false);
                p.Pointer.AddComponent<SpriteRenderer>();
            });
        });
        Engine.AddScript<GameLogic>(cam, g =>
        {
            g.TheHero = hero;
            g.AvailableObstacles = StaticData.Monsters.Select(m => SkeletonPrefab("Enemy" + m.Id)).ToArray();
            g.DinoLevels = Enumerable.Range(0, 4).Select(i => SkeletonPrefab("Dino" + i)).ToArray();
            g.ChainLabel = Engine.Prefab("ChainLabel", l => l.AddComponent<Text>());
        });
        Engine.AddScript<TrailController>(cam, t =>
        {
            t.Renderer = TrailPrefab("Trail");
            t.SpellRenderer = TrailPrefab("SpellTrail");
            t.Orbs = new[] { TileType.Attack, TileType.Spell, TileType.Dino, TileType.Shield, TileType.Mushroom }.Select((type, i) =>
            {
                var orb = Collider(canvas, type + "Orb", new Vector3(-2.4f + 1.2f * i, 1.6f), 1f);
                orb.AddComponent<SpriteRenderer>();
                orb.AddComponent<Animator>();
                Engine.AddScript<ChargeOrb>(orb, o => o.Type = type);
                return orb;
            }).ToArray();
        });
        Engine.AddScript<ParticlesRepository>(cam);
    }
}
