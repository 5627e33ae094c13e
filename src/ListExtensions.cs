using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;

public static class ListExtensions<T> {
	//Will make the last item the first one
	//Note: even though lists are reference types,
	//if you assign a list to a local method param list,
	//this list param wont be the same list as the outer one,
	//so the rotated items are put back into the given list.
	public static void LoopLast(List<T> list) {
		// Last() throws InvalidOperationException on an empty list.
		T elem = list.Last();
		T[] copySource = new T[list.Count];
		list.CopyTo(0, copySource, 1,  list.Count - 1);
		copySource[0] = elem;
		list.Clear();
		list.AddRange(copySource);
	}

	public static void LoopFirst(List<T> list) {
		// First() throws InvalidOperationException on an empty list.
		T elem = list.First();
		T[] copySource = new T[list.Count];
		list.CopyTo(1, copySource, 0, list.Count - 1);
		copySource[copySource.Length - 1] = elem;
		list.Clear();
		list.AddRange(copySource);
	}
}
