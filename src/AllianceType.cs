/*
 * Alliance identities with None at zero and Length counting nine values.
 */
using UnityEngine;
using Ionic.Zlib;
using System.Xml.Serialization;

public enum AllianceType : int {
	None=0,
	Federation=1,
	SolarAxisPact=2,
	FearEmpire=3,
	ThoraxianProtectorate=4,
	UnionOfIndependentStates=5,
	TrifectaOfSuperiority=6,
	TheBetrayed=7,
	SmugglerEmpire=8,
	Length=9,
	/// <summary>
	/// Neutral aliases None, so both equal zero.
	/// </summary>
	Neutral=None,
}
