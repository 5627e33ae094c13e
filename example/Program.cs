// Stands in for the Unity player: loads "Intro" (or the scene named first), runs frames and follows
// the scripted input given as arguments:
//   wait S | tap OBJECT | swap X1 Y1 X2 Y2 | click BUTTON | key KEYCODE | event OBJECT METHOD | print | tree | texts OBJECT | fresh
//   export (the upgrade-curve export, as a developer starts it in the editor)
//   seed N (repeatable random draws)
//   pref KEY VALUE (an int or a text in the save, as a save editor would set it; before the first other
//   command, it is set before the scene loads)
// With no script it runs ten seconds of play. The save lives in GAME_DATA (default: a temp folder).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var list = args.ToList();
        bool fresh = list.Remove("fresh");
        string scene = list.FirstOrDefault(SceneTable.Order.Contains) ?? "Intro";
        list.Remove(scene);
        // The game's time server is not here: its stand-in answers on this machine.
        using var clock = new TimeServer();
        if (Environment.GetEnvironmentVariable("TIME_SERVER_API") == null)
            Environment.SetEnvironmentVariable("TIME_SERVER_API", clock.Url);
        var data = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Path.GetTempPath(), "game-example");
        var runner = new Runner(data, fresh);
        if (list.Count == 0) list.AddRange(new[] { "wait", "10" });
        bool loaded = false;
        for (int i = 0; i < list.Count && !runner.Stopped; i++)
        {
            if (list[i] == "seed")
            {
                UnityEngine.Random.InitState(int.Parse(list[++i]));
                continue;
            }
            if (list[i] == "pref")
            {
                if (int.TryParse(list[i + 2], out int number)) PlayerPrefs.SetInt(list[i + 1], number);
                else PlayerPrefs.SetString(list[i + 1], list[i + 2]);
                i += 2;
                continue;
            }
            if (!loaded) { runner.Load(scene); loaded = true; }
            switch (list[i])
            {
                case "wait": runner.Wait(float.Parse(list[++i], CultureInfo.InvariantCulture)); break;
                case "tap": runner.Tap(list[++i]); break;
                case "swap": runner.Swap(int.Parse(list[++i]), int.Parse(list[++i]), int.Parse(list[++i]), int.Parse(list[++i])); break;
                case "click": runner.Click(list[++i]); break;
                case "key": runner.Key((KeyCode)Enum.Parse(typeof(KeyCode), list[++i])); break;
                case "event": runner.Event(list[++i], list[++i]); break;
                case "print": runner.PrintState(); break;
                case "tree": runner.PrintScene(); break;
                case "texts": runner.PrintTexts(list[++i]); break;
                case "export": runner.Export(); break;
                default: Console.Error.WriteLine("unknown command: " + list[i]); return 2;
            }
        }
        Engine.Frame(0f);
        PlayerPrefs.Save();
        return 0;
    }
}
