/*
 * Stockpile item kinds, with Length at 7. The three aliases share values with PersonnelTransports
 * (4), Smugglers (6) and UncolonizedMoons (1), so ToString on those values may give either name.
 */
using UnityEngine;

public enum StockpileItemType
{
	None,
	UncolonizedMoons,
	AntiFederationDemonstrators,
	AntiFederationInsurgents,
	PersonnelTransports,
	InfectedPopulation,
	Smugglers,
	Length,
	GroundSoldierTransports = PersonnelTransports, PrecursorArtifact = Smugglers, Moons = UncolonizedMoons
}
