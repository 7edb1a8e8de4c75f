/*
 * Holds the shared ring and cone sprite definitions and the global animation values that turn and
 * pulse them outside the simulation. Initialize must run before the nine static instances are
 * read. It stores the UI-less flag first, so the constructors can skip loading textures. Each call
 * to UpdateCircleRotationNonSim advances four angles and a bouncing offset by the World game delta
 * time. It then publishes float copies of those values for drawing and ticks four shared counters
 * with Game's delta time.
 */
using UnityEngine;

public class Circle
{
    public static Circle Circle150;
    public static Circle Circle300;
    public static Circle Circle400;
    public static Circle Circle500;
    public static Circle Circle800;
    public static Circle Cone300;
    public static Circle Cone400;
    public static Circle Cone500;
    public static Circle Cone800;

    public int Radius;

    public int ImageSize;
    public GameImage Image;
    public bool IsCone = false;

    public int InscriptionOffset = 0;
    public int InscriptionOffsetFromCenter = 0;
    public int InscriptionDoubleOffset = 0;

    public Circle(int Radius, int ImageSize, bool IsCone, int InscriptionOffset)
    {
        this.IsCone = IsCone;
        this.Radius = Radius;
        this.InscriptionOffset = InscriptionOffset;
        // The derived offsets are fixed at construction. For example, Radius 300 with offset -1
        // gives a FromCenter value of 301 and a DoubleOffset of -2.
        this.InscriptionOffsetFromCenter = Radius - InscriptionOffset;
        this.InscriptionDoubleOffset = this.InscriptionOffset + this.InscriptionOffset;

        // The texture is loaded only when a positive size is given and UI-less mode is off.
        // Otherwise ImageSize stays 0 and Image stays null. The path joins the radius and an
        // optional "Cone" suffix; radius 300 as a cone gives "Circles/300Cone".
        if (ImageSize > 0 && !IsUILess)
        {
            this.ImageSize = ImageSize;
            Image = Game.Instance.LoadImage(
                "Circles/" + Radius + (IsCone ? "Cone" : string.Empty),
                ImageSize, CompressionType.OptionalCompressed,
                TextureWrapMode.Clamp);
        }
    }

    /// <summary>
    /// The constructor reads this flag, so it must be set before any Circle is built. Initialize
    /// does that as its first step.
    /// </summary>
    public static bool IsUILess = false;

    public static FInt Offset50NonSim = Mat.Zero;
    public static bool IsOffset50NonSimUp = true;

    /// <summary>
    /// These fixed-point angles are the values that get advanced. The public float copies below are
    /// refreshed from them on each update, for code that needs floats.
    /// </summary>
    private static FInt rotationDegreesNonSim = Mat.Zero;
    private static FInt oneEighthRotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim2 = Mat.Zero;
    public static float RotationDegreesFloatNonSim = 0;
    public static float OneEighthRotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim2 = 0;

    public static Counter Offset64FastNonSim
        = new Counter(256, 1, 64, false);
    public static Counter Offset32MediumNonSim
        = new Counter(128, 1, 32, false);
    public static Counter Offset32SlowNonSim
        = new Counter(90, 1, 32, false);
    public static Counter Offset8SlowNonSim
        = new Counter(16, 1, 8, false);

    /// <summary>
    /// Calling this again replaces all nine instances and reloads their images.
    /// </summary>
    public static void Initialize(bool UILess)
    {
        IsUILess = UILess;

        Circle150 = new Circle(150, 512, false, -1);
        Circle300 = new Circle(300, 1024, false, -1);
        Circle400 = new Circle(400, 1024, false, -1);
        Circle500 = new Circle(500, 1200, false, -1);
        Circle800 = new Circle(800, 2048, false, -1);

        Cone300 = new Circle(300, 1024, true, -1);
        Cone400 = new Circle(400, 1024, true, -1);
        Cone500 = new Circle(500, 1200, true, -1);
        Cone800 = new Circle(800, 2048, true, -1);
    }

    public static void UpdateCircleRotationNonSim()
    {
        // The rates are in degrees per unit of delta time: 5.7 for the main angles, 5.7/8 ≈ 0.71
        // for the one-eighth angle and 1.1 for the second inverse angle. The offset moves at 100
        // units.
        FInt gameSpeedRotationAdd15 = FInt.CreateFromDoubleNonSim(5.7f * World.Instance.GetGameDeltaTime(false));
        FInt gameSpeedRotationAdd120 = gameSpeedRotationAdd15 / 8;
        FInt gameSpeedRotationAdd45 = FInt.CreateFromDoubleNonSim(1.1f * World.Instance.GetGameDeltaTime(false));
        FInt gameSpeedRotationAdd10 = FInt.CreateFromDoubleNonSim(100.00f * World.Instance.GetGameDeltaTime(false));
        rotationDegreesNonSim += gameSpeedRotationAdd15;
        // Past 360, the angle resets to zero instead of subtracting 360, so any overshoot is
        // dropped. For example, 359.9 + 0.2 gives 360.1, which becomes 0.
        if (rotationDegreesNonSim > 360) rotationDegreesNonSim = Mat.Zero;
        oneEighthRotationDegreesNonSim += gameSpeedRotationAdd120;
        if (oneEighthRotationDegreesNonSim > 360) oneEighthRotationDegreesNonSim = Mat.Zero;
        inverseRotationDegreesNonSim -= gameSpeedRotationAdd15;
        // The inverse angles run downward and wrap back up to 360 once they drop below zero.
        if (inverseRotationDegreesNonSim < Mat.Zero) inverseRotationDegreesNonSim = (FInt)360;
        inverseRotationDegreesNonSim2 -= gameSpeedRotationAdd45;
        if (inverseRotationDegreesNonSim2 < Mat.Zero) inverseRotationDegreesNonSim2 = (FInt)360;
        RotationDegreesFloatNonSim = rotationDegreesNonSim.ToFloatNonSim();
        OneEighthRotationDegreesFloatNonSim = oneEighthRotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim = inverseRotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim2 = inverseRotationDegreesNonSim2.ToFloatNonSim();
        // The offset ping-pongs between 0 and 40. It is clamped at each end and flips direction
        // there, so it never leaves that range.
        if (IsOffset50NonSimUp)
        {
            Offset50NonSim += gameSpeedRotationAdd10;
            if (Offset50NonSim > (FInt)40)
            {
                Offset50NonSim = (FInt)40;
                IsOffset50NonSimUp = false;
            }
        }
        else
        {
            Offset50NonSim -= gameSpeedRotationAdd10;
            if (Offset50NonSim < 0)
            {
                Offset50NonSim = Mat.Zero;
                IsOffset50NonSimUp = true;
            }
        }

        // These counters tick with Game.Instance.GameDeltaTime, not with the World delta time used
        // for the angles above.
        Offset64FastNonSim.UpdateNormal(Game.Instance.GameDeltaTime);
        Offset32MediumNonSim.UpdateNormal(Game.Instance.GameDeltaTime);
        Offset32SlowNonSim.UpdateNormal(Game.Instance.GameDeltaTime);
        Offset8SlowNonSim.UpdateNormal(Game.Instance.GameDeltaTime);
    }
}
