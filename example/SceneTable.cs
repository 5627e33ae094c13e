// The host's scene table: for each scene name, its root objects, the scripts on them, the objects that
// scripts find by name, and what the scene gives by hand (lengths, prefabs, inactive objects). Unity's
// scene files are not here; this builds the same objects in their place.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>Scene names in build order.</summary>
    public static readonly string[] Order = { "Intro", "Main", "Game" };

    public static void Register()
    {
        Engine.SceneOrder.Clear();
        Engine.SceneOrder.AddRange(Order);
        Engine.Scenes["Intro"] = Intro;
        Engine.Scenes["Main"] = Village;
        Engine.Scenes["Game"] = Battle;
        SceneReferences.Lengths.Clear();
        foreach (var length in Lengths) SceneReferences.Lengths[length.Key] = length.Value;
    }

    /// <summary>Lengths of the arrays and lists that the scenes give and the code indexes.</summary>
    private static readonly (string field, int length)[] LengthList =
    {
        ("MenuLogic.SmokePositions", 6),
        ("RandomAnimationManager.Animations", 3),
        ("BuildingController.Skills", 3), ("BuildingController.ChangeTabButtons", 3), ("BuildingController.BuildingLockedTexts", 3),
        ("BuildingController.AttackSprites", 4), ("BuildingController.SpellSprites", 4), ("BuildingController.DinoSprites", 4),
        ("BuildingController.ShieldSprites", 4), ("BuildingController.BoosterSprites", 4), ("BuildingController.HomeSprites", 4),
        ("BuildingController.DinoLevels", 4), ("UpgradeLocksController.Levels", 3),
        ("BoosterController.Items", 9), ("BoosterController.Icons", 9),
        ("HomeTentController.ZoneBubbles", 7),
        ("VillageTutorialController.Masks", 3),
        ("EquipmentMenuController.SignAnimators", 4), ("EquipmentMenuController.SpellButtons", 4), ("EquipmentMenuController.AttackButtons", 4),
        ("EquipmentMenuController.ShieldButtons", 4), ("EquipmentMenuController.DinoButtons", 4), ("EquipmentMenuController.LittleWeapons", 4),
        ("EquipmentMenuController.LittleShields", 4), ("EquipmentMenuController.LittleDinos", 4), ("EquipmentMenuController.LittleSpells", 4),
        ("EquipmentMenuController.ShieldLevels", 4), ("EquipmentMenuController.WeaponLevels", 4), ("EquipmentMenuController.SpellColors", 4),
        ("EquipmentMenuController.DinoSkeletons", 4), ("EquipmentMenuController.WeaponDisplacementX", 4),
        ("FacebookMenuController.InvitedFriendIcons", 7), ("FacebookMenuController.UnjoinedRedundantObjects", 2),
        ("QuestScreenController.Panels", 3), ("QuestScreenController.Icons", 3),
        ("BottomPanelController.BottomPanelIcons", 4),
        ("LevelGenerator.BackgroundMountains", 3), ("LevelGenerator.FarMountains", 3), ("LevelGenerator.NearMountains", 3),
        ("LevelGenerator.BackgroundTree", 3), ("LevelGenerator.NearTree", 3), ("LevelGenerator.FocusObjects", 3),
        ("LevelGenerator.ForegroundObjects", 3), ("LevelGenerator.SkyObjects", 3), ("LevelGenerator.Bonuses", 3),
        ("LevelGenerator.Terrain", 1),
        ("RewardsPanel.ZoneImages", 7), ("RewardsPanel.QuestImages", 3),
    };
    private static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, int>> Lengths =>
        System.Linq.Enumerable.Select(LengthList, l => new System.Collections.Generic.KeyValuePair<string, int>(l.field, l.length));

    /// <summary>A new object under parent (or at the root), active unless told otherwise.</summary>
    public static GameObject Child(GameObject parent, string name, bool active = true, Vector3? position = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        if (position != null) go.transform.position = position.Value;
        go.SetActive(active);
        return go;
    }

    /// <summary>A new object under parent carrying script T, its references filled as a scene would.</summary>
    public static T Script<T>(GameObject parent, string name, bool active = true, Action<T> configure = null) where T : Component
    {
        var go = Child(parent, name, active);
        return Engine.AddScript(go, configure);
    }

    public static GameObject Camera()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioListener>();
        return cam;
    }

    /// <summary>A scene panel: script T on an object with the Animator its transitions use.</summary>
    public static T Panel<T>(GameObject parent, string name, Action<T> configure = null) where T : Component
    {
        var go = Child(parent, name);
        go.AddComponent<Animator>();
        return Engine.AddScript(go, configure);
    }

    /// <summary>A UI button under parent whose click runs onClick (the listener a scene stores; none
    /// where the code adds its own).</summary>
    public static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var go = Child(parent, name);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>The amber shop: its five packs, each with its buy button.</summary>
    public static AmberBuyController AmberShop(GameObject canvas) =>
        Panel<AmberBuyController>(canvas, "AmberShop", a => a.Panels = Enumerable.Range(0, 5).Select(i =>
        {
            var pack = Script<AmberBuyPanel>(a.gameObject, "AmberPack" + i);
            pack.BuyButton = Button(pack.gameObject, "BuyAmber" + i, () => a.PanelPressed(i));
            return pack;
        }).ToArray());

    /// <summary>A tappable object with a box collider at a world position.</summary>
    public static GameObject Collider(GameObject parent, string name, Vector3 position, float size = 1.2f)
    {
        var go = Child(parent, name);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }

    private static GameObject[] Waypoints(GameObject parent, string path, params float[] xy)
    {
        var points = new GameObject[xy.Length / 2];
        for (int i = 0; i < points.Length; i++)
            points[i] = Child(parent, path + i, position: new Vector3(xy[2 * i], xy[2 * i + 1], 0));
        return points;
    }

    private static void Intro()
    {
        Camera();
        var intro = new GameObject("Intro");
        Engine.AddScript<IntroLogic>(intro, l =>
        {
            l.Zoomer = Script<StartZoomer>(intro, "Zoomer", active: false);
            l.LoadingAnimator = Child(intro, "LoadingAnimator", active: false);
        });
    }
}
