/// <summary>
/// Holds one immutable keyframe of a scene sprite's motion. It stores the values the sprite has at
/// the moment this phase begins: location, alpha, rotation, scale, UV rectangle and flips.
/// SceneSpriteDisplay blends each numeric value from these starting values toward the next phase's
/// starting values over this phase's DurationInSeconds. The rotation anchor and both flips instead
/// hold for the whole phase. The movement type and magnitude add a sine wave, or extra distance in
/// speed figures, while leaving this phase. The constructor's StartingLocationOffset argument is
/// stored as StartingLocation unchanged.
/// </summary>
public class SceneSpriteDisplayPhase
{
    public readonly float DurationInSeconds;
    public readonly ZenmevelPoint StartingLocation;
    public readonly SceneSpriteMovementType MovementType;
    public readonly int SpecialMovementMaximumMagnitude;
    public readonly float StartingAlpha;
    public readonly float StartingRotationDegrees;
    public readonly AnchorLocation RotationAnchorType;
    public readonly float StartingHorizontalScale;
    public readonly float StartingVerticalScale;
    public readonly bool FlipHorizontally;
    public readonly bool FlipVertically;
    public readonly int StartingUVWidth;
    public readonly int StartingUVHeight;
    public readonly ZenmevelPoint StartingUV;

    public SceneSpriteDisplayPhase(float DurationInSeconds, ZenmevelPoint StartingLocationOffset, SceneSpriteMovementType MovementType, int SpecialMovementMaximumMagnitude, float StartingAlpha, float StartingRotationDegrees, AnchorLocation RotationAnchorType, float StartingHorizontalScale, float StartingVerticalScale, bool FlipHorizontally, bool FlipVertically, int StartingUVWidth, int StartingUVHeight, ZenmevelPoint StartingUV)
    {
        this.DurationInSeconds = DurationInSeconds;
        this.StartingLocation = StartingLocationOffset;
        this.MovementType = MovementType;
        this.SpecialMovementMaximumMagnitude = SpecialMovementMaximumMagnitude;
        this.StartingAlpha = StartingAlpha;
        this.StartingRotationDegrees = StartingRotationDegrees;
        this.RotationAnchorType = RotationAnchorType;
        this.StartingHorizontalScale = StartingHorizontalScale;
        this.StartingVerticalScale = StartingVerticalScale;
        this.FlipHorizontally = FlipHorizontally;
        this.FlipVertically = FlipVertically;
        this.StartingUVWidth = StartingUVWidth;
        this.StartingUVHeight = StartingUVHeight;
        this.StartingUV = StartingUV;
    }
}
