/*
 * Actions an AI ship can choose; Length counts the four real values.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AIShipActionType : int {
	DoNothing=0,
	BoostShields=1,
	EnlargeReactor=2,
	UseSystem=3,
	Length=4,
}
