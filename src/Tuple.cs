/*
 * Mutable three-value container. Its constructor is internal, so only code in this assembly can
 * create one.
 */
using System;
using UnityEngine;

public class Tuple<T1, T2, T3> {
    internal Tuple(T1 first, T2 second, T3 third) {
        this.First = first;
        this.Second = second;
        this.Third = third;
    }

    public T1 First { get; set; }

    public T2 Second { get; set; }

    public T3 Third { get; set; }
}
