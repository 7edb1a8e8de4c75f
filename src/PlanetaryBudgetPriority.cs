/*
 * Budget priority levels, rising in value: Low 1, Normal 2, High 3.
 */
using UnityEngine;

public enum PlanetaryBudgetPriority
{
	None,
	Low,
	Normal,
	High,
	Length
}
