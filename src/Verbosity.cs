/// <summary>
/// Whether something is displayed or silent; Displayed is the default 0.
/// </summary>
public enum Verbosity
{
	Displayed,
	Silent
}
