/*
 * Three solar map info panels, with BasicInfo as the default 0.
 */
using UnityEngine;

public enum SolarMapInfoPanel
{
	BasicInfo,
	DetailedIntel,
	Overlays
}
