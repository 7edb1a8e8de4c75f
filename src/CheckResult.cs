/// <summary>
/// Three possible results of a check: continue, break, or match.
/// </summary>
public enum CheckResult { Continue, Break, Match }
