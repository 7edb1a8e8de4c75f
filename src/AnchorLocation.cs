/*
 * Anchor points for placement: Center, edges, corners and centered sides.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AnchorLocation : int {
	Center=0,
	Left=1,
	Right=2,
	Up=3,
	Down=4,
	UpLeft=5,
	UpRight=6,
	DownLeft=7,
	DownRight=8,
	CenterLeft=9,
	CenterRight=10,
	Length=11,
}
