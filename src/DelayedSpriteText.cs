/*
 * Holds one piece of text whose drawing is put off until a later render pass, and draws it through
 * a reusable SpriteText. A caller takes an instance from a per-layer pool with GetNextFree and
 * stores the position, size, font, color and alignment with SetTextToDisplay. Later the renderer
 * calls Render, which culls empty or off-screen text and pushes the stored settings into the
 * sprite, laying the mesh out again when only font state changed. It then either draws at once
 * with DrawMeshNow or queues the mesh with DrawMesh, updating counters and the last-used font ID
 * kept as static state on DelayedRenderer.
 */
using System;
using UnityEngine;

public class DelayedSpriteText {
    public int DelayedIndex;

    /// <summary>
    /// One SpriteText per instance, created in the constructor and only assigned there, so its mesh
    /// and font state are reused on each Render instead of being rebuilt.
    /// </summary>
    private SpriteText sprite;

    public string Text;
    /// <summary>
    /// X and Y are screen pixels measured from the top-left; Render flips Y against
    /// Game.Instance.ActualHeight when it places the mesh.
    /// </summary>
    private float X, Y;
    private int Width, Height;
    private float CharacterSize;
    private Color TextColor;
    private SpriteText.Alignment_Type Alignment;
    private BitmapFontType FontType;

    public DelayedSpriteText( int DelayedIndex ) {
        this.DelayedIndex = DelayedIndex;
        this.sprite = new SpriteText();
    }

    public static DelayedSpriteText GetNextFree( DrawLayer Layer ) {
        // Casts the layer to int to index DelayedRenderer's per-layer lists, so each DrawLayer
        // value draws from its own pool.
        return DelayedRenderer.listsByDrawLayer[(int)Layer].GetNextFreeDelayedSpriteText();
    }


    /// <summary>
    /// Only stores the values; nothing reaches the sprite until Render, so calling this again
    /// before rendering just replaces the earlier settings.
    /// </summary>
    public void SetTextToDisplay( string Text, float X, float Y, int Width, int Height, float CharacterSize, Color TextColor, BitmapFontType FontType, SpriteText.Alignment_Type Alignment ) {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.CharacterSize = CharacterSize;
        this.TextColor = TextColor;
        this.FontType = FontType;
        this.Alignment = Alignment;
    }

    public void Render( int CurrentZIndex, int CurrentRenderQueue, bool UseDrawMeshNow ) {
        if ( this.Text == null || this.Text.Length <= 0 || this.FontType == BitmapFontType.None ) {
            return;
        }

        // Culls text that lies wholly off screen, for example X 1930 on a 1920-wide screen, or X
        // -300 with Width 200 (right edge at -100); such text returns without touching the sprite.
        if ( X > Game.Instance.ActualWidth ) return;
        if ( Y > Game.Instance.ActualHeight ) return;

        if ( X + Width < 0 ) return;
        if ( Y + Height < 0 ) return;

        bool shaderOrTextureChanged = false;
        // Each setter's true result means it changed font, shader or texture state; those results
        // are gathered into shaderOrTextureChanged for the check after SetText.
        if ( this.sprite.SetFont( FontType, false ) ) shaderOrTextureChanged = true;

        this.sprite.EnsureHasBeenStarted();

        // Without a font image and its texture, the remaining setup and the draw are skipped for
        // this call.
        if ( this.sprite.fontImage == null || (UnityEngine.Object)this.sprite.fontImage.Texture == (UnityEngine.Object)null ) return;

        if ( this.sprite.SetCharacterSize( CharacterSize, false ) ) shaderOrTextureChanged = true;
        if ( this.sprite.SetColor( TextColor, false ) ) shaderOrTextureChanged = true;
        if ( this.sprite.SetAlignment( this.Alignment, false ) ) shaderOrTextureChanged = true;

        if ( !this.sprite.SetText( this.Text ) && shaderOrTextureChanged ) {
            //we didn't wind up needing to set the text, which means it wasn't registered internally
            //as doing work to the text... but it did do work on the shaders and textures
            //so we need to call LayoutText again
            this.sprite.LayoutText( this.sprite.removeUnsupportedCharacters );
        }

        if ( this.sprite.fontImage != null ) {
            if ( (UnityEngine.Object)this.sprite.fontImage.Texture == (UnityEngine.Object)null ) {
                this.sprite.fontImage.QueueForLoading();
            } else {
                // UV mapping is set up once per sprite, on the first draw that has a texture.
                if ( !this.sprite.hasEverSetPixelToUV ) this.sprite.SetPixelToUV();

                if ( UseDrawMeshNow ) {
                    //note: this will NOT work in a graphics blit. those have to be indirect draws.
                    if ( this.sprite.fontImage.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow ) {
                        // SetPass is issued only when the font image differs from the one used by
                        // the previous immediate draw, so consecutive texts in one font share a
                        // single material setup; LastDirect_MaterialSetCount counts how often that
                        // happens.
                        this.sprite.fontImage.GetMaterial( FinalShaderType.Normal, true ).SetPass( 0 );
                        DelayedRenderer.LastDirect_MaterialSetCount++;
                    }
                    DelayedRenderer.LastDirect_TextCount++;
                    UnityEngine.Graphics.DrawMeshNow( this.sprite.mesh, new Vector3( X, Game.Instance.ActualHeight - Y, (float)CurrentZIndex ), Quaternion.identity );
                    // Recording the ID after drawing is what lets the next DrawMeshNow call skip
                    // SetPass.
                    DelayedRenderer.LastGameImageIDForDrawMeshNow = sprite.fontImage.ID;
                } else {
                    DelayedRenderer.LastIndirect_TextCount++;
                    // The property block is shared across draws, so it is cleared first to drop
                    // values left by the previous user.
                    DelayedRenderer.ReusablePropertyBlock.Clear();
                    Material material = this.sprite.fontImage.GetMaterial( FinalShaderType.Normal, false );

                    // Queued draw: the mesh is placed by a TRS matrix at the same flipped
                    // position, on submesh 0 and layer 0, with no camera given, so Unity renders
                    // it for every camera.
                    UnityEngine.Graphics.DrawMesh(
                        this.sprite.mesh, //mesh
                        Matrix4x4.TRS(
	                        new Vector3( X, Game.Instance.ActualHeight - Y, (float)CurrentZIndex ),
	                        Quaternion.identity,
	                        Vector3.one ),
                        material, //material
                        0, //submesh index
                        null, //camera
                        0, //layer
                        DelayedRenderer.ReusablePropertyBlock );
                }
            }
        }
    }


}
