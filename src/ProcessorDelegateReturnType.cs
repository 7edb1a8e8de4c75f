/// <summary>
/// The three results a processor callback returns; Continue, at 0, is the default.
/// </summary>
public enum ProcessorDelegateReturnType
{
	Continue,
	Break,
	RemoveAndBreak
}
