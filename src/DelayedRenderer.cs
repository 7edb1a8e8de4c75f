using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One queued sprite draw, filled in during the frame through a SetUVUseType* call and drawn later
/// with the rest of its layer. The static side keeps one DrawLayerData per DrawLayer and the
/// material pools. Layers below DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed
/// are handed to the camera from Update (Graphics.DrawMesh, ordered by render queue); the layers
/// above it are drawn on top from OnPostRender (DrawMeshNow), together with their nine-part panels
/// and texts. Input is run for the registered controls from the topmost layer down.
/// </summary>
public class DelayedRenderer {
    #region Per-draw data
    public bool ShouldBeDrawn;
    public int DrawIndex = 1000000;

    private int ImageID;
    private IGameImage Image;
    private FinalShaderType ShaderType;
    private Matrix4x4 TranslationRotationScale;
    private Mesh DrawMesh;
    private float HueShift;

    /// <summary>A plain quad with the sprite's full image.</summary>
    public void SetUVUseTypeNone( int ImageID, IGameImage Image, FinalShaderType ShaderType, Matrix4x4 TranslationRotationScale,
        SpriteObject Sprite, Color DiffuseColor, float HueShift ) {
        Sprite.InitMeshNone();
        Sprite.SetColorMeshNone( DiffuseColor );
        Set( ImageID, Image, ShaderType, TranslationRotationScale, Sprite.MeshNone, HueShift );
    }

    /// <summary>A quad that may be mirrored and skewed.</summary>
    public void SetUVUseTypeBasic( int ImageID, IGameImage Image, FinalShaderType ShaderType, Matrix4x4 TranslationRotationScale,
        SpriteObject Sprite, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews Skews, float HueShift ) {
        Sprite.InitMeshBasic();
        Sprite.BasicFlipX = FlipX;
        Sprite.BasicFlipY = FlipY;
        Sprite.BasicSkews = Skews;
        Sprite.SetUVsMeshBasic();
        Sprite.SetColorMeshBasic( DiffuseColor );
        Sprite.CalcSizeMeshBasic();
        Set( ImageID, Image, ShaderType, TranslationRotationScale, Sprite.MeshBasic, HueShift );
    }

    /// <summary>A quad of the given draw size whose image is tiled (or stretched) across it, optionally faded.</summary>
    public void SetUVUseTypeExtended( int ImageID, IGameImage Image, FinalShaderType ShaderType, Matrix4x4 TranslationRotationScale,
        SpriteObject Sprite, Color DiffuseColor, bool FlipX, bool FlipY, IZenmevelSkews Skews,
        float DrawWidth, float DrawHeight, float UVX, float UVY, float HueShift, TileType TileType, FadeType FadeType ) {
        Sprite.InitMeshExtended();
        Sprite.ExtendedFlipX = FlipX;
        Sprite.ExtendedFlipY = FlipY;
        Sprite.BasicSkews = Skews;
        Sprite.ExtendedDrawWidth = DrawWidth;
        Sprite.ExtendedDrawHeight = DrawHeight;
        Sprite.ExtendedUVX = UVX;
        Sprite.ExtendedUVY = UVY;
        Sprite.ExtendedTileType = TileType;
        Sprite.ExtendedFadeType = FadeType;
        Sprite.SetUVsMeshExtended( DiffuseColor );
        Sprite.CalcSizeMeshExtended();
        Set( ImageID, Image, ShaderType, TranslationRotationScale, Sprite.MeshExtended, HueShift );
    }

    private void Set( int ImageID, IGameImage Image, FinalShaderType ShaderType, Matrix4x4 TranslationRotationScale, Mesh DrawMesh, float HueShift ) {
        this.ImageID = ImageID;
        this.Image = Image;
        this.ShaderType = ShaderType;
        this.TranslationRotationScale = TranslationRotationScale;
        this.DrawMesh = DrawMesh;
        this.HueShift = HueShift;
    }

    /// <summary>Drops the references of a used slot so the pool holds nothing from the last frame.</summary>
    public void Reset() {
        this.Image = null;
        this.DrawMesh = null;
    }

