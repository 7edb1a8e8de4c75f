/// <summary>
/// The way the rain looks on the background
/// </summary>
public enum WeatherType
{
    /// <summary>
    /// None is 0, so an unset weather field means no weather. Length is 9.
    /// </summary>
    None,
    RainDark,
    HeatGlow,
    RainLight,
    Snow,
    Water,
    SnowLight,
    Sparkle,
    AIWar,
    Length
}
