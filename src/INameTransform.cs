/// <summary>
/// INameTransform defines how file system names are transformed for use with archives.
/// </summary>
public interface INameTransform
{
    /// <summary>
    /// Transform a file name to an equivalent name for an archive entry.
    /// </summary>
    /// <param name="name">The file name to transform.</param>
    /// <returns>The transformed file name.</returns>
    string TransformFile(string name);

    /// <summary>
    /// Transform a directory name to an equivalent name for an archive entry.
    /// </summary>
    /// <param name="name">The directory name to transform.</param>
    /// <returns>The transformed directory name.</returns>
    string TransformDirectory(string name);
}
