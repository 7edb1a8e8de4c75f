/*
 * Choices of overlay, with None as 0 and Length 2 after the single real overlay.
 */
using UnityEngine;

public enum OverlayType
{
	None,
	AdvancedNodeDetails,
	Length
}
