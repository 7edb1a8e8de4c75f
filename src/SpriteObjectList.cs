using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;


public class SpriteObject {
    /// <summary>
    /// A mesh that's just a quad.
    /// </summary>
    public Mesh MeshNone;

    /// <summary>
    /// MeshBasic is shaped by BasicFlipX/Y, BasicIndexer for the atlas cell and BasicSkews for the
    /// vertex layout; MeshExtended reuses BasicIndexer and BasicSkews too.
    /// </summary>
    public Mesh MeshBasic;
    public bool BasicFlipX, BasicFlipY;
    public GameImageIndexer BasicIndexer;
    public IZenmevelSkews BasicSkews;

    public Mesh MeshExtended;
    /// <summary>
    /// Selects which axes tile; ExtendedDrawWidth/Height start at the fixed size, which gives one
    /// copy of the texture.
    /// </summary>
    public TileType ExtendedTileType = TileType.XY;
    public float ExtendedDrawWidth, ExtendedDrawHeight;
    /// <summary>
    /// Pixel offsets for where tiling starts; SetUVsMeshExtended wraps them into a single tile
    /// size.
    /// </summary>
    public float ExtendedUVX, ExtendedUVY;//UVs for the edge tiles only
    public bool ExtendedFlipX, ExtendedFlipY;
    public FadeType ExtendedFadeType;

    // public for performance
    public int fixedWidth;
    public int fixedHalfWidth;
    public int fixedHeight;
    public int fixedHalfHeight;
    //non-static for debugger support
    protected Vector3[] vertices = new Vector3[4];
    protected Vector2[] uvs = new Vector2[4];
    protected Color[] colors = new Color[4];
    protected int[] faces = new int[6];//face = triangle

    public SpriteObject( int FixedWidth, int FixedHalfWidth, int FixedHeight, int FixedHalfHeight ) {
        this.fixedWidth = FixedWidth;
        this.fixedHalfWidth = FixedHalfWidth;
        this.fixedHeight = FixedHeight;
        this.fixedHalfHeight = FixedHalfHeight;

        ExtendedDrawWidth = fixedWidth;
        ExtendedDrawHeight = fixedHeight;

        // Two triangles, 0-3-1 and 3-2-1, over the corner order top-left, bottom-left,
        // bottom-right, top-right set by the CalcSize methods.
        faces[0] = 0;
        faces[1] = 3;
        faces[2] = 1;
        faces[3] = 3;
        faces[4] = 2;
        faces[5] = 1;
    }

    public static List<SpriteObject> AllSpriteObjects = new List<SpriteObject>();

    public void InitMeshNone() {
        // The mesh is created only once; later changes go through the Set/CalcSize methods.
        if ( this.MeshNone != null ) return;

        MeshNone = new Mesh();
        MeshNone.Clear();
        // Vertices are assigned before triangles so the triangle indices refer to existing
        // vertices; real UVs and positions are filled in by the calls that follow.
        MeshNone.vertices = vertices;
        MeshNone.uv = uvs;
        MeshNone.triangles = faces;
        SetUVsMeshNone();
        MeshNone.Optimize();
        CalcSizeMeshNone();
    }
    public void InitMeshBasic() {
        if ( MeshBasic != null ) return;
        MeshBasic = new Mesh();
        MeshBasic.Clear();
        MeshBasic.vertices = vertices;
        MeshBasic.uv = uvs;
        MeshBasic.triangles = faces;
        SetUVsMeshBasic();
        MeshBasic.Optimize();
        CalcSizeMeshBasic();
    }

    public void InitMeshExtended() {
        if ( MeshExtended != null ) return;
        MeshExtended = new Mesh();
        MeshExtended.Clear();
        MeshExtended.vertices = vertices;
        MeshExtended.uv = uvs;
        MeshExtended.triangles = faces;
        SetUVsMeshExtended( ColorMath.White );
        MeshExtended.Optimize();
        CalcSizeMeshExtended();
    }

