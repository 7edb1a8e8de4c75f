/*
 * Scene weather effects after None, among them rain, snow and heat glow; Length is 9.
 */
using UnityEngine;

public enum SceneWeatherType
{
	None,
	RainDark,
	HeatGlow,
	RainLight,
	Snow,
	Water,
	SnowLight,
	Sparkle,
	AIWar,
	Length
}
