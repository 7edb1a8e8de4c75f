/*
 * Handler that takes one mouse input, of the type ZenmevelMouseInput, and returns a bool.
 */
using System.Runtime.CompilerServices;

public delegate bool RawGUIMouseEventHandler(ZenmevelMouseInput MouseInput);
