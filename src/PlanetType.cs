/*
 * Eleven planet kinds, including two gas giants and a ring world; Length is 12.
 */
using UnityEngine;

public enum PlanetType
{
	None,
	Terrestrial,
	OverIndustrialized,
	TransitionDesert,
	IceDwarf,
	DenseTurbulent,
	HeliosalDesert,
	IronSilicate,
	Molten,
	HypertonicGasGiant,
	GaussGasGiant,
	EquatorialRing,
	Length
}
