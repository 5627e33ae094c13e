/*
 * Queue that reverses its order in place by copying to an array, clearing, then enqueueing
 * backwards.
 */
using System.Collections.Generic;

class ReversibleQueue<T> : Queue<T>
{
    public ReversibleQueue() : base() { }

    public void Reverse()
    {
        T[] array = ToArray();
        Clear();
        for (int i = 0; i < array.Length; i++)
        {
            Enqueue(array[array.Length - 1 - i]);
        }
    }
}
