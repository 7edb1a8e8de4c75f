/*
 * Administrative commands with None at zero; Length counts the values.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AdminCommandType : int {
	None=0,
	kick_player=1,
	reset_all_achievements=2,
	Length=3,
}
