/// <summary>
/// Special effects shaders that require their own vertex and pixel shaders. The actual data will be in the Effects library
/// </summary>
public enum SpecialShader
{
    /// <summary>
    /// None is 0, the default for an unset field.
    /// </summary>
    None,
    UV
}
