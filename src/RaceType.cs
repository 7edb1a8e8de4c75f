using UnityEngine;

/// <summary>
/// None is 0; races take 1 to 8 and Length is 9.
/// </summary>
public enum RaceType
{
	None,
	Acutian,
	Andor,
	Boarine,
	Burlust,
	Evuck,
	Peltian,
	Skylaxian,
	Thoraxian,
	Length,
	// Other names the space-strategy code uses: player designs carry None; Tywrokh is the last race.
	Human = None, Player = None, Generic_NoRace = None, Tywrokh = Thoraxian
}
