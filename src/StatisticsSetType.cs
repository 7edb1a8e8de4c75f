/// <summary>
/// Two scopes for statistics, per installation and per world, with PerInstallation as the default.
/// </summary>
public enum StatisticsSetType
{
	PerInstallation,
	PerWorld
}
