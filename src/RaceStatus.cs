/// <summary>
/// Six states of a race, with Growing as the default 0.
/// </summary>
public enum RaceStatus
{
	Growing,
	StayingAtEquilibrium,
	InternalWar,
	Warlike,
	Truce,
	UneasyTruce
}
