/*
 * Issue stances, each a pro or anti position, after None; Length is 10.
 */
using UnityEngine;

public enum PoliticalIssueType
{
	None,
	ProWar,
	ProTechnologySpread,
	ProTrade,
	ProFederation,
	ProInfrastructure,
	AntiTax,
	AntiCrime,
	ProEnvironment,
	ProHealthcare,
	Length
}
