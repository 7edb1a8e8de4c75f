/*
 * Turns draw requests for images, lines, bordered text and nine-part sprites into entries queued
 * per draw layer, converting top-left, y-down screen or game coordinates into the y-up positions
 * and TRS matrices those entries hold. The many DrawImage overloads fill in defaults and funnel
 * into one full DrawImage, while DrawImageScaled, the line methods, sprite text and
 * Draw9PartSprite repeat most of the same steps: reject unloaded or hidden input, convert game
 * units, apply RenderScale, tint, cull off-screen boxes, then queue. Instance state shapes every
 * draw: RenderScale and UseRenderScale, the diffuse tint fields, ActualHeight copied by Reset,
 * BaseX and BaseY for board-relative draws, and the one-shot NextXScale, NextYScale and
 * DrawNextNoMatterWhat that a single full DrawImage consumes. The DrawGUIText methods call
 * GUI.Label directly, while raw and sprite text go through delayed queues.
 */
using System;
using UnityEngine;

public class UnityRenderer
{
    /// <summary>
    /// Turns on the subtraction done in ApplyDiffuseOffsets for shader types that are not exempt
    /// from it.
    /// </summary>
    public bool UseDiffuseOffset;
    /// <summary>
    /// The color that ApplyDiffuseOffsets subtracts from the diffuse color.
    /// </summary>
    public Color DiffuseOffsets = UnityEngine.Color.black;
    public bool UseMiddlingLightingModel;
    /// <summary>
    /// ApplyDiffuseOffsets passes 1 minus this value as the subtraction weight, so 0 gives a weight
    /// of 1 and 1 gives a weight of 0.
    /// </summary>
    public float DiffuseOffsetResistance;
    /// <summary>
    /// Copied from Game.Instance.ActualHeight by Reset; image and line positions are flipped to
    /// y-up as ActualHeight - Y.
    /// </summary>
    public int ActualHeight;
    /// <summary>
    /// When false, image, line and nine-part sprite draws return before queuing anything; the text
    /// draws do not check it.
    /// </summary>
    public bool ActuallyDrawImages = true;
    /// <summary>
    /// Multiplier on sprite text alpha, applied only when below 1; GUI and raw text do not read it.
    /// </summary>
    public float TextAlpha = 1;
    /// <summary>
    /// Multiplied into the diffuse color when GetUseDiffuseAlternative allows it for the draw's
    /// layer.
    /// </summary>
    public Color DiffuseAlternative = UnityEngine.Color.white;
    /// <summary>
    /// Applied while UseRenderScale is on; game-unit lines are also scaled by it in position when
    /// UseRenderScale is off.
    /// </summary>
    public float RenderScale = 1;
    /// <summary>
    /// Used only when UseRenderScaleMultiplier is set, pulling the scale toward 1 as 1 - (1 -
    /// RenderScale) * this value.
    /// </summary>
    public float RenderScaleMMultiplier = 1;

    /// <summary>
    /// Patterns for the line types: Normal uses imgLine, Basic imgBasicLine and Dotted
    /// imgDottedLine; a null pattern makes the line call return false.
    /// </summary>
    public static GameImage imgLine;
    public static GameImage imgLineDashed;
    public static GameImage imgBasicLine;
    public static GameImage imgDottedLine;
    /// <summary>
    /// 0.5 on the Windows targets and 0 elsewhere; added to X and Y of every queued image, line,
    /// nine-part and sprite text position.
    /// </summary>
    public readonly float platformPixelOffset;
    /// <summary>
    /// Master switch for the alternative tint; GetUseDiffuseAlternative also filters by layer.
    /// </summary>
    public bool BaseUseDiffuseAlternative;

    /// <summary>
    /// Keeps render scaling in positions but takes it out of the matrix scale of image draws.
    /// </summary>
    public bool SkipRenderScaleForActualScale;
    /// <summary>
    /// Turns on render scaling in the image, line, raw-text and game-unit sprite-text paths;
    /// DrawPuzzleImage switches it off around its inner draw.
    /// </summary>
    public bool UseRenderScale;
    public bool UseRenderScaleMultiplier;
    /// <summary>
    /// Passed unchanged to every queued image and line entry; nothing in this class resets it, so a
    /// value set for one draw stays for the following ones.
    /// </summary>
    public float NextHueShift = 0;
    /// <summary>
    /// -1 means no one-shot scale. A value of 0 or more is multiplied into the effective X scale by
    /// the next full DrawImage that gets past its sprite and alpha checks, then set back to -1; an
    /// earlier return leaves it waiting for the following draw.
    /// </summary>
    public float NextXScale = -1;
    public float NextYScale = -1;
    /// <summary>
    /// Bypasses the culling of the next full DrawImage; DrawImageScaled neither reads nor clears it
    /// unless its Scale is 1.
    /// </summary>
    public bool DrawNextNoMatterWhat;

    /// <summary>
    /// Logs each stage of the full DrawImage with short tags; DrawImageScaled logs its culls too.
    /// </summary>
    public static bool Debug_DrawImage = false;
    public static bool Debug_DrawImage_DebugTextOnly = false;
    public static int Debug_NumberOfDrawImageCallsLastCycle;
    public static int Debug_NumberOfDrawImageCallsToHonorThisCycle;
    public static int Debug_NumberOfDrawImageCallsHonoredThisCycle;
    /// <summary>
    /// Stays -1 until a logged draw stores its DrawIndex.
    /// </summary>
    public static int Debug_LastDebugDrawnIndex = -1;
    /// <summary>
    /// When true, culled draws are still logged (with Debug_DrawImage) but go on to be queued.
    /// </summary>
    public static bool Debug_DisableCulling;

    #region constructors / reset
    /// <summary>
    /// Only the pixel offset is set up here; ActualHeight stays 0 until Reset runs.
    /// </summary>
    public UnityRenderer()
    {
        // GetApplicationPlatform is called up to three times; on any of the three Windows targets
        // the half-pixel offset is set, elsewhere the readonly field keeps its default of 0.
        if (Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsPlayer ||
            Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsWebPlayer ||
            Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsEditor)
        {
            platformPixelOffset = 0.5f;
        }
    }
    public void Reset()
    {
        // Needs to run before drawing: with ActualHeight at its default 0 a draw at Y 100 would be
        // flipped to -100. Only this field and UseMiddlingLightingModel are reset; scales, tints
        // and one-shot fields keep their values.
        ActualHeight = Game.Instance.ActualHeight;

        UseMiddlingLightingModel = false;
    }

    #endregion

    #region draw image
    /// <summary>
    /// Layers at or above Lighting never take the alternative tint, even when
    /// BaseUseDiffuseAlternative is on.
    /// </summary>
    public bool GetUseDiffuseAlternative(DrawLayer Layer)
    {
        if (!BaseUseDiffuseAlternative)
            return false;
        // Compares the enum's underlying values, so which layers count as at or above Lighting
        // follows the values DrawLayer declares.
        if (Layer >= DrawLayer.Lighting)
            return false;
        return true;
    }

    #region easy draw
    /// <summary>
    /// The easy overloads forward to the full DrawImage with unit scales, no UV data,
    /// AnchorLocation.Center, no rotation offset, no skews, TileType.XY and FadeType.None; false
    /// means nothing was queued.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, DrawFrom DrawFrom, DrawLayer Layer)
    {
        //this is the easiest way to draw an IGameImage
        //DrawFrom is for coordinate systems. It's the place that your X, Y coordinate for the image should be indexed from.
        return DrawImage(Img, X, Y, UnityEngine.Color.white, ShaderType.Normal, 0, 0, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
    }

    /// <summary>
    /// Only the shader and the two rotations differ from the plain overload; the diffuse stays
    /// white.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
    {
        //the easiest way to draw an image with a modified shader
        return DrawImage(Img, X, Y, UnityEngine.Color.white, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, DrawFrom DrawFrom, DrawLayer Layer)
    {
        //the easiest way to draw an image with a modified shader and color
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, false, false, 0, 0, 0, 0, false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
    }

    /// <summary>
    /// Switching to UVUseType.Basic matters: the None path queues through SetUVUseTypeNone, which
    /// takes no flip or skew arguments, so FlipX and FlipY would be dropped.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, DrawLayer Layer)
    {
        //this enables flipping of the sprite without forcing you to modify the position or reset the UVs
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);
        //null BasicSkews are perfectly valid tho, it means there will just be no skewing
    }

    /// <summary>
    /// Passes BasicSkews through; the full DrawImage uses them to adjust the cull box and hands
    /// them to the queued Basic entry.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, IZenmevelSkews BasicSkews, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, BasicSkews, TileType.XY, FadeType.None, Layer);

    }

