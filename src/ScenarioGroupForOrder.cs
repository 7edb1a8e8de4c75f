/*
 * Five scenario groups with no None, so the default 0 is VeryBasic.
 */
using UnityEngine;

public enum ScenarioGroupForOrder
{
	VeryBasic,
	Unusual,
	Attacked,
	Outposts,
	BlahCombat
}
