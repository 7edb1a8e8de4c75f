/*
 * Tooltip kinds on the solar map, with None as 0.
 */
using UnityEngine;

public enum SolarMapTooltipType
{
	None,
	MetamapNode,
	Notification
}
