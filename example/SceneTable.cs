// The host's scene table: for each scene name, its root objects, the scripts on them, the objects that
// scripts find by name, and what the scene gives by hand (lengths, prefabs, inactive objects). Unity's
// scene files are not here; this builds the same objects in their place.
using System;
using UnityEngine;

public static class SceneTable
{
    /// <summary>Scene names in build order.</summary>
    public static readonly string[] Order = { "Intro", "Main", "Game" };

    public static void Register()
    {
        Engine.SceneOrder.Clear();
        Engine.SceneOrder.AddRange(Order);
        Engine.Scenes["Intro"] = Intro;
    }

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