    private void Render( bool UseDrawMeshNow ) {
        if ( this.Image == null || this.DrawMesh == null || this.ShaderType == FinalShaderType.DontDrawAtAll ) return;
        // An image that is not loaded yet is queued for loading and skipped this frame.
        if ( this.Image.CheckIfNeedsToLoad() ) return;

        if ( UseDrawMeshNow ) {
            if ( this.ImageID != LastGameImageIDForDrawMeshNow || this.ShaderType != lastShaderTypeForDrawMeshNow || IsHSV( this.ShaderType ) ) {
                Material material = this.Image.GetMaterial( this.ShaderType, true );
                if ( material == null ) return;
                ApplyHueShift( material );
                material.SetPass( 0 );
                LastDirect_MaterialSetCount++;
                LastGameImageIDForDrawMeshNow = this.ImageID;
                lastShaderTypeForDrawMeshNow = this.ShaderType;
            }
            LastDirect_RendererCount++;
            Graphics.DrawMeshNow( this.DrawMesh, this.TranslationRotationScale );
        } else {
            Material material = this.Image.GetMaterial( this.ShaderType, false );
            if ( material == null ) return;
            ApplyHueShift( material );
            LastIndirect_RendererCount++;
            Graphics.DrawMesh( this.DrawMesh, this.TranslationRotationScale, material, 0, null, 0, null );
        }
    }

    private static bool IsHSV( FinalShaderType ShaderType ) {
        return ShaderType == FinalShaderType.HSV || ShaderType == FinalShaderType.HSVAdditive;
    }

    private void ApplyHueShift( Material Material ) {
        if ( IsHSV( this.ShaderType ) ) Material.SetFloat( "_HueShift", this.HueShift );
    }
    #endregion

    #region Sorting
    /// <summary>Used slots first, then grouped by shader (unless the image opts out) and image, then in draw order.</summary>
    public static readonly Comparison<DelayedRenderer> DelayedRendererSorterNormal = delegate( DelayedRenderer A, DelayedRenderer B ) {
        return Compare( A, B, true );
    };
    /// <summary>As the normal sorter, without grouping by shader.</summary>
    public static readonly Comparison<DelayedRenderer> DelayedRendererSorterNoShader = delegate( DelayedRenderer A, DelayedRenderer B ) {
        return Compare( A, B, false );
    };

    private static int Compare( DelayedRenderer A, DelayedRenderer B, bool ByShader ) {
        if ( A.ShouldBeDrawn != B.ShouldBeDrawn ) return A.ShouldBeDrawn ? -1 : 1;
        if ( !A.ShouldBeDrawn || A.Image == null || B.Image == null ) return A.DrawIndex.CompareTo( B.DrawIndex );
        if ( ByShader && !A.Image.ShouldSkipSortingBasedOnShader && !B.Image.ShouldSkipSortingBasedOnShader && A.ShaderType != B.ShaderType )
            return A.ShaderType.CompareTo( B.ShaderType );
        if ( A.ImageID != B.ImageID ) return A.ImageID.CompareTo( B.ImageID );
        if ( A.Image.ShouldInvertSortingBasedOnDrawOrder ) return B.DrawIndex.CompareTo( A.DrawIndex );
        return A.DrawIndex.CompareTo( B.DrawIndex );
    }
    #endregion

    #region Layers
    public static readonly List<DrawLayerData> listsByDrawLayer = CreateLayers();

    private static List<DrawLayerData> CreateLayers() {
        List<DrawLayerData> layers = new List<DrawLayerData>();
        for ( DrawLayer layer = (DrawLayer)0; layer < DrawLayer.Length; layer++ )
            layers.Add( new DrawLayerData( layer ) );
        return layers;
    }

    public static DelayedRenderer GetNextFree( DrawLayer Layer ) {
        return listsByDrawLayer[(int)Layer].GetNextFreeDelayedRenderer();
    }

    /// <summary>Empties every layer and rewinds the sprite and material pools; call before the frame's first draw.</summary>
    public static void ResetUsage() {
        for ( int i = 0; i < listsByDrawLayer.Count; i++ )
            listsByDrawLayer[i].Reset();
        if ( Game.Instance != null && Game.Instance.GameSettings != null ) SpriteObjectList.ResetAll();
        for ( int i = 0; i < allMaterialPools.Length; i++ )
            allMaterialPools[i].NextIndex = 0;
    }

    public static void SortToOptimize() {
        for ( int i = 0; i < listsByDrawLayer.Count; i++ )
            listsByDrawLayer[i].SortToOptimize();
    }