    public void SetUVsMeshNone() {
        // With no flips the indices are identity, giving top-left (0,1), bottom-left (0,0),
        // bottom-right (1,0) and top-right (1,1).
        int i0 = 0;
        int i1 = 1;
        int i2 = 2;
        int i3 = 3;
        int c0 = 0;
        int c1 = 1;
        int c2 = 2;
        int c3 = 3;
        uvs[i0].x = 0;
        uvs[c0].y = 1;
        uvs[i1].x = 0;
        uvs[c1].y = 0;
        uvs[i2].x = 1;
        uvs[c2].y = 0;
        uvs[i3].x = 1;
        uvs[c3].y = 1;
        MeshNone.uv = uvs;
    }

    public void SetColorMeshNone( Color Diffuse ) {
        colors[0] = Diffuse;
        colors[1] = Diffuse;
        colors[2] = Diffuse;
        colors[3] = Diffuse;
        MeshNone.colors = colors;
    }

    public void CalcSizeMeshNone() {
        // The quad spans the fixed size in pixels, with its bottom-left corner at the origin.
        float drawWidth = fixedWidth;
        float drawHeight = fixedHeight;
        vertices[0].x = 0;
        vertices[0].y = drawHeight;
        vertices[0].z = 0;
        vertices[1].x = 0;
        vertices[1].y = 0;
        vertices[1].z = 0;
        vertices[2].x = drawWidth;
        vertices[2].y = 0;
        vertices[2].z = 0;
        vertices[3].x = drawWidth;
        vertices[3].y = drawHeight;
        vertices[3].z = 0;
        MeshNone.vertices = vertices;
        MeshNone.RecalculateBounds();
    }


    public void SetUVsMeshBasic() {
        if ( BasicIndexer == null ) {
            // FlipX swaps corner 0 with 2 and 1 with 3 for the x values only, mirroring left and
            // right; FlipY swaps the same pairs for y, so the top corners get v 0 and the bottom
            // ones v 1.
            int i0 = BasicFlipX ? 2 : 0; //3 2 
            int i1 = BasicFlipX ? 3 : 1; //0 1
            int i2 = BasicFlipX ? 0 : 2;
            int i3 = BasicFlipX ? 1 : 3;
            int c0 = BasicFlipY ? 2 : 0;
            int c1 = BasicFlipY ? 3 : 1;
            int c2 = BasicFlipY ? 0 : 2;
            int c3 = BasicFlipY ? 1 : 3;
            uvs[i0].x = 0;
            uvs[c0].y = 1;
            uvs[i1].x = 0;
            uvs[c1].y = 0;
            uvs[i2].x = 1;
            uvs[c2].y = 0;
            uvs[i3].x = 1;
            uvs[c3].y = 1;
        } else {
            int i0 = BasicFlipX ? 2 : 0; //3 2 
            int i1 = BasicFlipX ? 3 : 1; //0 1
            int i2 = BasicFlipX ? 0 : 2;
            int i3 = BasicFlipX ? 1 : 3;
            int c0 = BasicFlipY ? 2 : 0;
            int c1 = BasicFlipY ? 3 : 1;
            int c2 = BasicFlipY ? 0 : 2;
            int c3 = BasicFlipY ? 1 : 3;
            float widthPercentage = BasicIndexer.Draw_WidthPercentage;
            float heightPercentage = BasicIndexer.Draw_HeightPercentage;
            // Selects one atlas cell: with widthPercentage 0.25 and Draw_IndexX 2 the u range is
            // 0.5 to 0.75.
            float uvStartX = BasicIndexer.Draw_IndexX * widthPercentage;
            float uvStartY = BasicIndexer.Draw_IndexY * heightPercentage;
            float uvEndX = uvStartX + widthPercentage;
            float uvEndY = uvStartY + heightPercentage;
            uvs[i0].x = uvStartX;
            uvs[c0].y = uvEndY;
            uvs[i1].x = uvStartX;
            uvs[c1].y = uvStartY;
            uvs[i2].x = uvEndX;
            uvs[c2].y = uvStartY;
            uvs[i3].x = uvEndX;
            uvs[c3].y = uvEndY;
        }

        MeshBasic.uv = uvs;
    }

