/*
 * Extension helpers: Subvector wraps a Vector3 for copies with some axes zeroed, toList copies an
 * array into a new List, and DeepClone copies a whole object graph by reflection, recursing
 * through array elements and fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class Extensions
{
    public static Subvector Subvector(this Vector3 v)
    {
        return new Subvector(v);
    }

    public static List<T> toList<T>(this T[] array)
    {
        return new List<T>(array);
    }

    /// <summary>
    /// A copy sharing nothing with the original; objects referenced twice stay shared in the copy.
    /// </summary>
    public static T DeepClone<T>(this T obj)
    {
        // The map compares by reference, so distinct objects that are Equal still get separate
        // copies.
        return (T)Clone(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
    }

    private static object Clone(object obj, Dictionary<object, object> copies)
    {
        if (obj == null || obj is string || obj.GetType().IsPrimitive || obj.GetType().IsEnum) return obj;
        object copy;
        // A seen object gives back its copy, which keeps shared references shared and ends cycles.
        if (copies.TryGetValue(obj, out copy)) return copy;
        var type = obj.GetType();
        if (obj is Array array)
        {
            var arrayCopy = (Array)array.Clone();
            // The array is registered before its elements are cloned, so an element pointing back
            // at the array gets the copy.
            copies[obj] = arrayCopy;
            for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Clone(array.GetValue(i), copies), i);
            return arrayCopy;
        }
        copy = RuntimeHelpers.GetUninitializedObject(type);
        copies[obj] = copy;
        // DeclaredOnly lists each type's own fields, so walking BaseType also reaches private
        // fields of base classes.
        for (var t = type; t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(copy, Clone(f.GetValue(obj), copies));
        return copy;
    }
}

/// <summary>
/// Parts of a vector with the other components zeroed.
/// </summary>
public struct Subvector
{
    private readonly Vector3 v;

    public Subvector(Vector3 v)
    {
        this.v = v;
    }

    public Vector3 X { get { return new Vector3(v.x, 0f, 0f); } }
    public Vector3 XZ { get { return new Vector3(v.x, 0f, v.z); } }
}