    public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelControl Control ) {
        listsByDrawLayer[(int)Layer].ControlsForInput.Add( Control );
    }

    public static void RegisterControlForInputInLayer( DrawLayer Layer, AbstractZenmevelWindow Window ) {
        listsByDrawLayer[(int)Layer].WindowsForInput.Add( Window );
    }

    /// <summary>
    /// Gives the current GUI event to the registered controls and windows, topmost layer first and,
    /// within a layer, the last registered first, so whatever is drawn on top can consume a click
    /// before what lies under it. A window's controls go before the window itself.
    /// </summary>
    public static void RunInputForAll() {
        Vector3 mousePositionFromTopLeft = ZenmevelMouseInput.Instance.ExtendedUseEvent.mousePosition;
        for ( int layer = listsByDrawLayer.Count - 1; layer >= 0; layer-- ) {
            DrawLayerData data = listsByDrawLayer[layer];
            for ( int i = data.ControlsForInput.Count - 1; i >= 0; i-- ) {
                AbstractZenmevelControl control = data.ControlsForInput[i];
                if ( control.IsVisible ) control.OnInput( mousePositionFromTopLeft );
            }
            for ( int i = data.WindowsForInput.Count - 1; i >= 0; i-- )
                data.WindowsForInput[i].OnInput( mousePositionFromTopLeft );
        }
    }

    /// <summary>
    /// IsPostRender false (from Update): the layers below the divisor go to the camera, in order.
    /// IsPostRender true (from OnPostRender): the layers above it are drawn over the camera's
    /// picture, each layer's panels, then sprites, then texts.
    /// </summary>
    public static void RenderAll( bool IsPostRender ) {
        int divisor = (int)DrawLayer.DivisorBelowWhichSprite9PartsAndVectorBatchesCannotBeUsed;
        if ( !IsPostRender ) {
            LastIndirect_RendererCount = 0;
            LastIndirect_TextCount = 0;
            currentRenderQueue = FirstRenderQueue;
            for ( int layer = 0; layer < divisor; layer++ ) {
                DrawLayerData data = listsByDrawLayer[layer];
                for ( int i = 0; i < data.BaseRenderers.Count; i++ ) {
                    if ( !data.BaseRenderers[i].ShouldBeDrawn ) continue;
                    data.BaseRenderers[i].Render( false );
                    currentRenderQueue++;
                }
                for ( int i = 0; i <= data.lastUsedTextIndex && i < data.BaseTexts.Count; i++ ) {
                    data.BaseTexts[i].Render( 0, currentRenderQueue, false );
                    currentRenderQueue++;
                }
            }
            return;
        }

        LastDirect_RendererCount = 0;
        LastDirect_TextCount = 0;
        LastDirect_MaterialSetCount = 0;
        LastGameImageIDForDrawMeshNow = -1;
        lastShaderTypeForDrawMeshNow = FinalShaderType.DontDrawAtAll;
        Delayed9PartSprite.CurrentSprite9PartIndex = -1;
        for ( int layer = divisor + 1; layer < listsByDrawLayer.Count; layer++ ) {
            DrawLayerData data = listsByDrawLayer[layer];
            // Panels and texts always set a normal material when they change the image.
            for ( int i = 0; i < data.Sprite9Parts.Count; i++ ) {
                int imageBefore = LastGameImageIDForDrawMeshNow;
                data.Sprite9Parts[i].RenderUseDrawMeshNow( 0 );
                if ( LastGameImageIDForDrawMeshNow != imageBefore ) lastShaderTypeForDrawMeshNow = FinalShaderType.Normal;
            }
            for ( int i = 0; i < data.BaseRenderers.Count; i++ )
                if ( data.BaseRenderers[i].ShouldBeDrawn ) data.BaseRenderers[i].Render( true );
            for ( int i = 0; i <= data.lastUsedTextIndex && i < data.BaseTexts.Count; i++ ) {
                int imageBefore = LastGameImageIDForDrawMeshNow;
                data.BaseTexts[i].Render( 0, 0, true );
                if ( LastGameImageIDForDrawMeshNow != imageBefore ) lastShaderTypeForDrawMeshNow = FinalShaderType.Normal;
            }
        }
    }
    #endregion

    #region Statistics (of the last frame)
    public static int LastGameImageIDForDrawMeshNow = -1;
    private static FinalShaderType lastShaderTypeForDrawMeshNow = FinalShaderType.DontDrawAtAll;
    public static int LastDirect_MaterialSetCount;
    public static int LastDirect_RendererCount;
    public static int LastDirect_TextCount;
    public static int LastIndirect_RendererCount;
    public static int LastIndirect_TextCount;
    public static readonly MaterialPropertyBlock ReusablePropertyBlock = new MaterialPropertyBlock();
    #endregion

    #region Material pools
    // Draws handed to the camera are ordered by their material's render queue, counted up from the
    // transparent queue as the indirect pass goes.
    private const int FirstRenderQueue = 3000;
    private static int currentRenderQueue = FirstRenderQueue;

    /// <summary>
    /// Materials of one shader, handed out in turn and reused from the start of the next frame, so a
    /// material given to a draw keeps its texture until that draw has been made.
    /// </summary>
    private class MaterialPool {
        public readonly List<Material> Materials = new List<Material>();
        public int NextIndex;
        private readonly Func<Shader> getShader;

        public MaterialPool( Func<Shader> GetShader ) {
            this.getShader = GetShader;
        }

        public Material GetNext() {
            if ( this.NextIndex >= this.Materials.Count )
                this.Materials.Add( new Material( this.getShader() ) );
            Material material = this.Materials[this.NextIndex++];
            material.renderQueue = currentRenderQueue;
            return material;
        }
    }

    private static readonly MaterialPool poolNormalDelayed = new MaterialPool( () => Game.Instance.ssNormal );
    private static readonly MaterialPool poolNormalImmediate = new MaterialPool( () => Game.Instance.ssNormal );
    private static readonly MaterialPool poolAdditive = new MaterialPool( () => Game.Instance.ssAdditive );
    private static readonly MaterialPool poolExperimental = new MaterialPool( () => Game.Instance.ssExperimental );
    private static readonly MaterialPool poolExperimentalCutoff = new MaterialPool( () => Game.Instance.ssExperimentalCutoff );
    private static readonly MaterialPool poolHSV = new MaterialPool( () => Game.Instance.ssHSV );
    private static readonly MaterialPool poolHSVAdditive = new MaterialPool( () => Game.Instance.ssHSVAdditive );
    private static readonly MaterialPool poolInverseAdditive = new MaterialPool( () => Game.Instance.ssInverseAdditive );
    private static readonly MaterialPool poolInverseAdditiveWithAlpha = new MaterialPool( () => Game.Instance.ssInverseAdditiveWithAlpha );
    private static readonly MaterialPool poolInverseSubtractive = new MaterialPool( () => Game.Instance.ssInverseSubtractive );
    private static readonly MaterialPool poolMultiplicative = new MaterialPool( () => Game.Instance.ssMultiplicative );
    private static readonly MaterialPool poolPartialBlend = new MaterialPool( () => Game.Instance.ssPartialBlend );
    private static readonly MaterialPool[] allMaterialPools = new MaterialPool[] {
        poolNormalDelayed, poolNormalImmediate, poolAdditive, poolExperimental, poolExperimentalCutoff, poolHSV,
        poolHSVAdditive, poolInverseAdditive, poolInverseAdditiveWithAlpha, poolInverseSubtractive, poolMultiplicative, poolPartialBlend };

    /// <summary>Materials for vector batches; no draw here uses them, so the list stays empty.</summary>
    public static readonly List<Material> matNormalVectors = new List<Material>();
    public static List<Material> matNormalDelayeds { get { return poolNormalDelayed.Materials; } }
    public static List<Material> matNormalImmediates { get { return poolNormalImmediate.Materials; } }
    public static List<Material> matAdditives { get { return poolAdditive.Materials; } }
    public static List<Material> matExperimentals { get { return poolExperimental.Materials; } }
    public static List<Material> matHSVs { get { return poolHSV.Materials; } }
    public static List<Material> matHSVAdditives { get { return poolHSVAdditive.Materials; } }
    public static List<Material> matInverseAdditives { get { return poolInverseAdditive.Materials; } }
    public static List<Material> matInverseAdditiveWithAlphas { get { return poolInverseAdditiveWithAlpha.Materials; } }
    public static List<Material> matInverseSubtractives { get { return poolInverseSubtractive.Materials; } }
    public static List<Material> matMultiplicatives { get { return poolMultiplicative.Materials; } }
    public static List<Material> matPartialBlends { get { return poolPartialBlend.Materials; } }

    public static Material GetNextMatNormalDelayed() { return poolNormalDelayed.GetNext(); }
    public static Material GetNextMatNormalImmediate() { return poolNormalImmediate.GetNext(); }
    public static Material GetNextMatAdditive() { return poolAdditive.GetNext(); }
    public static Material GetNextMatExperimental() { return poolExperimental.GetNext(); }
    public static Material GetNextMatExperimentalCutoff() { return poolExperimentalCutoff.GetNext(); }
    public static Material GetNextMatHSV() { return poolHSV.GetNext(); }
    public static Material GetNextMatHSVAdditive() { return poolHSVAdditive.GetNext(); }
    public static Material GetNextMatInverseAdditive() { return poolInverseAdditive.GetNext(); }
    public static Material GetNextMatInverseAdditiveWithAlpha() { return poolInverseAdditiveWithAlpha.GetNext(); }
    public static Material GetNextMatInverseSubtractive() { return poolInverseSubtractive.GetNext(); }
    public static Material GetNextMatMultiplicative() { return poolMultiplicative.GetNext(); }
    public static Material GetNextMatPartialBlend() { return poolPartialBlend.GetNext(); }
    #endregion
}