    public void SetColorMeshBasic( Color Diffuse ) {
        colors[0] = Diffuse;
        colors[1] = Diffuse;
        colors[2] = Diffuse;
        colors[3] = Diffuse;
        MeshBasic.colors = colors;
    }

    public void CalcSizeMeshBasic() {
        float drawWidth = fixedWidth;
        float drawHeight = fixedHeight;
        if ( BasicSkews != null ) {
            // When skews are set, they take over all vertex placement.
            BasicSkews.SkewVertices( ref vertices, drawWidth, drawHeight );
        } else {
            vertices[0].x = 0;
            vertices[0].y = drawHeight;
            vertices[0].z = 0;
            vertices[1].x = 0;
            vertices[1].y = 0;
            vertices[1].z = 0;
            vertices[2].x = drawWidth;
            vertices[2].y = 0;
            vertices[2].z = 0;
            vertices[3].x = drawWidth;
            vertices[3].y = drawHeight;
            vertices[3].z = 0;
        }
        MeshBasic.vertices = vertices;
        MeshBasic.RecalculateBounds();
    }


    public void SetUVsMeshExtended( Color Diffuse ) {
        // calcWidth and calcHeight count how many copies of the texture span the draw size on each
        // tiled axis: drawing 128 wide from a 64-wide image under TileType.XY or X gives 2, and
        // untiled axes stay 1.
        float calcWidth = 1;
        float calcHeight = 1;
        switch ( ExtendedTileType ) {
            case TileType.XY:
                if ( ExtendedDrawWidth != fixedWidth ) calcWidth = ExtendedDrawWidth / fixedWidth;
                if ( ExtendedDrawHeight != fixedHeight ) calcHeight = ExtendedDrawHeight / fixedHeight;
                break;
            case TileType.X:
                if ( ExtendedDrawWidth != fixedWidth ) calcWidth = ExtendedDrawWidth / fixedWidth;
                break;
            case TileType.Y:
                if ( ExtendedDrawHeight != fixedHeight ) calcHeight = ExtendedDrawHeight / fixedHeight;
                break;
        }

        while ( ExtendedUVX > fixedWidth ) ExtendedUVX -= fixedWidth;
        while ( ExtendedUVY > fixedHeight ) ExtendedUVY -= fixedHeight;

        // The offsets were wrapped into one tile above, so 150 on a 64 tile becomes 22, while a
        // value equal to the tile size is kept and gives an edge of 1. X offsets map to
        // (fixedWidth - UVX)/fixedWidth, e.g. 16 on 64 gives 0.75, and Y offsets map to
        // UVY/fixedHeight.
        float edgePercentWidth = 0;
        float edgePercentHeight = 0;
        if ( ExtendedUVX != 0 ) {
            if ( ExtendedUVX == fixedWidth ) {
                edgePercentWidth = 1;
            } else {
                edgePercentWidth = ( fixedWidth - ExtendedUVX ) / fixedWidth;
            }
        }
        if ( ExtendedUVY != 0 ) {
            if ( ExtendedUVY == fixedHeight ) {
                edgePercentHeight = 1;
            } else {
                edgePercentHeight = ExtendedUVY / fixedHeight;
            }
        }



        // The edge fraction moves the end along with the start: with calcWidth 2 and edge 0.75 the
        // u range is 0.75 to 2.75, still two tiles wide.
        calcWidth += edgePercentWidth;
        calcHeight += edgePercentHeight;

        int i0 = ExtendedFlipX ? 2 : 0; //3 2 
        int i1 = ExtendedFlipX ? 3 : 1; //0 1
        int i2 = ExtendedFlipX ? 0 : 2;
        int i3 = ExtendedFlipX ? 1 : 3;
        int c0 = ExtendedFlipY ? 2 : 0;
        int c1 = ExtendedFlipY ? 3 : 1;
        int c2 = ExtendedFlipY ? 0 : 2;
        int c3 = ExtendedFlipY ? 1 : 3;

        if ( BasicIndexer == null ) {
            uvs[i0].x = edgePercentWidth; //X is the same across all in this case, as we're not looking at a fractional UVX
            uvs[c0].y = calcHeight; //Y needs the calc added in
            uvs[i1].x = edgePercentWidth;
            uvs[c1].y = edgePercentHeight;
            uvs[i2].x = calcWidth;
            uvs[c2].y = edgePercentHeight;
            uvs[i3].x = calcWidth;
            uvs[c3].y = calcHeight;
        } else {
            float widthPercentage = BasicIndexer.Draw_WidthPercentage;
            float heightPercentage = BasicIndexer.Draw_HeightPercentage;
            float uvStartX = BasicIndexer.Draw_IndexX * widthPercentage;
            float uvStartY = BasicIndexer.Draw_IndexY * heightPercentage;
            // Within an atlas the start stays at the cell corner and the extent is calcWidth cell
            // widths, so here the edge fraction changes only the length.
            float uvEndX = uvStartX + ( widthPercentage * calcWidth );
            float uvEndY = uvStartY + ( heightPercentage * calcHeight );

            uvs[i0].x = uvStartX;
            uvs[c0].y = uvEndY;
            uvs[i1].x = uvStartX;
            uvs[c1].y = uvStartY;
            uvs[i2].x = uvEndX;
            uvs[c2].y = uvStartY;
            uvs[i3].x = uvEndX;
            uvs[c3].y = uvEndY;
        }

        MeshExtended.uv = uvs;

        // FadeType.Top makes corners 0 and 3 transparent, the top corners in the unskewed layout;
        // fade types not listed leave the colors from the previous call.
        switch ( ExtendedFadeType ) {
            case FadeType.None:
                colors[i0] = Diffuse;
                colors[i1] = Diffuse;
                colors[i2] = Diffuse;
                colors[i3] = Diffuse;
                break;

            case FadeType.Top:
                colors[0] = ColorMath.Transparent;
                colors[1] = Diffuse;
                colors[2] = Diffuse;
                colors[3] = ColorMath.Transparent;
                break;
        }
        MeshExtended.colors = colors;
    }

