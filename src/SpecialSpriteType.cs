/*
 * Two special sprites, game and studio logos, after None; Length is 3.
 */
using UnityEngine;

public enum SpecialSpriteType
{
	None,
	GameLogo,
	ZenmevelLogo,
	Length
}
