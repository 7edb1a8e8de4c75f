/*
 * Kinds of armada, from plain and pirate fleets to escorts.
 */
using UnityEngine;
using Lidgren.Network;
using System.Xml.Serialization;

public enum ArmadaType : int {
	None=0,
	Normal=1,
	Pirate=2,
	Assassin=3,
	AFA=4,
	OutpostConstructorEscort=5,
	FreighterEscort=6,
	Skirmisher=7,
	Length=8,
}
