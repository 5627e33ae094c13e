// The host's frame loop and scripted input: loads a scene, steps frames, and prints what the scene does
// (animator triggers, objects shown and hidden, scaling, scene requests) with the time it happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Runner
{
    public const float FrameTime = 1f / 60f;
    public bool Stopped { get; private set; }
    public string MissingScene { get; private set; }
    public bool Watch { get; set; } = true;
    private readonly Dictionary<Animator, int> triggersSeen = new Dictionary<Animator, int>();
    private readonly Dictionary<GameObject, bool> activeSeen = new Dictionary<GameObject, bool>();
    private readonly Dictionary<Transform, (Vector3 scale, float changed, bool moving)> scaleSeen = new Dictionary<Transform, (Vector3, float, bool)>();
    private int loadsSeen;
    private readonly HashSet<GameObject> sceneObjects = new HashSet<GameObject>();
    private int scenesBuilt, watchedBuilds = -1;

    /// <summary>Clears the engine, points the save at dataPath and registers the scene table.</summary>
    public Runner(string dataPath, bool fresh)
    {
        Engine.Reset();
        Application.persistentDataPath = dataPath;
        if (fresh && Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
        Directory.CreateDirectory(dataPath);
        if (fresh)
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
        SceneTable.Register();
        // Each scene built, a reload of the same one too, gives the watch list anew.
        foreach (var name in Engine.Scenes.Keys.ToList())
        {
            var build = Engine.Scenes[name];
            Engine.Scenes[name] = () => { build(); scenesBuilt++; };
        }
        // The store's catalogue, as the billing service would answer it: the packs at their list prices.
        GoogleIAB.Prices.Clear();
        foreach (var product in StaticData.AppStoreProducts)
            GoogleIAB.Prices[product.googleStoreId] = ("$" + product.PriceAmount.ToString("0.00", CultureInfo.InvariantCulture), "USD");
        Engine.OnMissingScene = name => MissingScene = name;
    }

    public static string Stamp => "[" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s] ";
    public void Print(string s) => Console.WriteLine(Stamp + s);

    public void Load(string scene)
    {
        Print("loading \"" + scene + "\"");
        Engine.LoadNow(scene);
        // The village's first entry sets the language and starts analytics and billing; a run that
        // starts in the battle does it here.
        if (scene == "Game")
        {
            LanguageManager.ChangeLanguage(StaticData.ActiveLanguage);
            StaticMethods.InitAnalytics();
            PaymentsManager.Init();
        }
        loadsSeen = Engine.LoadRequests.Count;
        Observe(initial: true);
    }

    public void Frame()
    {
        Engine.Frame(FrameTime);
        Observe(initial: false);
    }

    /// <summary>Runs frames for the given game seconds of real time (or until the run stops).</summary>
    public void Wait(float seconds)
    {
        int frames = Mathf.CeilToInt(seconds / FrameTime - 0.001f);
        for (int i = 0; i < frames && !Stopped; i++) Frame();
    }

    private void Observe(bool initial)
    {
        for (; loadsSeen < Engine.LoadRequests.Count; loadsSeen++)
            Print("scene \"" + Engine.LoadRequests[loadsSeen] + "\" requested");
        // What a scene's first frames set up is not news.
        if (Watch) WatchObjects(initial || Time.timeSinceLevelLoad < 0.05f);
        if (MissingScene != null && !Stopped)
        {
            Print("\"" + MissingScene + "\" is not built yet; the example stops here.");
            Stopped = true;
        }
    }

    private void WatchObjects(bool initial)
    {
        // Objects the scene starts with are watched; the many made while it plays are not.
        if (watchedBuilds != scenesBuilt)
        {
            watchedBuilds = scenesBuilt;
            sceneObjects.Clear();
            sceneObjects.UnionWith(AllObjects());
        }
        foreach (var anim in UnityEngine.Object.FindObjectsOfType<Animator>())
        {
            triggersSeen.TryGetValue(anim, out int seen);
            for (int i = seen; i < anim.Triggers.Count; i++) Print("'" + anim.name + "' animator trigger \"" + anim.Triggers[i] + "\"");
            triggersSeen[anim] = anim.Triggers.Count;
        }
        foreach (var go in AllObjects().Where(sceneObjects.Contains))
        {
            bool now = go.activeSelf;
            if (activeSeen.TryGetValue(go, out bool was) && was != now && !initial) Print("'" + go.name + "' " + (now ? "shown" : "hidden"));
            activeSeen[go] = now;
            var t = go.transform;
            // A scaling ends once the scale has held for two frames.
            if (scaleSeen.TryGetValue(t, out var s) && !initial)
            {
                if (s.scale != t.localScale)
                {
                    if (!s.moving) Print("'" + go.name + "' scaling from " + s.scale);
                    scaleSeen[t] = (t.localScale, Time.time, true);
                }
                else if (s.moving && Time.time - s.changed >= 0.03f)
                {
                    Print("'" + go.name + "' scaled to " + t.localScale);
                    scaleSeen[t] = (t.localScale, s.changed, false);
                }
            }
            else scaleSeen[t] = (t.localScale, Time.time, false);
        }
    }

    /// <summary>Every object of the loaded scenes, active or not.</summary>
    public static IEnumerable<GameObject> AllObjects() =>
        UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Concat(Hidden()).Distinct().ToList();
    private static IEnumerable<GameObject> Hidden()
    {
        var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root).Distinct();
        foreach (var r in roots) foreach (var go in Descendants(r)) yield return go;
    }
    private static IEnumerable<GameObject> Descendants(Transform t)
    {
        yield return t.gameObject;
        foreach (Transform c in t) foreach (var go in Descendants(c)) yield return go;
    }

    /// <summary>Finds an object by name, active or not; "Parent/Child" names one under its parent.</summary>
    public static GameObject Named(string name)
    {
        var parts = name.Split('/');
        return AllObjects().Where(g => g.activeInHierarchy).Concat(AllObjects()).FirstOrDefault(g => Matches(g.transform, parts, parts.Length - 1))
            ?? throw new ArgumentException("no object named " + name);
    }
    private static bool Matches(Transform t, string[] parts, int i) =>
        t != null && t.name == parts[i] && (i == 0 || Matches(t.parent, parts, i - 1));

    /// <summary>A touch that begins and ends on the named object (its world position on screen).</summary>
    public void Tap(string name)
    {
        var cam = UnityEngine.Camera.main;
        var p = (Vector2)cam.WorldToScreenPoint(Named(name).transform.position);
        TapScreen(p);
    }
    public void TapScreen(Vector2 p)
    {
        Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began, tapCount = 1 });
        Input.SetMouse(p, true);
        Frame();
        Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended, tapCount = 1 });
        Input.SetMouse(p, false);
        Frame();
    }

    /// <summary>A touch that begins on board tile (x1, y1) and moves onto (x2, y2).</summary>
    public void Swap(int x1, int y1, int x2, int y2)
    {
        var board = UnityEngine.Object.FindObjectOfType<Bejewed>();
        var cam = UnityEngine.Camera.main;
        Vector2 from = cam.WorldToScreenPoint(board.Tiles[x1, y1].transform.position);
        Vector2 to = cam.WorldToScreenPoint(board.Tiles[x2, y2].transform.position);
        Print("swap (" + x1 + "," + y1 + ") with (" + x2 + "," + y2 + ")");
        Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        Frame();
        Input.SetTouches(new Touch { position = to, deltaPosition = to - from, phase = TouchPhase.Moved });
        Frame();
        Input.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
        Frame();
    }

    /// <summary>Clicks the UI button on the named object.</summary>
    public void Click(string name)
    {
        var button = Named(name).GetComponent<Button>() ?? throw new ArgumentException(name + " has no Button");
        Print("click '" + name + "'" + (button.Click() ? "" : " (ignored)"));
        Frame();
    }

    public void Key(KeyCode key)
    {
        Input.PressKey(key);
        Frame();
    }

    /// <summary>An animation event: the named object's scripts receive the message.</summary>
    public void Event(string name, string method)
    {
        Named(name).SendMessage(method, null, SendMessageOptions.DontRequireReceiver);
        Frame();
    }

    /// <summary>What a player sees of the game's state: the wallet, the village or the battle.</summary>
    public void PrintState()
    {
        var w = CurrencyManager.Resources;
        Print("state of \"" + Application.loadedLevelName + "\":");
        Console.WriteLine("  wallet: amber " + w.Amber + ", rock " + w.Rock + ", tar " + w.Tar + "; level " + StaticData.CurrentPlayerLevel);
        if (Application.loadedLevelName == "Main")
        {
            Console.WriteLine("  buildings: " + string.Join(", ", StaticData.VillageBuildings.Values.Select(b => b.Id + " " + b.Level)));
            Console.WriteLine("  weapons: " + string.Join(", ", StaticData.Weapons.Values.Where(x => x.Level > 0).Select(x => x.Id + " " + x.Level))
                + "; skills learned: " + string.Join(", ", StaticData.Skills.Values.Where(x => x.IsLearned).Select(x => x.Id)));
            Console.WriteLine("  equipped: " + string.Join(", ", new[] { TileType.Attack, TileType.Spell, TileType.Shield, TileType.Dino }.Select(t => StaticData.CurrentWeapon(t).Id)));
            Console.WriteLine("  boosters active: " + string.Join(", ", StaticData.Boosters.Keys.Where(BoosterManager.BoosterIsActive)));
            Console.WriteLine("  volumes: music " + PlayerPrefs.GetFloat("VOLUME_MUSIC", 100) + ", sound " + PlayerPrefs.GetFloat("VOLUME_SOUND", 100)
                + "; language " + StaticData.ActiveLanguage + "; quests " + string.Join(", ", StaticData.ActiveQuests.Select((q, i) => q.Type + " " + q.Value() + "/" + q.Threshold + (StaticData.IsQuestFinished(i + 1) ? " claimed" : ""))));
            Console.WriteLine("  village tutorial: " + (StaticData.VillageTutorialEnabled ? "on, " + Enumerable.Range(0, 20).Count(i => PlayerPrefs.GetInt("village-tutorial-step-" + i + "-started") > 0) + " steps started, pointer " + (AllObjects().FirstOrDefault(g => g.name == "Pointer")?.activeSelf == true ? "shown" : "hidden") : "off")
                + "; match tutorial: " + (StaticData.MatchTutorialEnabled ? "on" : "off"));
            Console.WriteLine("  started: " + StaticData.GameStarted + ", intro comic: " + StaticData.BeginningIntroEnabled
                + ", panel open: " + VillageInterfaceManager.ThereIsActivePanel + " (" + VillageInterfaceManager.SelectedBuilding + ")");
            var hero = new[] { "Hero_Idle", "Hero_Forward", "Hero_Backward", "Hero_Left", "Hero_Right" }.Select(n => AllObjects().FirstOrDefault(g => g.name == n)).FirstOrDefault(g => g != null && g.activeSelf);
            if (hero != null) Console.WriteLine("  hero: " + hero.name + " at " + hero.transform.position);
        }
        var logic = UnityEngine.Object.FindObjectOfType<GameLogic>();
        if (logic != null)
        {
            var shield = typeof(GameLogic).GetField("SessionShield", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic);
            Console.WriteLine("  hero: " + (GameLogic.PlayerState)logic.currentState + ", health " + logic.SessionHP + "/" + logic.SessionMaxHP + ", shield " + shield
                + (logic.OnPause ? ", paused" : "") + (logic.HeroIsFlying ? ", flying" : ""));
            var enemy = logic.currentObstacle;
            if (enemy != null && enemy.theMonster != null)
                Console.WriteLine("  enemy: " + enemy.theMonster.Name + " (monster " + enemy.MonsterId + "), health " + enemy.HP + "/" + enemy.InitialHP + " at x " + enemy.theObstacle.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture));
            Console.WriteLine("  run: tar " + logic.SessionTar + ", rock " + logic.SessionRock + ", amber " + logic.SessionAmber
                + "; charges " + string.Join(", ", ChargeManager.ChargesByType.Where(c => c.Value > 0).Select(c => (TileType)c.Key + " " + c.Value)));
            var board = logic.GetComponent<Bejewed>();
            if (board != null && board.Tiles[0, 0] != null)
            {
                Console.WriteLine("  board (x across, y down; " + string.Join(" ", Enumerable.Range(0, 8).Select(t => t + "=" + (TileType)t)) + "):");
                for (int y = 0; y < Bejewed.boardHeight; y++)
                    Console.WriteLine("    " + string.Join(" ", Enumerable.Range(0, Bejewed.boardWidth).Select(x => board.Tiles[x, y] == null ? "." : board.Tiles[x, y].type.ToString())));
            }
        }
    }

    /// <summary>The texts shown under the named object.</summary>
    public void PrintTexts(string name)
    {
        Print("texts of '" + name + "':");
        foreach (var text in Named(name).GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
            Console.WriteLine("  " + text.name + ": " + text.text);
    }

    /// <summary>What a developer does in the editor: an object carrying DataExporeter put into the
    /// scene, whose Start writes the upgrade curve; prints where it went.</summary>
    public void Export()
    {
        Engine.AddScript<DataExporeter>(new GameObject("DataExporeter"));
        Frame();
        foreach (var file in Directory.GetFiles(Path.Combine(Application.persistentDataPath, "DJOutput")))
            Print("upgrade curve in " + file);
    }

    /// <summary>The active objects of the scene, as a tree, with their scripts.</summary>
    public void PrintScene()
    {
        Print("scene \"" + Application.loadedLevelName + "\":");
        foreach (var root in AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
            PrintTree(root.transform, 1);
    }
    private static void PrintTree(Transform t, int depth)
    {
        if (depth > 3 || !t.gameObject.activeSelf) return;
        var scripts = t.GetComponents<MonoBehaviour>().Select(m => m.GetType().Name).ToList();
        Console.WriteLine(new string(' ', depth * 2) + t.name + (scripts.Count > 0 ? " [" + string.Join(", ", scripts) + "]" : ""));
        foreach (Transform c in t) PrintTree(c, depth + 1);
    }
}