    public void CalcSizeMeshExtended() {
        // Uses the extended draw size instead of the fixed size, so the quad itself grows while
        // the UVs decide how the texture repeats across it.
        float drawWidth = ExtendedDrawWidth;
        float drawHeight = ExtendedDrawHeight;
        if ( BasicSkews != null ) {
            BasicSkews.SkewVertices( ref vertices, drawWidth, drawHeight );
        } else {
            vertices[0].x = 0;
            vertices[0].y = drawHeight;
            vertices[0].z = 0;
            vertices[1].x = 0;
            vertices[1].y = 0;
            vertices[1].z = 0;
            vertices[2].x = drawWidth;
            vertices[2].y = 0;
            vertices[2].z = 0;
            vertices[3].x = drawWidth;
            vertices[3].y = drawHeight;
            vertices[3].z = 0;
        }
        MeshExtended.vertices = vertices;
        MeshExtended.RecalculateBounds();
    }


    public void DestroyInternals() {
        // The meshes are Unity objects and are destroyed explicitly here, each only if it was
        // created.
        if ( this.MeshBasic != null ) UnityEngine.Object.Destroy( this.MeshBasic );
        if ( this.MeshExtended != null ) UnityEngine.Object.Destroy( this.MeshExtended );
        if ( this.MeshNone != null ) UnityEngine.Object.Destroy( this.MeshNone );
    }
}

