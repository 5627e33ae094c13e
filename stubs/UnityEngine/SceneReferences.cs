// Stand-in for what a Unity scene stores: the objects that scripts' inspector fields point at. When the
// host adds a script to a scene object, every inspector reference still empty is filled here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class SceneReferences
    {
        /// <summary>Lengths the host gives for arrays and lists the code indexes: "Type.field" to a length.</summary>
        public static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>();

        public static IEnumerable<FieldInfo> InspectorFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(HideInInspector)) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
                }
        }

        private static bool IsReference(Type t) => typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t) || IsArt(t);
        private static bool IsArt(Type t) => typeof(Sprite) == t || typeof(Texture).IsAssignableFrom(t) || typeof(AudioClip) == t || typeof(Material) == t;

        /// <summary>Fills c's empty references: a game script already in the scene is used; else
        /// a new child object named after the field carries the component (and is filled in turn).</summary>
        public static void Fill(Component c, int depth)
        {
            if (depth > 6) return;
            foreach (var f in InspectorFields(c.GetType()))
            {
                var ft = f.FieldType;
                if (IsReference(ft))
                {
                    if (!(f.GetValue(c) is Object o) || !o) f.SetValue(c, Make(c, ft, f.Name, depth, true));
                }
                else if (ft.IsArray && IsReference(ft.GetElementType()))
                {
                    var arr = (Array)f.GetValue(c);
                    if (arr == null) { arr = Array.CreateInstance(ft.GetElementType(), LengthOf(c, f)); f.SetValue(c, arr); }
                    for (int i = 0; i < arr.Length; i++)
                        if (!(arr.GetValue(i) is Object o) || !o) arr.SetValue(Make(c, ft.GetElementType(), f.Name + i, depth, false), i);
                }
                else if (f.GetValue(c) != null) continue;
                // Like Unity's serializer: no serialized string, array, list or plain class is null.
                else if (ft == typeof(string)) f.SetValue(c, "");
                // The scenes' animation curves rise from 0 to 1 over their time.
                else if (ft == typeof(AnimationCurve)) f.SetValue(c, AnimationCurve.Linear(0, 0, 1, 1));
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), LengthOf(c, f)));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft.IsClass && ft.IsSerializable && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(ft));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsReference(ft.GetGenericArguments()[0]))
                {
                    var list = (IList)f.GetValue(c);
                    var et = ft.GetGenericArguments()[0];
                    if (list == null)
                    {
                        list = (IList)Activator.CreateInstance(ft);
                        f.SetValue(c, list);
                        for (int i = LengthOf(c, f); i > 0; i--) list.Add(null);
                    }
                    for (int i = 0; i < list.Count; i++)
                        if (!(list[i] is Object o) || !o) list[i] = Make(c, et, f.Name + i, depth, false);
                }
            }
        }

        private static int LengthOf(Component c, FieldInfo f) =>
            Lengths.TryGetValue(c.GetType().Name + "." + f.Name, out var n) ? n : 0;

        private static Object Make(Component owner, Type type, string name, int depth, bool shareScripts)
        {
            if (shareScripts && type != typeof(GameObject) && type.Assembly != typeof(Engine).Assembly)
            {
                var existing = Engine.FindComponents(type, true).FirstOrDefault();
                if (existing != null) return existing;
            }
            if (IsArt(type)) return Resources.Placeholder(type, name);
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform) || type == typeof(RectTransform)) return go.transform;
            return Engine.AddComponent(go, type, c => Fill(c, depth + 1));
        }
    }
}
