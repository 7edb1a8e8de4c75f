/*
 * Ways a tooltip is anchored, with None as 0.
 */
using UnityEngine;

public enum TooltipAnchoringType
{
	None,
	Up,
	RightEdgeOfTheScreenCenteredVertically,
	Right
}
