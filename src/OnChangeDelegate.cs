/*
 * Callback type that receives a string's old value and new value and returns nothing.
 */
using System.Runtime.CompilerServices;

public delegate void OnChangeDelegate(string OldValue, string NewValue);
