/*
 * Pairs a control with the direction key navigation moves away from it.
 */
using UnityEngine;

public struct WindowKeyNavigationMapEntry
{
	/// <summary>
	/// default leaves Control null and ShuntingDirection None, its 0 value.
	/// </summary>
	public static WindowKeyNavigationMapEntry EmptyInstance = default(WindowKeyNavigationMapEntry);

	public AbstractZenmevelControl Control;

	public WindowKeyNavigationDirection ShuntingDirection;
}