/// <summary>
/// Sprite objects are really just quads that represent some sort of 2D image. There's no real reason
/// to be creating these often at all. Instead, we keep a list of them, and reset them at the start of
/// each new frame or at the end of the current frame, and just set them to the new values.
/// </summary>
public class SpriteObjectList {

    /// <summary>
    /// Halves are Width/2 and Height/2; InitialCount objects are made up front instead of 300.
    /// </summary>
    public SpriteObjectList( int FixedWidth, int FixedHeight, int InitialCount ) {
        // Each list registers itself in the static list so ResetAll reaches it. Pre-creating
        // objects through GetNextSpriteObject leaves the index at InitialCount - 1, so these
        // objects are handed out only after ResetAll rewinds it.
        this.FixedWidth = FixedWidth;
        this.FixedHalfWidth = FixedWidth / 2;
        this.FixedHeight = FixedHeight;
        this.FixedHalfHeight = FixedHeight / 2;
        for ( int i = 0; i < InitialCount; i++ ) GetNextSpriteObject();
        RegisteredSpriteObjectLists.Add( this );
    }

    public SpriteObjectList( int FixedWidth, int FixedHalfWidth, int FixedHeight, int FixedHalfHeight ) {
        this.FixedWidth = FixedWidth;
        this.FixedHalfWidth = FixedHalfWidth;
        this.FixedHeight = FixedHeight;
        this.FixedHalfHeight = FixedHalfHeight;

        // As in the other constructor, the 300 pre-made objects are handed out again once the
        // index is rewound to -1.
        for ( int i = 0; i < 300; i++ ) GetNextSpriteObject();

        RegisteredSpriteObjectLists.Add( this );
    }

    /// <summary>
    /// -1 means nothing has been handed out in the current pass; GetNextSpriteObject increments
    /// before use.
    /// </summary>
    int CurrentSpriteObjectIndex = -1;
    private static List<SpriteObjectList> RegisteredSpriteObjectLists = new List<SpriteObjectList>();
    private List<SpriteObject> snObjects = new List<SpriteObject>();
    int FixedWidth;
    int FixedHalfWidth;
    int FixedHeight;
    int FixedHalfHeight;

    /// <summary>
    /// Returns the next pooled object and creates one with this list's fixed size only when every
    /// existing one is in use this pass; a reused object keeps the meshes and settings it had
    /// before.
    /// </summary>
    public SpriteObject GetNextSpriteObject() {
        CurrentSpriteObjectIndex++;
        if ( CurrentSpriteObjectIndex < snObjects.Count ) return snObjects[CurrentSpriteObjectIndex];

        SpriteObject retVal = new SpriteObject( FixedWidth, FixedHalfWidth, FixedHeight, FixedHalfHeight );
        snObjects.Add( retVal );
        return retVal;
    }

    public void ClearSpriteObjects() {
        // Walks backward so RemoveAt does not shift entries still to be visited; the meshes are
        // destroyed before the object leaves the list.
        for ( int i = snObjects.Count - 1; i >= 0; i-- ) {
            this.snObjects[i].DestroyInternals();
            this.snObjects.RemoveAt( i );
        }
        this.CurrentSpriteObjectIndex = -1;
    }

    public static void ResetAll() {
        // With DestroySpriteObjectsBetweenFrames set, every list destroys all its objects and
        // meshes, so later requests build new ones; otherwise only the indices rewind, and the
        // objects are reused with their meshes intact.
        if ( Game.Instance.GameSettings.DestroySpriteObjectsBetweenFrames ) {
            for ( int i = 0; i < RegisteredSpriteObjectLists.Count; i++ ) RegisteredSpriteObjectLists[i].ClearSpriteObjects();
        } else {
            for ( int i = 0; i < RegisteredSpriteObjectLists.Count; i++ ) RegisteredSpriteObjectLists[i].CurrentSpriteObjectIndex = -1;
        }
    }
}
