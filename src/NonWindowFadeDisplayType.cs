/*
 * Lists the kinds of fading non-window text, from NPC messages to interjections; Length equals 9.
 */
using UnityEngine;

public enum NonWindowFadeDisplayType
{
	MessageNPC,
	MessageDeadCharacter,
	MessageFoundBag,
	MessageEntrance,
	DebugText,
	EscapeMenuPlayerStats,
	MainMenuDefaultControls,
	DialogueNPC,
	TextInterjection,
	Length
}
