/*
 * Center plus eight compass directions; Length counts all nine values.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum Alignment : int {
	Center=0,
	N=1,
	S=2,
	E=3,
	W=4,
	NE=5,
	NW=6,
	SE=7,
	SW=8,
	Length=9,
}
