/// <summary>
/// Sides an allegiance rule can target, and the result a rule yields.
/// </summary>
public enum AllegianceRuleGroup {
	PLAYER_SIDE,
	FIRST_AI_SIDE,
	SECOND_AI_SIDE,
	FIRST_AI_SIDE_AND_ALLIES,
	SECOND_AI_SIDE_AND_ALLIES,
	AI_SIDES_BEYOND_THE_FIRST,
	ENEMIES_OF_FIRST_AI_SIDE,
	ALL_AI_SIDES
}
public enum AllegianceRuleResult {
	HOSTILE,
	NEUTRAL,
	ALLIED,
	/// <summary>
	/// These three results depend on a relations value, using a threshold of zero or 25.
	/// </summary>
	NEUTRAL_IF_RELATIONS_AT_LEAST_ZERO_HOSTILE_OTHERWISE,
	NEUTRAL_IF_RELATIONS_AT_LEAST_25_HOSTILE_OTHERWISE,
	ALLIED_IF_RELATIONS_AT_LEAST_25_NEUTRAL_OTHERWISE
}
