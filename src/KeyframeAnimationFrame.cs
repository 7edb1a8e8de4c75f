/*
 * Holds the visual state of one animation frame: alpha, flips, rotation and scale with their
 * anchors, and X/Y offsets, the numeric ones in FInt. The constructor sets a neutral state (alpha
 * and scale one, rotation and offsets zero, center anchors), and ToString prints only the fields
 * that differ from it, for example "FI:3, A:0.5, FlipX".
 */
using Zenmevel.Universal;


public class KeyframeAnimationFrame {
    public int FrameIndex;
    public FInt Alpha;
    public bool FlipX;
    public bool FlipY;
    public FInt RotationDegrees;
    public AnchorLocation RotateAnchor;
    /// <summary>
    /// The constructor leaves these flags unset; KeyframeAnimation sets them on every frame of an
    /// animation once any keyframe uses that kind of change.
    /// </summary>
    public bool DoesRotation;
    public bool DoesScaling;
    public bool DoesMovement;
    public FInt ScaleX;
    public FInt ScaleY;
    public AnchorLocation ScaleAnchor;
    public FInt XOffset;
    public FInt YOffset;

    public KeyframeAnimationFrame( int FrameIndex ) {
        this.FrameIndex = FrameIndex;
        Alpha = Mat.One;
        RotationDegrees = Mat.Zero;
        RotateAnchor = AnchorLocation.Center;
        ScaleX = Mat.One;
        ScaleY = Mat.One;
        ScaleAnchor = AnchorLocation.Center;
        XOffset = Mat.Zero;
        YOffset = Mat.Zero;
    }
    public override string ToString() {
        return "FI:" + FrameIndex
            + ( Alpha != Mat.One ? ", A:" + Alpha.ToDoubleNonSim() : string.Empty )
            + ( RotationDegrees != Mat.Zero ? ", R:" + RotationDegrees.ToDoubleNonSim() : string.Empty )
            + ( RotateAnchor != AnchorLocation.Center ? ", RA:" + RotateAnchor : string.Empty )
            + ( ScaleX != Mat.One ? ", SX:" + ScaleX.ToDoubleNonSim() : string.Empty )
            + ( ScaleY != Mat.One ? ", SY:" + ScaleY.ToDoubleNonSim() : string.Empty )
            + ( ScaleAnchor != AnchorLocation.Center ? ", SA:" + ScaleAnchor : string.Empty )
            + ( XOffset != Mat.Zero ? ", X:" + XOffset.ToDoubleNonSim() : string.Empty )
            + ( YOffset != Mat.Zero ? ", Y:" + YOffset.ToDoubleNonSim() : string.Empty )
            + ( FlipX ? ", FlipX" : string.Empty )
            + ( FlipY ? ", FlipY" : string.Empty );
    }
}
