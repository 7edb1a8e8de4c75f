using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
/// <summary>
/// Only indexing, Count, Contains and enumeration are public, so callers can read but not change
/// the contents.
/// </summary>
public class Debugging_ZenmevelReadonlyList<T> : IEnumerable<T> {
private readonly List<T> list = new List<T>();

public Debugging_ZenmevelReadonlyList()
{
}

//explicitly define outside class so we can see it
IEnumerator IEnumerable.GetEnumerator() {
    return list.GetEnumerator();
}

//you can enumerate this thing, but don't modify it!
public bool Contains(T Item) {
    return list.Contains(Item);
}

public int Count {
    get { return list.Count; }
}

/// <summary>
/// An index outside 0..Count-1 throws from the underlying List.
/// </summary>
public T this[int index] {
    get { return list[index]; }
}

public IEnumerator<T> GetEnumerator() {
    return list.GetEnumerator();
}
}

public class Debugging_ZenmevelReadonlyArray<T> : IEnumerable<T> {

private readonly List<T> list;

/// <summary>
/// Filled with Size default values, so Length equals Size and every index below Size is readable at
/// once. A negative Size throws from the List constructor.
/// </summary>
public Debugging_ZenmevelReadonlyArray(int Size)
{
    list = new List<T>(Size);
    for (int i = 0; i < Size; i++)
        list.Add(default(T));
}

//explicitly define outside class so we can see it
IEnumerator IEnumerable.GetEnumerator() {
    return list.GetEnumerator();
}

//you can enumerate this thing, but don't modify it!
public bool Contains(T Item) {
    return list.Contains(Item);
}

public int Length {
    get { return list.Count; }
}

public T this[int index] {
    get { return list[index]; }
}

public IEnumerator<T> GetEnumerator() {
    return list.GetEnumerator();
}
}
