/// <summary>
/// Nine ways a race action is logged or kept silent, with Unknown as 0.
/// </summary>
public enum RaceActionLogType
{
	Unknown,
	OnStart,
	OnFinish,
	OnStartAndFinish,
	SilentOnStart,
	SilentOnFinish,
	SilentOnAll,
	PurelyForLogAndSidebar,
	PurelyForLogSilent
}
