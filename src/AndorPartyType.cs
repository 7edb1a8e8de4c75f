/*
 * Party types with None at zero; Length, 14, is one past Abstainers.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AndorPartyType : int {
	None=0,
	Roboticists=1,
	Samaritans=2,
	TradeUnion=3,
	Technologists=4,
	Pluralists=5,
	Federationists=6,
	Pacifiers=7,
	Environmentalists=8,
	Economists=9,
	Criminologists=10,
	Pharmacists=11,
	Peacebrokers=12,
	Abstainers=13,
	Length=14,
}
