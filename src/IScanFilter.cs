/// <summary>
/// Filter applied to names when scanning files and directories.
/// </summary>
public interface IScanFilter
{
    /// <summary>
    /// Test a name to see if it matches the filter.
    /// </summary>
    /// <param name="name">The name to test.</param>
    /// <returns>True if the name matches.</returns>
    bool IsMatch(string name);
}