    /// <summary>
    /// Anchor only picks the rotation pivot, so it has no effect when RotationDegrees is not above
    /// 0 after normalization.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);

    }

    /// <summary>
    /// RotationOffset is added to the pivot only for the Down and Up anchors in the full DrawImage.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, RotationOffset, null, TileType.XY, FadeType.None, Layer);

    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType.XY, FadeType.None, Layer);

    }

    /// <summary>
    /// UVX, UVY, DrawWidth and DrawHeight reach the queued entry only for the Extended UV types;
    /// with ExtendedTiled, DrawWidth and DrawHeight also replace the sprite's size when placing and
    /// culling.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);

    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, Layer);

    }

    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType.XY, FadeType.None, Layer);

    }

    /// <summary>
    /// Passes TileType and FadeType through; ExtendedStretched still overrides TileType with
    /// TileType.None in the full DrawImage.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, TileType TileType, FadeType FadeType, DrawLayer Layer)
    {
        return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType, DrawFrom, Anchor, RotationOffset, BasicSkews, TileType, FadeType, Layer);

    }
    #endregion

    #region puzzle-style draws
    /// <summary>
    /// Layer of the board-game draws below, which name none.
    /// </summary>
    public DrawLayer PuzzleLayer = DrawLayer.PreGUI_FreestandingStuffUnsorted;
    /// <summary>
    /// The board-game overloads go through DrawPuzzleImage, which draws to PuzzleLayer in screen
    /// coordinates; FromCenter is false here, so X,Y is the upper-left corner.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, ShaderType ShaderType, float RotationDegrees = 0f, bool SkipEffectivePositioning = false)
    {
        return DrawPuzzleImage(Img, X, Y, Color.white, ShaderType, RotationDegrees, 1f, false, false, false, false, SkipEffectivePositioning, 0, 0, 0, 0, UVUseType.None);
    }
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool SkipEffectivePositioning)
    {
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, 1f, false, false, false, false, SkipEffectivePositioning, 0, 0, 0, 0, UVUseType.None);
    }
    /// <summary>
    /// FromCenter picks DrawFrom.CenterScreen instead of UpperLeftScreen; X,Y is still not offset
    /// by BaseX,BaseY.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, bool FlipX, bool FlipY, bool SkipEffectivePositioning, bool FromCenter = false)
    {
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, 1f, FlipX, FlipY, FromCenter, false, SkipEffectivePositioning, 0, 0, 0, 0, UVUseType.None);
    }
    /// <summary>
    /// X,Y is the image centre relative to BaseX,BaseY (the board being drawn).
    /// </summary>
    public bool DrawImageFromCenterPossiblyScaledFromBase(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType = ShaderType.Normal, float RotationDegrees = 0f, bool FlipX = false, bool FlipY = false)
    {
        // Both FromCenter and FromBase are set, so BaseX,BaseY is added before any render scaling.
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, 1f, FlipX, FlipY, true, true, false, 0, 0, 0, 0, UVUseType.None);
    }
    /// <summary>
    /// Scale is multiplied by RenderScale when UseRenderScale is on, and only a result other than 1
    /// becomes the one-shot scale: Scale 2 with RenderScale 0.5 gives 1, so the image draws at its
    /// own size.
    /// </summary>
    public bool DrawImageFromCenterPossiblyScaledFromBase(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale)
    {
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, Scale, false, false, true, true, false, 0, 0, 0, 0, UVUseType.None);
    }
    /// <summary>
    /// X,Y is the image centre in screen pixels; centred draws always turn about their centre.
    /// </summary>
    public bool DrawImageScaledFromCenter(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale, bool FlipX, bool FlipY, bool SkipEffectivePositioning, bool RotateAroundCenter)
    {
        // FromBase is false, so X,Y is not offset by BaseX,BaseY, yet with UseRenderScale on and
        // SkipEffectivePositioning false the point is still scaled about BaseX,BaseY.
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, Scale, FlipX, FlipY, true, false, SkipEffectivePositioning, 0, 0, 0, 0, UVUseType.None);
    }
    /// <summary>
    /// Tiles the image over Width x Height from the upper left, its texture offset by UVX,UVY pixels.
    /// </summary>
    public bool DrawUVImage(IGameImage Img, int X, int Y, int UVX, int UVY, int Width, int Height, Color DiffuseColor, ShaderType ShaderType = ShaderType.Normal, float RotationDegrees = 0f, bool FlipX = false, bool FlipY = false, bool SkipEffectivePositioning = false)
    {
        // ExtendedTiled makes the full DrawImage use Width/2 and Height/2 as half extents, so the
        // tiled area sets the placement: Width 200 and Height 50 give half extents 100 and 25.
        return DrawPuzzleImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, 1f, FlipX, FlipY, false, false, SkipEffectivePositioning, UVX, UVY, Width, Height, UVUseType.ExtendedTiled);
    }
    /// <summary>
    /// Puzzle lines use ZenmevelLineType.Normal, whose half thickness the inner method multiplies
    /// by 8, so HalfThickness 1 becomes 8 before render scaling.
    /// </summary>
    public bool DrawLineHorizontal(int X1, int X2, int Y, float HalfThickness, Color DiffuseColor)
    {
        return DrawLineHorizontal(X1, X2, Y, ZenmevelLineType.Normal, HalfThickness, DiffuseColor, DrawIn.ScreenUnits, PuzzleLayer);
    }
    /// <summary>
    /// DrawLineVertical also multiplies HalfThickness by 8 for the Normal type.
    /// </summary>
    public bool DrawLineVertical(int X, int Y1, int Y2, float HalfThickness, Color DiffuseColor)
    {
        return DrawLineVertical(X, Y1, Y2, ZenmevelLineType.Normal, HalfThickness, DiffuseColor, DrawIn.ScreenUnits, PuzzleLayer);
    }

    /// <summary>
    /// Screen-pixel draw to PuzzleLayer. FromBase: X,Y are relative to BaseX,BaseY. While
    /// UseRenderScale is on, position and size are scaled by RenderScale about BaseX,BaseY unless
    /// SkipEffectivePositioning.
    /// </summary>
    private bool DrawPuzzleImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float Scale, bool FlipX, bool FlipY, bool FromCenter, bool FromBase,
        bool SkipEffectivePositioning, float UVX, float UVY, float DrawWidth, float DrawHeight, UVUseType UVUseType)
    {
        if (Img == null || Img.CheckIfNeedsToLoad())
            return false; //before the one-shot scale is set, so it cannot leak to the next draw
        // Board-relative coordinates become screen pixels first: BaseX 100 and X 20 give X 120.
        if (FromBase) { X += BaseX; Y += BaseY; }
        bool oldUseRenderScale = UseRenderScale;
        // Scaling about BaseX,BaseY keeps the board origin fixed: BaseX 100, X 120 and RenderScale
        // 0.5 give 100 + round(10) = 110, and Scale 1 becomes 0.5.
        if (UseRenderScale && !SkipEffectivePositioning)
        {
            X = BaseX + Mathf.RoundToInt((X - BaseX) * RenderScale);
            Y = BaseY + Mathf.RoundToInt((Y - BaseY) * RenderScale);
            Scale *= RenderScale;
        }
        // Only a scale other than 1 is handed on, so unscaled draws leave NextXScale and
        // NextYScale as they are.
        if (Scale != 1f)
            NextXScale = NextYScale = Scale;
        // RenderScale is already folded into X, Y and Scale; leaving UseRenderScale on would make
        // the full DrawImage apply RenderScale a second time, to the position about the screen
        // origin and to the size.
        UseRenderScale = false;
        bool result = DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, 0, 1, 1, FlipX, FlipY, UVX, UVY, DrawWidth, DrawHeight, SkipEffectivePositioning, UVUseType,
            FromCenter ? DrawFrom.CenterScreen : DrawFrom.UpperLeftScreen, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, TileType.XY, FadeType.None, PuzzleLayer);
        // Restores the caller's flag so later draws see it unchanged.
        UseRenderScale = oldUseRenderScale;
        return result;
    }
    #endregion

    /// <summary>
    /// Steps run in a fixed order: reject missing or unloaded images, tint, move game units into
    /// screen space, apply diffuse offsets and drop nearly transparent draws, build the scale from
    /// RenderScale and the one-shot scales, place the sprite by its half extents in y-up space,
    /// cull, add the pixel offset, rotate, then queue an entry. False means nothing was queued;
    /// true also comes back when the shader resolves to DontDrawAtAll.
    /// </summary>
    public bool DrawImage(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float XScale, float YScale, bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation Anchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, TileType TileType, FadeType FadeType, DrawLayer Layer)
    {
        // The :1, :2 and :3 color logs show DiffuseColor before the alternative tint, after it,
        // and after the diffuse offsets; the letter tags mark each early exit.
        if (Debug_DrawImage)
            ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:1:" + DiffuseColor, Verbosity.Silent);
        if (Img == null)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:a", Verbosity.Silent);
            return false;
        }
        if (Img.CheckIfNeedsToLoad())
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:b", Verbosity.Silent);
            return false; //not loaded yet - if the whole thing is not loaded, it's not fully prepared, show nothing
        }

        if (!ActuallyDrawImages)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:c", Verbosity.Silent);
            return false;
        }

        // Unity multiplies colors per channel, alpha included, so an alternative with alpha below
        // 1 also fades the image and can push it under the 0.01 cutoff below.
        if (GetUseDiffuseAlternative(Layer))
            DiffuseColor = DiffuseColor * this.DiffuseAlternative;

        if (Debug_DrawImage)
            ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:2:" + DiffuseColor, Verbosity.Silent);

        // Resolved here but acted on only after culling, so an off-screen DontDrawAtAll image
        // returns false while an on-screen one returns true without queuing.
        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject sprite = null;

        sprite = Game.Instance.GetSpriteForImage(Img);

        if (sprite == null)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:e", Verbosity.Silent);
            return false; //no usable representation? Then we'll not draw anything
        }


        // Game-unit positions become screen pixels by subtracting the viewport: ViewportX 500 and
        // X 620 give 120. UpperLeftGameUnits then falls to the default, upper-left case when
        // positioning.
        switch (DrawFrom)
        {
            //these will always be the X and Y of the center, in game coordinates, relative to the entire map
            case DrawFrom.UpperLeftGameUnits:
            case DrawFrom.CenterGameUnits:
            case DrawFrom.BottomCenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
            //these are already in actual screen pixels
            case DrawFrom.CenterScreen:
            case DrawFrom.BottomCenterScreen:
            default:
                break;
        }

        // Offsets come after the alternative tint here; the line methods apply offsets first and
        // the tint second.
        DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

        if (Debug_DrawImage)
            ZenmevelDebugging.ZenmevelDebugLog("DrawImage:color:3:" + DiffuseColor, Verbosity.Silent);

        // Checked after both tint steps, so either can hide the image: any alpha at or below 0.01
        // returns false.
        if (DiffuseColor.a <= 0.01f)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1e", Verbosity.Silent);
            return false; //don't try to draw anything with an alpha of 0
        }

        // A single wrap brings inputs from -360 to 720 into 0 to 360, e.g. 370 becomes 10 and -30
        // becomes 330; the culling test and rotation below work on this range.
        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        Vector3 Scale;
        // Without render scaling or a one-shot scale, the caller's XScale and YScale go straight
        // into the matrix.
        float EffectiveXScale = XScale;
        float EffectiveYScale = YScale;
        // With UseRenderScale the caller's XScale and YScale are replaced, not multiplied, by
        // RenderScale, and the screen-relative X,Y are scaled about the screen origin: RenderScale
        // 0.5 and X 300 give 150.
        if (UseRenderScale)
        {
            EffectiveXScale = RenderScale;
            EffectiveYScale = RenderScale;
            if (UseRenderScaleMultiplier)
            {
                // Pulls the scale toward 1: RenderScale 0.5 with a multiplier of 0.5 gives 1 - 0.5
                // * 0.5 = 0.75; a multiplier of 0 gives 1 and 1 leaves RenderScale.
                EffectiveXScale = 1 - ((1 - EffectiveXScale) * this.RenderScaleMMultiplier);
                EffectiveYScale = 1 - ((1 - EffectiveYScale) * this.RenderScaleMMultiplier);
            }

            X = Mathf.RoundToInt(X * EffectiveXScale);
            Y = Mathf.RoundToInt(Y * EffectiveYScale);
        }
        // Tracks whether the sprite's half extents must be scaled too; it starts true under render
        // scaling and turns true when a one-shot scale is consumed.
        bool ForceUseRenderScale = UseRenderScale;
        // One-shot scales multiply whatever base is in effect: without render scaling XScale 1 and
        // NextXScale 2 give 2, with RenderScale 0.5 they give 1. Setting it back to -1 confines it
        // to this draw.
        if (this.NextXScale >= 0)
        {
            ForceUseRenderScale = true;
            EffectiveXScale = EffectiveXScale * this.NextXScale;
            NextXScale = -1;
        }
        if (this.NextYScale >= 0)
        {
            ForceUseRenderScale = true;
            EffectiveYScale = EffectiveYScale * this.NextYScale;
            NextYScale = -1;
        }

        // With SkipRenderScaleForActualScale the matrix uses the caller's XScale and YScale and
        // the half extents stay unscaled below, while X,Y above were still render-scaled.
        if (SkipRenderScaleForActualScale)
            Scale = new Vector3(XScale, YScale, 1);
        else
            Scale = new Vector3(EffectiveXScale, EffectiveYScale, 1);

        // fixedHalfWidth and fixedHalfHeight are half sizes; the code doubles them wherever a full
        // width or height is needed.
        float effectiveImageSpriteHeight = sprite.fixedHalfHeight;
        float effectiveImageSpriteWidth = sprite.fixedHalfWidth;
        // E.g. fixedHalfWidth 32 and EffectiveXScale 0.5 give 16, so a 64-pixel-wide sprite is
        // placed and culled as 32 wide.
        if (ForceUseRenderScale && !SkipRenderScaleForActualScale)
        {
            effectiveImageSpriteWidth *= EffectiveXScale;
            effectiveImageSpriteHeight *= EffectiveYScale;
        }
        // Checked before the ExtendedTiled override, so a scaled sprite shorter than 2 pixels is
        // dropped even when an explicit draw height is given.
        if (effectiveImageSpriteHeight < 1)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:f", Verbosity.Silent);
            return false;
        }

        // With ExtendedTiled the requested DrawWidth and DrawHeight decide the extents: DrawHeight
        // 50 and EffectiveYScale 0.5 under a forced scale give 12.5. ExtendedStretched keeps the
        // sprite's own extents.
        if (UVUseType == UVUseType.ExtendedTiled)
        {
            //we are manually setting an image size, based on the draw size passed in
            effectiveImageSpriteHeight = DrawHeight / 2f;
            if (ForceUseRenderScale)
                effectiveImageSpriteHeight *= EffectiveYScale;

            effectiveImageSpriteWidth = DrawWidth / 2f;
            if (ForceUseRenderScale)
                effectiveImageSpriteWidth *= EffectiveXScale;
        }

        // Skews are computed before culling because SkewBoundingValues below and the queued Basic
        // or Extended entry read them.
        if (BasicSkews != null)
            BasicSkews.CalculateSkews();


        Vector3 Position;
        // Position is the lower-left corner in y-up space. With ActualHeight 720, X,Y 100,100 and
        // half extents 16: center modes give (84, 604), bottom-center modes (84, 620), and
        // upper-left modes (100, 588).
        switch (DrawFrom)
        {
            //these will always be the X and Y of the center
            case DrawFrom.CenterScreen:
            case DrawFrom.CenterGameUnits:
                Position = new Vector3(X - effectiveImageSpriteWidth, ActualHeight - Y - effectiveImageSpriteHeight, 0);
                break;
            //this will always be the X and Y of the center of the width and the bottom of the height
            case DrawFrom.BottomCenterGameUnits:
            case DrawFrom.BottomCenterScreen:
                Position = new Vector3(X - effectiveImageSpriteWidth, ActualHeight - Y, 0);
                break;
            //these will ALWAYS be the X and Y of the upper left corner
            default:
                Position = new Vector3(X, ActualHeight - Y - (effectiveImageSpriteHeight + effectiveImageSpriteHeight), 0);
                break;
        }

        // Culling is skipped for a draw flagged with DrawNextNoMatterWhat and for turned sprites;
        // after normalization the angle test passes for 0 to 5 and 355 to 360 degrees.
        if (!DrawNextNoMatterWhat)
        {
            //and this is the culling step...
            //if the angle is not close to 0, then we can't easily calculate if a thing is on-screen...
            if ((RotationDegrees >= 355 || (RotationDegrees <= 5 && RotationDegrees >= -5)))
            {
                float CulledX = Position.x;
                float CulledY = Position.y;
                // The far corner is the lower-left corner plus the full width and height.
                float CulledEndX = CulledX + effectiveImageSpriteWidth + effectiveImageSpriteWidth;
                float CulledEndY = CulledY + effectiveImageSpriteHeight + effectiveImageSpriteHeight;
                if (BasicSkews != null)
                    BasicSkews.SkewBoundingValues(ref CulledX, ref CulledY, ref CulledEndX, ref CulledEndY);


                // The box is dropped only when it lies wholly left of, below, right of, or above
                // the screen as given by Game.Instance.ActualWidth and ActualHeight; a box
                // overlapping any edge is kept.
                if ((CulledEndX < 0 || CulledEndY < 0 || CulledX > Game.Instance.ActualWidth || CulledY > Game.Instance.ActualHeight))
                {
                    //we should cull it here, since it's off-screen
                    if (Debug_DrawImage)
                        ZenmevelDebugging.ZenmevelDebugLog("DrawImage:g:" + CulledX + "," + CulledY + "|" + CulledEndX + "," + CulledEndY + "|   " + X + "," + Y, Verbosity.Silent);
                    if (!Debug_DisableCulling)
                        return false;
                }
            }
        }
        // Cleared once culling has been decided; the early returns above leave it set, so it then
        // applies to the next draw instead.
        DrawNextNoMatterWhat = false; //only do this once

        //Okay, now the position is fixed and oriented correctly above here, and that's fed into the position argument of the matrix
        //We use the TRS (Translate, Rotate, Scale) function inside of Matrix4x4 to make this really easy
        Position.x += platformPixelOffset;
        // The half-pixel offset is added after culling, so the cull box uses unshifted
        // coordinates.
        Position.y += platformPixelOffset;

        Quaternion Rotation = Quaternion.identity;
        // RotateAround both moves Position, the lower-left corner, around the pivot and returns
        // the quaternion; TRS then turns the quad about that moved corner, which together turns
        // the sprite about the pivot.
        if (RotationDegrees > 0)
        {
            RotationDegrees = -RotationDegrees; //and to make it the same as normal rotations, they need to be inverted


            switch (Anchor)
            {
                // Pivots: Down is the bottom middle and Up the top middle, each plus
                // RotationOffset; CenterLeft is the middle of the right edge and CenterRight the
                // middle of the left edge; Center and any other anchor use the sprite's center.
                case AnchorLocation.Down:
                    Rotation = RotateAround(new Vector3(Position.x + effectiveImageSpriteWidth + RotationOffset.X, Position.y + RotationOffset.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.Up:
                    Rotation = RotateAround(new Vector3(Position.x + effectiveImageSpriteWidth + RotationOffset.X, Position.y + effectiveImageSpriteHeight + effectiveImageSpriteHeight + RotationOffset.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.CenterLeft:
                    Rotation = RotateAround(new Vector3(Position.x + effectiveImageSpriteWidth + effectiveImageSpriteWidth, Position.y + effectiveImageSpriteHeight, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.CenterRight:
                    Rotation = RotateAround(new Vector3(Position.x, Position.y + effectiveImageSpriteHeight, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.Center:
                    Rotation = RotateAround(new Vector3(Position.x + effectiveImageSpriteWidth, Position.y + effectiveImageSpriteHeight, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                default:
                    Rotation = RotateAround(new Vector3(Position.x + effectiveImageSpriteWidth, Position.y + effectiveImageSpriteHeight, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
            }
        }

        // The pivot equals Position, so RotateAround leaves Position unchanged and only supplies a
        // tilt about the X axis, combined after any Z rotation.
        if (ZRotationDegrees > 0)
        {
            ZRotationDegrees = -ZRotationDegrees; //and to make it the same as normal rotations, they need to be inverted
            if (Rotation != Quaternion.identity)
                Rotation = Rotation * RotateAround(new UnityEngine.Vector3(Position.x, Position.y, Position.z), ref Position, new UnityEngine.Vector3(1, 0, 0), ref ZRotationDegrees);
            else
                Rotation = RotateAround(new UnityEngine.Vector3(Position.x, Position.y, Position.z), ref Position, new UnityEngine.Vector3(1, 0, 0), ref ZRotationDegrees);
        }

        // Returns true so callers treat the draw as handled, though nothing is queued.
        if (FinalShaderType == FinalShaderType.DontDrawAtAll)
        {
            if (Debug_DrawImage)
                ZenmevelDebugging.ZenmevelDebugLog("DrawImage:1g", Verbosity.Silent);
            return true; //error in shaders
        }

        // The queued matrix places the sprite's mesh at Position, turned by Rotation and sized by
        // Scale.
        Matrix4x4 TranslationRotationScale = Matrix4x4.TRS(Position, Rotation, Scale);

        // The entry is requested per layer, so Layer decides which queue the draw joins.
        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree(Layer);

        //and then we can pass these in to the function that's going to delay them for the next render refresh, instead of doing it immediately...
        switch (UVUseType)
        {
            // None passes no flips, skews or UV data.
            case UVUseType.None:
                DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, NextHueShift);
                break;
            // Basic adds FlipX, FlipY and BasicSkews.
            case UVUseType.Basic:
                DelayedRenderer.SetUVUseTypeBasic(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, NextHueShift);
                break;
            // ExtendedTiled passes the draw size, UV offset, TileType and FadeType.
            case UVUseType.ExtendedTiled:
                DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, DrawWidth, DrawHeight, UVX, UVY, NextHueShift, TileType, FadeType);
                break;
            // ExtendedStretched sends the same data but forces TileType.None.
            case UVUseType.ExtendedStretched:
                DelayedRenderer.SetUVUseTypeExtended(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, DrawWidth, DrawHeight, UVX, UVY, NextHueShift, global::TileType.None, FadeType);
                break;
        }
        if (Debug_DrawImage)
        {
            // Storing DrawIndex lets the entry be matched with later logs.
            ZenmevelDebugging.ZenmevelDebugLog("DrawImage:h:" + DelayedRenderer.DrawIndex + ":" + DelayedRenderer.ShouldBeDrawn + ":" + DiffuseColor, Verbosity.Silent);
            Debug_LastDebugDrawnIndex = DelayedRenderer.DrawIndex;
            ZenmevelDebugging.ZenmevelDebugLog("DrawImage:h2:" + Position + ":" + Rotation + ":" + Scale, Verbosity.Silent);
        }
        // Overwritten on each draw, so DebugText shows the most recent draw.
        if (Debug_DrawImage_DebugTextOnly)
        {
            Game.Instance.DebugText = (Position + ":" + Rotation + ":" + Scale);
        }

        return true;
    }

    /// <summary>
    /// The five listed shader types pass through untouched. For any other, when UseDiffuseOffset is
    /// on, DiffuseOffsets is subtracted with 1 - DiffuseOffsetResistance as the third argument, so
    /// resistance 0.25 passes 0.75 and resistance 1 passes 0.
    /// </summary>
    public Color ApplyDiffuseOffsets(Color Diffuse, ShaderType Shader)
    {
        switch (Shader)
        {
            case ShaderType.InverseAdditive:
            case ShaderType.InverseAdditiveWithAlpha:
            case ShaderType.AdditiveAffectsLighting:
            case ShaderType.NormalAffectsLighting:
            case ShaderType.NormalImmuneToDiffuseOffsets:
                break;
            default:
                if (UseDiffuseOffset)
                {
                    Diffuse = ColorMath.SubtractColors(Diffuse, DiffuseOffsets, 1 - DiffuseOffsetResistance);
                }
                break;
        }
        return Diffuse;
    }

    /// <summary>
    /// Rotates the position around the given point and returns the rotation used
    /// </summary>
    /// <param name="point"></param>
    /// <param name="position"></param>
    /// <param name="axis"></param>
    /// <param name="angle"></param>
    /// <returns></returns>
    public Quaternion RotateAround(Vector3 point, ref Vector3 position, Vector3 axis, ref float angle)
    {
        Quaternion q1 = Quaternion.AngleAxis(angle, axis);
        // Offsets position from the pivot, rotates that vector and adds it back. E.g. pivot
        // (10,10), position (0,10), angle 90 about the Z axis: (-10,0) becomes (0,-10), so
        // position ends at (10,0).
        Vector3 v1 = position - point;
        v1 = q1 * v1;
        position = point + v1;
        return q1;
    }
    #region scaled
    /// <summary>
    /// Forwards with no flips, UVUseType.None, AnchorLocation.Center and no skews.
    /// </summary>
    public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, DrawFrom DrawFrom, DrawLayer Layer)
    {
        return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, Scale, false, false,false, UVUseType.None, DrawFrom, AnchorLocation.Center, ZenmevelPoint.ZeroZeroPoint, null, Layer);
    }
    /// <summary>
    /// Uses UVUseType.Basic so the flips reach the queued entry.
    /// </summary>
    public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, bool FlipX, bool FlipY, bool SkipEffectivePositioning, DrawFrom DrawFrom, AnchorLocation RotationAnchor, DrawLayer Layer)
    {
        return DrawImageScaled(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, Scale, FlipX, FlipY, SkipEffectivePositioning, UVUseType.Basic, DrawFrom, RotationAnchor, ZenmevelPoint.ZeroZeroPoint, null, Layer);
    }

    /// <summary>
    /// A second pipeline for uniform scales. Unlike the full DrawImage, render scale multiplies
    /// Scale instead of replacing it, UseRenderScaleMultiplier and the one-shot fields are not
    /// read, culling runs at any rotation, and there is no minimum height check.
    /// </summary>
    public bool DrawImageScaled(IGameImage Img, int X, int Y, Color DiffuseColor, ShaderType ShaderType, float RotationDegrees, float ZRotationDegrees, float Scale, bool FlipX, bool FlipY, bool SkipEffectivePositioning, UVUseType UVUseType, DrawFrom DrawFrom, AnchorLocation RotationAnchor, ZenmevelPoint RotationOffset, IZenmevelSkews BasicSkews, DrawLayer Layer)
    {
        // Scale 1 hands the whole draw to the full DrawImage, so only then do the one-shot scales
        // and DrawNextNoMatterWhat apply.
        if (Scale == 1)
            return DrawImage(Img, X, Y, DiffuseColor, ShaderType, RotationDegrees, ZRotationDegrees, FlipX, FlipY, 0, 0, 0, 0, SkipEffectivePositioning, UVUseType, DrawFrom, RotationAnchor, RotationOffset, BasicSkews, Layer);

        // Zero and negative scales are rejected before any loading checks.
        if (Scale <= 0)
            return false; //don't bother drawing a null scale

        if (Img == null)
            return false;
        if (Img.CheckIfNeedsToLoad())
            return false; //not loaded yet - if the whole thing is not loaded, it's not fully prepared, show nothing

        if (!ActuallyDrawImages)
            return false;

        if (GetUseDiffuseAlternative(Layer))
            DiffuseColor = DiffuseColor * this.DiffuseAlternative;

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject sprite = null;

        sprite = Game.Instance.GetSpriteForImage(Img);

        if (sprite == null)
            return false; //no usable representation? Then we'll not draw anything

        switch (DrawFrom)
        {
            //these will always be the X and Y of the center, in game coordinates, relative to the entire map
            case DrawFrom.UpperLeftGameUnits:
            case DrawFrom.CenterGameUnits:
            case DrawFrom.BottomCenterGameUnits:
                X -= Game.Instance.ViewportX;
                Y -= Game.Instance.ViewportY;
                break;
            //these are already in actual screen pixels
            case DrawFrom.CenterScreen:
            case DrawFrom.BottomCenterScreen:
            default:
                break;
        }

        DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

        if (DiffuseColor.a <= 0.01f)
            return false; //don't try to draw anything with an alpha of 0
        if (RotationDegrees > 360)
            RotationDegrees -= 360;
        if (RotationDegrees < 0)
            RotationDegrees += 360;

        // Half extents scaled by Scale: fixedHalfWidth 32 and Scale 1.5 give 48.
        float ScalingXScaling = sprite.fixedHalfWidth * Scale;
        float ScalingYScaling = sprite.fixedHalfHeight * Scale;
        Vector3 ScreenRenderScaling;
        // With RenderScale 0.5 the 48 becomes 24, X 300 becomes 150 and the matrix scale is 0.75;
        // with SkipRenderScaleForActualScale the half extents stay 48 and the matrix uses 1.5
        // while X,Y are still scaled.
        if (UseRenderScale)
        {
            if (!SkipRenderScaleForActualScale)
            {
                ScalingXScaling *= RenderScale;
                ScalingYScaling *= RenderScale;
            }
            X = Mathf.RoundToInt(X * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);

            if (SkipRenderScaleForActualScale)
                ScreenRenderScaling = new Vector3(Scale, Scale, 1);
            else
                ScreenRenderScaling = new Vector3(RenderScale * Scale, RenderScale * Scale, 1);
        }
        else
            ScreenRenderScaling = new Vector3(Scale, Scale, 1);

        // Computed before the cull box uses them, as in the full DrawImage.
        if (BasicSkews != null)
            BasicSkews.CalculateSkews();

        Vector3 Position;
        // Same placement as the full DrawImage, using the scaled half extents.
        switch (DrawFrom)
        {
            //these will always be the X and Y of the center
            case DrawFrom.CenterScreen:
            case DrawFrom.CenterGameUnits:
                Position = new Vector3(X - ScalingXScaling, ActualHeight - Y - ScalingYScaling, 0);
                break;
            //this will always be the X and Y of the center of the width and the bottom of the height
            case DrawFrom.BottomCenterGameUnits:
            case DrawFrom.BottomCenterScreen:
                Position = new Vector3(X - ScalingXScaling, ActualHeight - Y, 0);
                break;
            //these will ALWAYS be the X and Y of the upper left corner
            default:
                Position = new Vector3(X, ActualHeight - Y - (ScalingYScaling + ScalingYScaling), 0);
                break;
        }

        //and this is the culling step...
        {
            {
                // The unrotated box is culled whatever the rotation.
                float CulledX = Position.x;
                float CulledY = Position.y;
                float CulledEndX = CulledX + ScalingXScaling + ScalingXScaling;
                float CulledEndY = CulledY + ScalingYScaling + ScalingYScaling;
                if (BasicSkews != null)
                    BasicSkews.SkewBoundingValues(ref CulledX, ref CulledY, ref CulledEndX, ref CulledEndY);


                if ((CulledEndX < 0 || CulledEndY < 0 || CulledX > Game.Instance.ActualWidth || CulledY > Game.Instance.ActualHeight))
                {
                    //we should cull it here, since it's off-screen
                    if (Debug_DrawImage)
                        ZenmevelDebugging.ZenmevelDebugLog("DrawImage:g:" + CulledX + "," + CulledY + "|" + CulledEndX + "," + CulledEndY + "|   " + X + "," + Y, Verbosity.Silent);
                    if (!Debug_DisableCulling)
                        return false;
                }
            }
        }

        //Okay, now the position is fixed and oriented correctly above here, and that's fed into the position argument of the matrix
        //We use the TRS (Translate, Rotate, Scale) function inside of Matrix4x4 to make this really easy
        Position.x += platformPixelOffset;
        Position.y += platformPixelOffset;

        Quaternion Rotation = Quaternion.identity;
        // Rotation, pivots and anchor handling match the full DrawImage, using the scaled half
        // extents.
        if (RotationDegrees > 0)
        {
            RotationDegrees = -RotationDegrees; //and to make it the same as normal rotations, they need to be inverted


            switch (RotationAnchor)
            {
                case AnchorLocation.Down:
                    Rotation = RotateAround(new Vector3(Position.x + ScalingXScaling + RotationOffset.X, Position.y + RotationOffset.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.Up:
                    Rotation = RotateAround(new Vector3(Position.x + ScalingXScaling + RotationOffset.X, Position.y + ScalingYScaling + ScalingYScaling + RotationOffset.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.CenterLeft:
                    Rotation = RotateAround(new Vector3(Position.x + ScalingXScaling + ScalingXScaling, Position.y + ScalingYScaling, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.CenterRight:
                    Rotation = RotateAround(new Vector3(Position.x, Position.y + ScalingYScaling, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                case AnchorLocation.Center:
                    Rotation = RotateAround(new Vector3(Position.x + ScalingXScaling, Position.y + ScalingYScaling, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
                default:
                    Rotation = RotateAround(new Vector3(Position.x + ScalingXScaling, Position.y + ScalingYScaling, Position.z), ref Position, new Vector3(0, 0, 1), ref RotationDegrees);
                    break;
            }
        }
        if (ZRotationDegrees > 0)
        {
            ZRotationDegrees = -ZRotationDegrees; //and to make it the same as normal rotations, they need to be inverted
            if (Rotation != Quaternion.identity)
                Rotation = Rotation * RotateAround(new UnityEngine.Vector3(Position.x, Position.y, Position.z), ref Position, new UnityEngine.Vector3(1, 0, 0), ref ZRotationDegrees);
            else
                Rotation = RotateAround(new UnityEngine.Vector3(Position.x, Position.y, Position.z), ref Position, new UnityEngine.Vector3(1, 0, 0), ref ZRotationDegrees);
        }


        // Returns true without queuing, as in the full DrawImage, after culling has already run.
        if (FinalShaderType == FinalShaderType.DontDrawAtAll)
            return true; //error?

        // ScreenRenderScaling is uniform in X and Y.
        Matrix4x4 TranslationRotationScale = Matrix4x4.TRS(Position, Rotation, ScreenRenderScaling);

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree(Layer);

        //and then we can pass these in to the function that's going to delay them for the next render refresh, instead of doing it immediately...

        switch (UVUseType)
        {
            case UVUseType.None:
                DelayedRenderer.SetUVUseTypeNone(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, NextHueShift);
                break;
            case UVUseType.Basic:
                DelayedRenderer.SetUVUseTypeBasic(Img.ID, Img, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, FlipX, FlipY, BasicSkews, NextHueShift);
                break;
        }

        return true;
    }
    #endregion
    #endregion


    #region text
    /// <summary>
    /// Gets the appropriate GUIStyle for the specified font type
    /// </summary>
    /// <param name="Type"></param>
    /// <returns>null if no appropriate style exists</returns>
    public static GUIStyle GetGUIStyle(FontType Type)
    {
        // Styles are read from MainCameraLogic.Instance on each call; an unlisted FontType leaves
        // Returner null.
        GUIStyle Returner = null;
        switch (Type)
        {
            case FontType.LightNormal:
                Returner = MainCameraLogic.Instance.StyleLightNormal;
                break;
            case FontType.LightNormalNowrap:
                Returner = MainCameraLogic.Instance.StyleLightNormalNowrap;
                break;
            case FontType.LightSmall:
                Returner = MainCameraLogic.Instance.StyleLightSmall;
                break;
            case FontType.BlackSemiSmall:
                Returner = MainCameraLogic.Instance.StyleBlackSemiSmall;
                break;
            case FontType.BlackSemiTiny:
                Returner = MainCameraLogic.Instance.StyleBlackSemiTiny;
                break;
            case FontType.ChatText:
                Returner = MainCameraLogic.Instance.StyleChatText;
                break;
            case FontType.BlackSmall:
                Returner = MainCameraLogic.Instance.StyleBlackSmall;
                break;
            case FontType.BlackTiny:
                Returner = MainCameraLogic.Instance.StyleBlackTiny;
                break;
            case FontType.BlackNormal:
                Returner = MainCameraLogic.Instance.StyleBlackNormal;
                break;
            case FontType.BlackMedium:
                Returner = MainCameraLogic.Instance.StyleBlackMedium;
                break;
            case FontType.BlackBig:
                Returner = MainCameraLogic.Instance.StyleBlackBig;
                break;
        }

        return Returner;
    }

    /// <summary>
    /// The style text of the given font is measured and drawn with; a font whose style the camera
    /// has not been given falls back to the skin's label style.
    /// </summary>
    private static GUIStyle GetGUIStyleOrLabel(FontType Type)
    {
        return GetGUIStyle(Type) ?? GUI.skin.label;
    }
    /// <summary>
    /// One shared GUIContent whose text is overwritten by each measurement, so measuring creates no
    /// content object.
    /// </summary>
    private static readonly GUIContent measureContent = new GUIContent();

    /// <summary>
    /// The measured size includes the border on both sides, e.g. 40x16 text with offset 2 gives 44x20.
    /// </summary>
    public ZenmevelSize MeasureGUIText(string Text, FontType Type, int BorderOffset)
    {
        // Null is measured as empty text, giving the empty size plus twice the border.
        measureContent.text = Text ?? string.Empty;
        Vector2 size = GetGUIStyleOrLabel(Type).CalcSize(measureContent);
        // Sizes round up: a measured width of 40.2 becomes 41 before the border is added.
        return ZenmevelSize.Create(Mathf.CeilToInt(size.x) + BorderOffset * 2, Mathf.CeilToInt(size.y) + BorderOffset * 2);
    }

    /// <summary>
    /// As above, with the text wrapped at MaxWidth: the width is at most MaxWidth plus the border.
    /// </summary>
    public ZenmevelSize MeasureGUIText(string Text, int MaxWidth, FontType Type, int BorderOffset)
    {
        measureContent.text = Text ?? string.Empty;
        GUIStyle style = GetGUIStyleOrLabel(Type);
        // Natural width 300 with MaxWidth 200 wraps at 200 and CalcHeight gives the wrapped
        // height; text narrower than MaxWidth keeps its own width.
        float width = Mathf.Min(style.CalcSize(measureContent).x, MaxWidth);
        float height = style.CalcHeight(measureContent, width);
        return ZenmevelSize.Create(Mathf.CeilToInt(width) + BorderOffset * 2, Mathf.CeilToInt(height) + BorderOffset * 2);
    }

    /// <summary>
    /// Outline offset of 1 pixel.
    /// </summary>
    public void DrawGUITextBordered(string Text, int X, int Y, int Width, int Height, Color InnerColor, Color OuterColor, FontType Type, bool IncludeCorners)
    {
        DrawGUITextBorderedOffset(Text, X, Y, Width, Height, InnerColor, OuterColor, Type, IncludeCorners, 1);
    }

    /// <summary>
    /// Only valid within OnGUI. The outline is the text in OuterColor at Offset pixels left, right,
    /// up and down (and diagonally when IncludeCorners), with the InnerColor text on top.
    /// </summary>
    public void DrawGUITextBorderedOffset(string Text, int X, int Y, int Width, int Height, Color InnerColor, Color OuterColor, FontType Type, bool IncludeCorners, int Offset)
    {
        // The style object is shared with other GUI code, so its textColor is changed only for
        // these labels and restored at the end.
        GUIStyle style = GetGUIStyleOrLabel(Type);
        Color oldColor = style.normal.textColor;
        style.normal.textColor = OuterColor;
        // dx and dy step through -Offset, 0 and Offset, giving 4 outline copies or 8 with
        // IncludeCorners. The Offset > 0 test stops the loop when Offset is 0, where dx += 0 would
        // never end, and skips the outline for negative offsets.
        for (int dx = -Offset; Offset > 0 && dx <= Offset; dx += Offset)
            for (int dy = -Offset; dy <= Offset; dy += Offset)
                if ((dx != 0 || dy != 0) && (IncludeCorners || dx == 0 || dy == 0))
                    GUI.Label(new Rect(X + dx, Y + dy, Width, Height), Text, style);
        // Drawn after the outline so the inner text sits on top.
        style.normal.textColor = InnerColor;
        GUI.Label(new Rect(X, Y, Width, Height), Text, style);
        style.normal.textColor = oldColor;
    }

    /// <summary>
    /// While UseRenderScale is on, the text is scaled by RenderScale around BaseX,BaseY (the
    /// origin of the board being drawn), like the board's images.
    /// </summary>
    public void DrawGUITextBorderedPossiblyScaledFromBase(string Text, int X, int Y, int Width, int Height, Color InnerColor, Color OuterColor, FontType Type, bool IncludeCorners = false)
    {
        // GUIUtility.ScaleAroundPivot changes GUI.matrix, so the old matrix is saved and put back;
        // RenderScale 0.5, BaseX 100 and X 140 put the text at 120.
        Matrix4x4 oldMatrix = GUI.matrix;
        if (UseRenderScale && RenderScale != 1f)
            GUIUtility.ScaleAroundPivot(new Vector2(RenderScale, RenderScale), new Vector2(BaseX, BaseY));
        DrawGUITextBorderedOffset(Text, X, Y, Width, Height, InnerColor, OuterColor, Type, IncludeCorners, 1);
        GUI.matrix = oldMatrix;
    }

    /// <summary>
    /// Origin of the board being drawn, set by GameDisplay before each board.
    /// </summary>
    public int BaseX, BaseY;

    /// <summary>
    /// "Raw" text may be queued outside OnGUI: it goes through DelayedGUIText and is drawn by
    /// DelayedGUIText.RenderAll in the next OnGUI.
    /// </summary>
    public void DrawRawText(string Text, int X, int Y, Color TextColor, FontType Type)
    {
        // Measured with no border so the queued box matches the text itself.
        ZenmevelSize size = MeasureGUIText(Text, Type, 0);
        DelayedGUIText.GetNextFree().SetTextToDisplay(Text, X, Y, size.Width, size.Height, TextColor, Type, -1);
    }

    /// <summary>
    /// Outline copies are queued first at 1-pixel offsets, 4 or 8 of them, then the inner text.
    /// </summary>
    public void DrawRawTextBordered(string Text, int X, int Y, Color InnerColor, Color OuterColor, FontType Type, bool IncludeCorners, bool SkipEffectivePositioning)
    {
        for (int dx = -1; dx <= 1; dx++)
            for (int dy = -1; dy <= 1; dy++)
                if ((dx != 0 || dy != 0) && (IncludeCorners || dx == 0 || dy == 0))
                    DrawRawText(Text, X + dx, Y + dy, OuterColor, Type);
        DrawRawText(Text, X, Y, InnerColor, Type);
    }

    /// <summary>
    /// The position is scaled by RenderScale from BaseX,BaseY while UseRenderScale is on, unless
    /// SkipEffectivePositioning.
    /// </summary>
    public void DrawRawTextBorderedPossiblyScaledFromBase(string Text, int X, int Y, Color InnerColor, Color OuterColor, FontType Type, bool IncludeCorners = false, bool SkipEffectivePositioning = false)
    {
        // BaseX 100, X 140 and RenderScale 0.5 give 120; the text size itself is not scaled.
        if (UseRenderScale && !SkipEffectivePositioning)
        {
            X = BaseX + Mathf.RoundToInt((X - BaseX) * RenderScale);
            Y = BaseY + Mathf.RoundToInt((Y - BaseY) * RenderScale);
        }
        DrawRawTextBordered(Text, X, Y, InnerColor, OuterColor, Type, IncludeCorners, SkipEffectivePositioning);
    }

    /// <summary>
    /// CharacterSize is in pixels and becomes a scale of the font's PixelSize: 16 over a 32-pixel
    /// font gives 0.5. A missing font measures as ZeroZeroInstance.
    /// </summary>
    public ZenmevelSize MeasureSpriteText(string Text, BitmapFontType Type, float CharacterSize)
    {
        if (Text == null)
            Text = string.Empty;

        SpriteFont Font = SpriteFont.GetFont(Type);
        if (Font == null)
            return ZenmevelSize.ZeroZeroInstance;

        float EffectiveLineHeight;
        float EffectiveCharacterScale = CharacterSize / Font.PixelSize;
        // The line height comes back through the out parameter; both results round up to whole
        // pixels.
        float EffectiveTextWidth = Font.GetWidthAndHeight(Text, EffectiveCharacterScale, out EffectiveLineHeight, true);

        return ZenmevelSize.Create(Mathf.CeilToInt(EffectiveTextWidth), Mathf.CeilToInt(EffectiveLineHeight));
    }

    /// <summary>
    /// Text is passed by ref to the font's wrap routine, so the caller gets back the text as that
    /// routine leaves it, along with its size when wrapped at MaxWidth.
    /// </summary>
    public ZenmevelSize MeasureAndWordWrapSpriteText(ref string Text, float MaxWidth, BitmapFontType Type, float CharacterSize)
    {
        if (Text == null)
            Text = string.Empty;

        SpriteFont Font = SpriteFont.GetFont(Type);
        if (Font == null)
            return ZenmevelSize.ZeroZeroInstance;

        float EffectiveLineHeight;
        float EffectiveCharacterScale = CharacterSize / Font.PixelSize;
        float EffectiveTextWidth = Font.GetWidthAndHeightAndWordwrap(ref Text, EffectiveCharacterScale, out EffectiveLineHeight, true, MaxWidth);

        return ZenmevelSize.Create(Mathf.CeilToInt(EffectiveTextWidth), Mathf.CeilToInt(EffectiveLineHeight));
    }

    /// <summary>
    /// KeepOnscreen off.
    /// </summary>
    public void DrawSpriteTextAutosized(string Text, int X, int Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color DiffuseColor, BitmapFontType Type, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType FadeType, Sprite9PartMeshDefinition Def, DrawLayer Layer)
    {
        DrawSpriteTextAutosized(Text, X, Y, MaxWidth, PaddingX, PaddingY, Anchor, DiffuseColor, Type, CharacterSize, DrawIn, FadeType, false, Def, Layer);
    }
    /// <summary>
    /// Wraps, anchors and optionally clamps the text, culls it, scales the character size for game
    /// units, fades the color, queues the text and, when Def is given, queues a padded nine-part
    /// background after it.
    /// </summary>
    public void DrawSpriteTextAutosized(string Text, int X, int Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color DiffuseColor, BitmapFontType Type, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType FadeType, bool KeepOnscreen, Sprite9PartMeshDefinition Def, DrawLayer Layer)
    {
        // Game units go through Game.Instance.PointToCursor before anchoring, so everything below
        // works in screen pixels.
        if (DrawIn == DrawIn.GameUnits)
        {
            ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
            X = P.X;
            Y = P.Y;
        }
        // Wrapping happens before anchoring so the offsets use the wrapped size, and the wrapped
        // text is what gets queued.
        ZenmevelSize TextSize = MeasureAndWordWrapSpriteText(ref Text, MaxWidth, Type, CharacterSize);

        // Vertical anchoring with Height 40 and Y 100: the Up anchors give 60, so Y is the bottom
        // edge; Center, Left, Right, CenterLeft and CenterRight give 80; other anchors keep Y as
        // the top edge.
        switch(Anchor)
        {
            case AnchorLocation.Up:
            case AnchorLocation.UpLeft:
            case AnchorLocation.UpRight:
                Y -= TextSize.Height;
                break;

            case AnchorLocation.Center:
            case AnchorLocation.Left:
            case AnchorLocation.Right:
            case AnchorLocation.CenterLeft:
            case AnchorLocation.CenterRight:
                Y -= TextSize.Height / 2;
                break;
        }
        // Horizontal anchoring uses integer halves and quarters: with Width 80, CenterLeft moves X
        // by 20, Center, Up and Down by 40, CenterRight by 60, and the Right anchors by 80; other
        // anchors keep X as the left edge.
        switch(Anchor)
        {
            case AnchorLocation.CenterLeft:
                X -= TextSize.Width / 4;
                break;
            
            case AnchorLocation.Center:
            case AnchorLocation.Up:
            case AnchorLocation.Down:
                X -= TextSize.Width / 2;
                break;

            case AnchorLocation.CenterRight:
                X -= (TextSize.Width / 2) + (TextSize.Width / 4);
                break;

            case AnchorLocation.Right:
            case AnchorLocation.UpRight:
            case AnchorLocation.DownRight:
                X -= TextSize.Width;
                break;
        }

        // The right and bottom clamps run first, so text larger than the screen ends at X or Y 0.
        if(KeepOnscreen)
        {
            if(X + TextSize.Width > Game.Instance.ActualWidth)
                X = Game.Instance.ActualWidth - TextSize.Width;
            if(X < 0)
                X = 0;

            if(Y + TextSize.Height > Game.Instance.ActualHeight)
                Y = Game.Instance.ActualHeight - TextSize.Height;
            if(Y < 0)
                Y = 0;
        }

        // Dropped only when wholly outside the screen.
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -TextSize.Width || Y < -TextSize.Height)
            return; //if it's offscreen, don't bother with it

        // TextAlpha below 1 scales alpha, e.g. alpha 0.8 and TextAlpha 0.5 give 0.4.
        if (TextAlpha < 1)
            DiffuseColor.a = DiffuseColor.a * TextAlpha;

        float CharacterScaling = 1;
        // Only game-unit text follows render scaling, with the same multiplier rule as images:
        // RenderScale 0.5 and multiplier 0.5 turn CharacterSize 16 into 12.
        if (UseRenderScale && DrawIn == DrawIn.GameUnits)
        {
            CharacterScaling = RenderScale;
            if (UseRenderScaleMultiplier)
                CharacterScaling = 1 - ((1 - CharacterScaling) * RenderScaleMMultiplier);
            CharacterSize *= CharacterScaling;
        }

        // The fade is applied after TextAlpha, on the already reduced color.
        DiffuseColor = NonWindowFadeDisplayTypeData.Fade(FadeType, DiffuseColor);

        // The queued box gets this large size in place of the measured one, since the text is
        // already wrapped at MaxWidth.
        const int ArbitraryWrapCount = 100000;
        float PlatformPixelOffsets = platformPixelOffset;

        // Unlike image draws, X,Y are not flipped by ActualHeight here; only the platform offset
        // is added.
        float CorrectedStartX = X + PlatformPixelOffsets;
        float CorrectedStartY = Y + PlatformPixelOffsets;

        DelayedSpriteText DelayedSpriteText = DelayedSpriteText.GetNextFree(Layer);

        DelayedSpriteText.SetTextToDisplay(Text, CorrectedStartX, CorrectedStartY, ArbitraryWrapCount, ArbitraryWrapCount, CharacterSize, DiffuseColor, Type, SpriteText.Alignment_Type.Left);
        
        // The background is padded, then grown again by the definition's borders: text 80x20 at
        // 100,50 with padding 4,2 gives 96,48 and 88x24 before Draw9PartSprite applies the
        // borders. It is drawn in screen units since X,Y were converted above.
        if(Def != null)
        {
            X -= PaddingX;
            Y -= PaddingY;
            TextSize.Width += PaddingX + PaddingX;
            TextSize.Height += PaddingY + PaddingY;
            Draw9PartSprite(Def, X, Y, TextSize.Width, TextSize.Height, true,
                DrawIn.ScreenUnits, NonWindowFadeDisplayTypeData.Fade(FadeType, ColorMath.White), Layer);
        }
    }
    
    /// <summary>
    /// A 10000 by 10000 box with left alignment.
    /// </summary>
    public void DrawSpriteText(string Text, int X, int Y, float CharacterSize, Color DiffuseColor, BitmapFontType Type, DrawIn DrawIn, DrawLayer Layer)
    {
        DrawSpriteText(Text, X, Y, 10000, 10000, CharacterSize, DiffuseColor, Type, SpriteText.Alignment_Type.Left, DrawIn, Layer);
    }

    public void DrawSpriteText(string Text, int X, int Y, int Width, int Height, float CharacterSize, Color DiffuseColor, BitmapFontType Type, DrawIn DrawIn, DrawLayer Layer)
    {
        DrawSpriteText(Text, X, Y, Width, Height, CharacterSize, DiffuseColor, Type, SpriteText.Alignment_Type.Left, DrawIn, Layer);
    }

    public void DrawSpriteText(string Text, int X, int Y, float CharacterSize, Color DiffuseColor, BitmapFontType Type, SpriteText.Alignment_Type Alignment, DrawIn DrawIn, DrawLayer Layer)
    {
        DrawSpriteText(Text, X, Y, 10000, 10000, CharacterSize, DiffuseColor, Type, Alignment, DrawIn, Layer);
    }

    /// <summary>
    /// No measuring or anchoring: X,Y is the box origin and Width, Height drive both the queued box
    /// and the cull test, so with the 10000 defaults text is culled on the left or top only past
    /// -10000.
    /// </summary>
    public void DrawSpriteText(string Text, int X, int Y, int Width, int Height, float CharacterSize, Color DiffuseColor, BitmapFontType Type, SpriteText.Alignment_Type Alignment, DrawIn DrawIn, DrawLayer Layer)
    {
        if (DrawIn == DrawIn.GameUnits)
        {
            ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
            X = P.X;
            Y = P.Y;
        }
        if (X > Game.Instance.ActualWidth || Y > Game.Instance.ActualHeight || X < -Width || Y < -Height)
            return; //if it's offscreen, don't bother with it

        if (TextAlpha < 1)
            DiffuseColor.a = DiffuseColor.a * TextAlpha;

        // Same game-unit character scaling as DrawSpriteTextAutosized.
        float CharacterScaling = 1;
        if (UseRenderScale && DrawIn == DrawIn.GameUnits)
        {
            CharacterScaling = RenderScale;
            if (UseRenderScaleMultiplier)
                CharacterScaling = 1 - ((1 - CharacterScaling) * RenderScaleMMultiplier);
            CharacterSize *= CharacterScaling;
        }

        float PlatformPixelOffsets = platformPixelOffset;

        float CorrectedStartX = X + PlatformPixelOffsets;
        float CorrectedStartY = Y + PlatformPixelOffsets;

        DelayedSpriteText DelayedSpriteText = DelayedSpriteText.GetNextFree(Layer);

        DelayedSpriteText.SetTextToDisplay(Text, CorrectedStartX, CorrectedStartY, Width, Height, CharacterSize, DiffuseColor, Type, Alignment);
    }
    #endregion

    #region misc objects

    /// <summary>
    /// Queues a nine-part sprite whose X,Y is the top-left corner in screen or game units; Y is
    /// flipped to the bottom edge in y-up space.
    /// </summary>
    public void Draw9PartSprite(Sprite9PartMeshDefinition Def, int X, int Y, int Width, int Height, bool AutoOffsetForBorders, DrawIn DrawIn, Color DiffuseColor, DrawLayer Layer)
    {
        if (Def == null || Def.Image == null)
            return;

        // A missing texture starts loading unless loading already failed; the sprite can appear on
        // a later call, not this one.
        if (Def.Image.Texture == null)
        {
            if (!Def.Image.FailedToLoad)
                Def.Image.QueueForLoading();
            return;
        }

        if (!ActuallyDrawImages)
            return;

        // Zero-size textures are skipped.
        if (Def.Image.Texture.width <= 0 || Def.Image.Texture.height <= 0)
            return;

        // X 100 with BorderLeft 8 becomes 92, and Width 50 with borders 8 and 8 becomes 66, so the
        // borders sit outside the requested area.
        if (AutoOffsetForBorders)
        {
            X -= Def.BorderLeft;
            Y -= Def.BorderTop;
            Width += Def.BorderLeft + Def.BorderRight;
            Height += Def.BorderTop + Def.BorderBottom;
        }

        // Game-unit points go through PointToCursor after the border expansion.
        if (DrawIn == DrawIn.GameUnits)
        {
            ZenmevelPoint P = Game.Instance.PointToCursor(X, Y);
            X = P.X;
            Y = P.Y;
        }
        // Flips to y-up using Game.Instance.ActualHeight: with 720, Y 100 and Height 66, Y becomes
        // 554, the bottom edge.
        Y = Game.Instance.ActualHeight - (Y + Height);

        float PlatformPixelOffsets = platformPixelOffset;

        float CorrectedStartX = X + PlatformPixelOffsets;
        float CorrectedStartY = Y + PlatformPixelOffsets;

        Delayed9PartSprite DelayedText = Delayed9PartSprite.GetNextFree(Layer);

        DelayedText.Set9PartMeshToDisplay(Def, CorrectedStartX, CorrectedStartY, Width, Height, DiffuseColor);
    }


    /// <summary>
    /// Normal line type and shader, no UV data, and the points may be swapped.
    /// </summary>
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
    {
        return DrawLineAngled(P1X, P1Y, P2X, P2Y, ZenmevelLineType.Normal, FullThickness, DiffuseColor, ShaderType.Normal, null, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
    }
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, ZenmevelLineType LineType, float FullThickness, Color DiffuseColor, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
    {
        return DrawLineAngled(P1X, P1Y, P2X, P2Y, LineType, FullThickness, DiffuseColor, ShaderType.Normal, null, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
    }
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer)
    {
        return DrawLineAngled(P1X, P1Y, P2X, P2Y, ZenmevelLineType.Normal, FullThickness, DiffuseColor, ShaderType, OverridingImage, 0, 0, UVUseType.None, DrawIn, false, false, Anchor, Layer);
    }
    /// <summary>
    /// Draws a thick line between two points as one rotated quad: pick the pattern, convert and
    /// scale the points, order them, shift both sideways by half the thickness, then rotate about
    /// the anchor and queue.
    /// </summary>
    public bool DrawLineAngled(float P1X, float P1Y, float P2X, float P2Y, ZenmevelLineType LineType, float FullThickness, Color DiffuseColor, ShaderType ShaderType, IGameImage OverridingImage, float UVX, float UVY, UVUseType UVUseType, DrawIn DrawIn, bool DisallowPointFlipping, bool FlipWhenGoingSouth, AnchorLocation Anchor, DrawLayer Layer)
    {
        IGameImage Pattern;
        if (OverridingImage != null)
            Pattern = OverridingImage;
        else
        {
            // Without an OverridingImage the pattern depends on LineType and so does the
            // thickness: Normal multiplies it by 8 and Dotted divides it by 4; an overriding image
            // keeps the given thickness.
            switch (LineType)
            {
                case ZenmevelLineType.Normal:
                    Pattern = imgLine;
                    FullThickness *= 8;
                    break;
                case ZenmevelLineType.Basic:
                    Pattern = imgBasicLine;
                    break;
                case ZenmevelLineType.Dotted:
                    Pattern = imgDottedLine;
                    FullThickness /= 4;
                    break;
                default:
                    Pattern = null;
                    break;
            }

        }

        if (Pattern == null)
            return false;

        // Unlike the horizontal and vertical lines, loading is left to CheckIfNeedsToLoad.
        if (Pattern.CheckIfNeedsToLoad())
            return false;

        if (!ActuallyDrawImages)
            return false;

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject sprite = null;
         
            sprite = Game.Instance.GetSpriteForImage(Pattern);

        if (sprite == null)
            return false; //no usable representation? Then we'll not draw anything

        //these will always be in game coordinates, relative to the entire map
        if (DrawIn == DrawIn.GameUnits)
        {
            // Game-unit points become screen-relative by subtracting the viewport.
            P1X -= Game.Instance.ViewportX;
            P1Y -= Game.Instance.ViewportY;
            P2X -= Game.Instance.ViewportX;
            P2Y -= Game.Instance.ViewportY;
        }
        // Under render scaling thickness and points scale together: RenderScale 0.5 turns
        // FullThickness 8 into 4 and P1X 300 into 150.
        if (UseRenderScale)
        {
            FullThickness *= RenderScale;
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        }
        else if (DrawIn == DrawIn.GameUnits)
        {
            // Game-unit points are scaled by RenderScale even when UseRenderScale is off, while
            // the thickness is left as given.
            P1X *= RenderScale;
            P1Y *= RenderScale;
            P2X *= RenderScale;
            P2Y *= RenderScale;
        }

        // Tested after the type and render scaling, e.g. a Dotted line of 0.5 drops to 0.125 and
        // is rejected.
        if (FullThickness < 0.2f)
            return false; //it's a zero-width line or less...

        // Diffuse offsets come before the alternative tint applied further down.
        DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

        bool CounterRotationNeeded = false; //the line may have issues going from left-to-right, so we rotate it 180 degrees instead
        if (!DisallowPointFlipping)
        {
            // Unless disallowed, the points are swapped when P1X < P2X or P1Y < P2Y: P1 (0,0) and
            // P2 (10,5) become P1 (10,5) and P2 (0,0).
            if (P1X < P2X || P1Y < P2Y)
            {
                //reverse them
                float temp1X = P2X;
                float temp1Y = P2Y;
                P2X = P1X;
                P2Y = P1Y;
                P1X = temp1X;
                P1Y = temp1Y;
            }
        }
        // A swap here also sets CounterRotationNeeded, which the Extended UV paths pass as their
        // FlipX.
        if (FlipWhenGoingSouth)
        {
            if (P1Y < P2Y)
            {
                //reverse them
                float temp1X = P2X;
                float temp1Y = P2Y;
                P2X = P1X;
                P2Y = P1Y;
                P1X = temp1X;
                P1Y = temp1Y;
                CounterRotationNeeded = true;
            }
        }

        // The value from Mat.DistanceBetweenPointsD serves as the line's length: it sets the X
        // scale and the extended draw width, and divides Xdist and Ydist below; under 5 the line
        // is dropped.
        float DistanceSquared = (float)Mat.DistanceBetweenPointsD(P1X, P1Y, P2X, P2Y);
        if (DistanceSquared < 5)
            return false; //it's not worth drawing

        // Half the final thickness, used as the sideways shift.
        float HalfThickness = FullThickness / 2;
        //We are going to draw from a single edge of the line
        //we need to find the midpoint of an edge, and make that be P1
        //since the edge is perpendicular to the sides

        float Xdist = P2X - P1X;
        float Ydist = P2Y - P1Y;
        float FlippedX, FlippedY;

        // Vertical and horizontal lines shift straight along X or Y by HalfThickness; others shift
        // along (-Ydist, Xdist) divided by the length. If the length is 50 for Xdist 30 and Ydist
        // 40, HalfThickness 4 gives a shift of (-3.2, 2.4).
        if (Xdist == 0)
        {
            //vertical
            FlippedX = HalfThickness;
            FlippedY = 0;
        }
        else if (Ydist == 0)
        {
            //horozintal
            FlippedX = 0;
            FlippedY = HalfThickness;
        }
        else
        {
            //slope exists now that we know it's not vertical or horozintal
            float RecipTheta = -(Ydist / DistanceSquared);
            float FlippedTheta = Xdist / DistanceSquared;
            FlippedX = HalfThickness * RecipTheta;
            FlippedY = HalfThickness * FlippedTheta;
        }

        // Both points move by the same shift, so the line keeps its length and direction.
        P1X += FlippedX;
        P1Y += FlippedY;
        P2X += FlippedX;
        P2Y += FlippedY;

        // The angle is passed through RotateAround to Quaternion.AngleAxis, which reads it in
        // degrees.
        float radians = (float)Mat.AngleBetweenPointsDegreesDouble(P1X, P1Y, P2X, P2Y);

        // Y is flipped to y-up, with P1 as the quad's corner.
        Vector3 Position = new Vector3(P1X, ActualHeight - P1Y, 0);

        // Both alignment offsets are half the thickness, so the pivots below sit on a
        // thickness-sized square at P1, not along the line's length.
        float XChangeFromAlignment = FullThickness / 2;
        float YChangeFromAlignment = FullThickness / 2;

        Position.x += platformPixelOffset;
        Position.y += platformPixelOffset;

        // ZeroZeroPoint, so it adds nothing to the Down and Up pivots.
        ZenmevelPoint RotationAnchor = ZenmevelPoint.ZeroZeroPoint;

        Quaternion Rotation = Quaternion.identity;
        // Negated like image rotations.
        radians = -radians;


        switch (Anchor)
        {
            case AnchorLocation.Down:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment + RotationAnchor.X, Position.y + RotationAnchor.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            case AnchorLocation.DownLeft:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment + XChangeFromAlignment, Position.y + RotationAnchor.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            case AnchorLocation.Up:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment + RotationAnchor.X, Position.y + YChangeFromAlignment + YChangeFromAlignment + RotationAnchor.Y, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            case AnchorLocation.CenterLeft:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment + XChangeFromAlignment, Position.y + YChangeFromAlignment, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            case AnchorLocation.CenterRight:
                Rotation = RotateAround(new Vector3(Position.x, Position.y + YChangeFromAlignment, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            case AnchorLocation.Center:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment, Position.y + YChangeFromAlignment, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            // Length pivots about Position itself, so P1 stays in place.
            case AnchorLocation.Length:
                Rotation = RotateAround(new Vector3(Position.x, Position.y, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
            default:
                Rotation = RotateAround(new Vector3(Position.x + XChangeFromAlignment, Position.y + YChangeFromAlignment, Position.z), ref Position, new Vector3(0, 0, 1), ref radians);
                break;
        }

        // The tint is applied to the color the diffuse offsets produced.
        if (GetUseDiffuseAlternative(Layer))
            DiffuseColor = DiffuseColor * DiffuseAlternative;

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree(Layer);

        //and then we can pass these in to the function that's going to delay them for the next render refresh, instead of doing it immediately...
        switch (UVUseType)
        {
            case UVUseType.None:
                {
                    // The quad is stretched along its length: length 200 over SpriteWidth 50 gives
                    // ScaleX 4, and thickness 8 over SpriteHeight 16 gives ScaleY 0.5.
                    float ScaleX = DistanceSquared / Pattern.SpriteWidth;
                    float ScaleY = FullThickness / Pattern.SpriteHeight;
                    UnityEngine.Matrix4x4 TranslationRotationScale = UnityEngine.Matrix4x4.TRS(Position, Rotation, new Vector3(ScaleX, ScaleY, 1));

                    DelayedRenderer.SetUVUseTypeNone(Pattern.ID, Pattern, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, NextHueShift);
                }
                break;
            case UVUseType.ExtendedTiled:
                {
                    // X scale stays 1 and the length is passed as the draw width, with the sprite
                    // height as draw height and TileType.XY.
                    float ScaleY = FullThickness / Pattern.SpriteHeight;
                    UnityEngine.Matrix4x4 TranslationRotationScale = UnityEngine.Matrix4x4.TRS(Position, Rotation, new Vector3(1, ScaleY, 1));

                    DelayedRenderer.SetUVUseTypeExtended(Pattern.ID, Pattern, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, CounterRotationNeeded, false, null, DistanceSquared, Pattern.SpriteHeight, UVX, UVY, NextHueShift, TileType.XY, FadeType.None);
                }
                break;
            case UVUseType.ExtendedStretched:
                {
                    // Scaled like None, but queued as an extended entry with the flip and UV
                    // offset; draw width and height are both the sprite height.
                    float ScaleX = DistanceSquared / Pattern.SpriteWidth;
                    float ScaleY = FullThickness / Pattern.SpriteHeight;
                    UnityEngine.Matrix4x4 TranslationRotationScale = UnityEngine.Matrix4x4.TRS(Position, Rotation, new Vector3(ScaleX, ScaleY, 1));

                    DelayedRenderer.SetUVUseTypeExtended(Pattern.ID, Pattern, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, CounterRotationNeeded, false, null, Pattern.SpriteHeight, Pattern.SpriteHeight, UVX, UVY, NextHueShift, TileType.XY, FadeType.None);
                }
                break;
        }

        return true;
    }

    /// <summary>
    /// Normal shader, and the alternative tint follows the layer rule.
    /// </summary>
    public bool DrawLineHorizontal(int X1, int X2, int Y, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer)
    {
        return DrawLineHorizontal(X1, X2, Y, LineType, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, false, Layer);
    }
    /// <summary>
    /// Axis-aligned line from X1 to X2 centred on Y; Normal multiplies HalfThickness by 8 and
    /// Dotted by 4. A texture not there yet starts loading unless already loading, and the call
    /// returns false.
    /// </summary>
    public bool DrawLineHorizontal(int X1, int X2, int Y, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, bool IsImmuneToUseDiffuseAlternative, DrawLayer Layer)
    {
        GameImage Pattern;
        switch (LineType)
        {
            case ZenmevelLineType.Normal:
                Pattern = imgLine;
                HalfThickness *= 8;
                break;
            case ZenmevelLineType.Basic:
                Pattern = imgBasicLine;
                break;
            case ZenmevelLineType.Dotted:
                Pattern = imgDottedLine;
                HalfThickness *= 4;
                break;
            default:
                Pattern = null;
                break;
        }

        if (Pattern == null)
            return false;
        if (Pattern.Texture == null)
        {
            if (!Pattern.IsCurrentlyLoading)
                Pattern.QueueForLoading();

            return false;
        }

        if (!ActuallyDrawImages)
            return false;

        // Game-unit coordinates become screen-relative by subtracting the viewport.
        if (DrawIn == DrawIn.GameUnits)
        {
            X1 -= Game.Instance.ViewportX;
            X2 -= Game.Instance.ViewportX;
            Y -= Game.Instance.ViewportY;
        }
        // Same scaling rule as DrawLineAngled, rounded to whole pixels: RenderScale 0.5 turns X1
        // 300 into 150 and HalfThickness 8 into 4.
        if (UseRenderScale)
        {
            HalfThickness *= RenderScale;
            X1 = Mathf.RoundToInt(X1 * RenderScale);
            X2 = Mathf.RoundToInt(X2 * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
        }
        else if (DrawIn == DrawIn.GameUnits)
        {
            X1 = Mathf.RoundToInt(X1 * RenderScale);
            X2 = Mathf.RoundToInt(X2 * RenderScale);
            Y = Mathf.RoundToInt(Y * RenderScale);
        }

        // Culled against ViewportWidth and ViewportHeight, treating X1 as the left end and X2 as
        // the right.
        if (X2 < 0 || Y + HalfThickness < 0 || X1 > Game.Instance.ViewportWidth || Y - HalfThickness > Game.Instance.ViewportHeight)
            return false; //culling... - this is incorrect if we decide to do rotation somehow later, but for now it works here...

        FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject sprite = null;

        sprite = Game.Instance.GetSpriteForImage(Pattern);

        if (sprite == null)
            return false; //no usable representation? Then we'll not draw anything

        DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

        // IsImmuneToUseDiffuseAlternative lets a caller keep the untinted color on layers that
        // would otherwise be tinted.
        if (GetUseDiffuseAlternative(Layer) && !IsImmuneToUseDiffuseAlternative)
            DiffuseColor = DiffuseColor * DiffuseAlternative;

        //okay, now the position is fixed and oriented correctly above here, and that's fed into the position argument of the matrix
        //we use the TRS (Translate, Rotate, Scale) function inside of Matrix4x4 to make this really easy
        Vector3 Position = new Vector3(X1, ActualHeight - Y - HalfThickness, 0);
        // Position is the left end at the strip's bottom edge in y-up space: ActualHeight 720, Y
        // 100 and HalfThickness 4 give 616.
        Position.x += platformPixelOffset;
        Position.y += platformPixelOffset;
        Quaternion Rotation = Quaternion.identity;

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree(Layer);

        //and then we can pass these in to the function that's going to delay them for the next render refresh, instead of doing it immediately...
        switch (LineType)
        {
            case ZenmevelLineType.Dotted:
                // Dotted lines keep unit scale and pass the full length and thickness as draw
                // size, e.g. X1 10, X2 110 and HalfThickness 4 give 100 by 8.
                Matrix4x4 BasicTranslationRotationScale = Matrix4x4.TRS(Position, Rotation, new Vector3(1, 1, 1));
                DelayedRenderer.SetUVUseTypeExtended(Pattern.ID, Pattern, FinalShaderType, BasicTranslationRotationScale, sprite, DiffuseColor, false, false, null, (X2 - X1), (HalfThickness + HalfThickness), 0, 0, NextHueShift, TileType.XY, FadeType.None);
                break;
            case ZenmevelLineType.Normal:
            case ZenmevelLineType.Basic:
                // Normal and Basic lines scale by half the length and the half thickness; the
                // shift halves integer lengths, so X1 10 and X2 111 give 50.
                Matrix4x4 TranslationRotationScale = Matrix4x4.TRS(Position, Rotation, new Vector3(((X2 - X1) >> 1), HalfThickness, 1));
                DelayedRenderer.SetUVUseTypeNone(Pattern.ID, Pattern, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, NextHueShift);
                break;
        }

        return true;
    }

    public bool DrawLineVertical(int X, int Y1, int Y2, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, DrawIn DrawIn, DrawLayer Layer)
    {
        return DrawLineVertical(X, Y1, Y2, LineType, HalfThickness, DiffuseColor, ShaderType.Normal, DrawIn, false, Layer);
    }
    /// <summary>
    /// Vertical counterpart; Y1 is the top end and Y2 the bottom. Normal multiplies HalfThickness
    /// by 8 while Dotted leaves it as given.
    /// </summary>
    public bool DrawLineVertical(int X, int Y1, int Y2, ZenmevelLineType LineType, float HalfThickness, Color DiffuseColor, ShaderType ShaderType, DrawIn DrawIn, bool IsImmuneToOverallRotationsWithoutColorization, DrawLayer Layer)
    {
        GameImage Pattern;
        switch (LineType)
        {
            case ZenmevelLineType.Normal:
                Pattern = imgLine;
                HalfThickness *= 8;
                break;
            case ZenmevelLineType.Basic:
                Pattern = imgBasicLine;
                break;
            case ZenmevelLineType.Dotted:
                Pattern = imgDottedLine;
                break;
            default:
                Pattern = null;
                break;
        }

        if (Pattern == null)
            return false;
        // A texture not there yet starts loading unless already loading, and the call returns
        // false.
        if (Pattern.Texture == null)
        {
            if (!Pattern.IsCurrentlyLoading)
                Pattern.QueueForLoading();

            return false;
        }

        if (!ActuallyDrawImages)
            return false;

        if (DrawIn == DrawIn.GameUnits)
        {
            X -= Game.Instance.ViewportX;
            Y1 -= Game.Instance.ViewportY;
            Y2 -= Game.Instance.ViewportY;
        }
        // Same scaling as the horizontal line, with X and both Y ends rounded to whole pixels.
        if (UseRenderScale)
        {
            HalfThickness *= RenderScale;
            X = Mathf.RoundToInt(X * RenderScale);
            Y1 = Mathf.RoundToInt(Y1 * RenderScale);
            Y2 = Mathf.RoundToInt(Y2 * RenderScale);
        }
        else if (DrawIn == DrawIn.GameUnits)
        {
            X = Mathf.RoundToInt(X * RenderScale);
            Y1 = Mathf.RoundToInt(Y1 * RenderScale);
            Y2 = Mathf.RoundToInt(Y2 * RenderScale);
        }

        // Culled with Y1 as the top and Y2 as the bottom end.
        if (X + HalfThickness < 0 || Y2 < 0 || X - HalfThickness > Game.Instance.ViewportWidth || Y1 > Game.Instance.ViewportHeight)
            return false; //culling... - this is incorrect if we decide to do rotation somehow later, but for now it works here...

       
FinalShaderType FinalShaderType = GameImage.GetFinalShaderType(ShaderType);

        SpriteObject sprite = null;

         
            sprite = Game.Instance.GetSpriteForImage(Pattern);

        if (sprite == null)
            return false; //no usable representation? Then we'll not draw anything

        DiffuseColor = ApplyDiffuseOffsets(DiffuseColor, ShaderType);

        if (GetUseDiffuseAlternative(Layer))
            DiffuseColor = DiffuseColor * DiffuseAlternative;

        //okay, now the position is fixed and oriented correctly above here, and that's fed into the position argument of the matrix
        //we use the TRS (Translate, Rotate, Scale) function inside of Matrix4x4 to make this really easy
        Vector3 Position = new Vector3(X - HalfThickness, ActualHeight - Y2, 0);
        // Position is the strip's lower-left corner: X - HalfThickness, and Y2 flipped, so
        // ActualHeight 720 and Y2 300 give 420.
        Position.x += platformPixelOffset;
        Position.y += platformPixelOffset;
        Quaternion Rotation = Quaternion.identity;

        DelayedRenderer DelayedRenderer = DelayedRenderer.GetNextFree(Layer);

        //and then we can pass these in to the function that's going to delay them for the next render refresh, instead of doing it immediately...
        switch (LineType)
        {
            case ZenmevelLineType.Dotted:
                // Dotted: full thickness by length as draw size at unit scale.
                Matrix4x4 BasicTranslationRotationScale = Matrix4x4.TRS(Position, Rotation, new Vector3(1, 1, 1));
                DelayedRenderer.SetUVUseTypeExtended(Pattern.ID, Pattern, FinalShaderType, BasicTranslationRotationScale, sprite, DiffuseColor, false, false, null, (HalfThickness + HalfThickness), (Y2 - Y1), 0, 0, NextHueShift, TileType.XY, FadeType.None);
                break;
            case ZenmevelLineType.Normal:
            case ZenmevelLineType.Basic:
                // Normal and Basic: half thickness by half length, the length halved by a shift.
                Matrix4x4 TranslationRotationScale = Matrix4x4.TRS(Position, Rotation, new Vector3(HalfThickness, ((Y2 - Y1) >> 1), 1));
                DelayedRenderer.SetUVUseTypeNone(Pattern.ID, Pattern, FinalShaderType, TranslationRotationScale, sprite, DiffuseColor, NextHueShift);
                break;
        }
        return true;
    }

    /// <summary>
    /// Outlines a rect with two horizontal and two vertical lines; Thickness is passed as
    /// HalfThickness, so a Normal line of 1 is scaled to 8 by the line methods.
    /// </summary>
    public void DrawUnityRect(UnityEngine.Rect Rect, ZenmevelLineType LineType, float Thickness, UnityEngine.Color Color, DrawIn DrawIn, DrawLayer Layer)
    {
        // yMin is the top edge and yMax the bottom in these y-down coordinates.
        DrawLineHorizontal(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMin), LineType, Thickness, Color, DrawIn, Layer);
        DrawLineHorizontal(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
        // The vertical sides run from yMin to yMax, matching the line methods' top-to-bottom
        // Y1,Y2.
        DrawLineVertical(Mathf.RoundToInt(Rect.xMin), Mathf.RoundToInt(Rect.yMin), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
        DrawLineVertical(Mathf.RoundToInt(Rect.xMax), Mathf.RoundToInt(Rect.yMin), Mathf.RoundToInt(Rect.yMax), LineType, Thickness, Color, DrawIn, Layer);
    }

    /// <summary>
    /// E.g. Top 100 and Bottom 160 give a Basic line at Y 130 with HalfThickness 30; integer
    /// division rounds the middle toward zero when Top + Bottom is odd.
    /// </summary>
    public void DrawFilledRectangle(int Left, int Top, int Right, int Bottom, UnityEngine.Color color, DrawIn DrawIn, DrawLayer DrawLayer)
    {
        //it works by drawing a horizontal line that lies exactly in the middle of the rectangle to be drawn, thick enough to fill its bounds
        DrawLineHorizontal(Left, Right, (Top + Bottom) / 2, ZenmevelLineType.Basic, (Bottom - Top) / 2f, color, DrawIn, DrawLayer);
    }
    #endregion
}
