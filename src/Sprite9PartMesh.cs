/*
 * Builds and updates a Unity mesh that draws a texture as a nine-slice: a 3×3 grid of quads whose
 * corner pieces keep their pixel size while the edge and center pieces stretch to fill a requested
 * rectangle. The constructor fixes the triangle index list once. SetFromDefinition then refreshes
 * color, UVs and vertex positions from a Sprite9PartMeshDefinition, so it can be called again
 * whenever the target rectangle or texture changes.
 */
using System;
using UnityEngine;

public class Sprite9PartMesh
{
    public Mesh mesh;

    /// <summary>
    /// Nine quads at four vertices and six triangle indices each give 36 vertices and 54 indices.
    /// Quad i owns vertices 4i to 4i+3. Quads 0–2 are the bottom row, 3–5 the middle row and 6–8
    /// the top row, each running left to right.
    /// </summary>
    protected int[] faces = new int[54];
    protected Vector3[] vertices = new Vector3[36];
    protected Vector2[] uvs = new Vector2[36];
    protected Color[] colors = new Color[36];

    /// <summary>
    /// SetColor compares against this to skip rewriting the color array when the color is
    /// unchanged; starting at black lets the constructor's white call go through.
    /// </summary>
    private Color lastColor = Color.black;

    public Sprite9PartMesh()
    {
        this.mesh = new Mesh();
        this.mesh.Clear();
        this.mesh.vertices = this.vertices;
        this.mesh.uv = this.uvs;
        this.mesh.normals = new Vector3[36];
        // Each quad's corners are ordered top-left, bottom-left, bottom-right, top-right (see
        // SetVertexesForIndex), so triangles (0,3,1) and (3,2,1) split it along the top-right to
        // bottom-left diagonal.
        for (int i = 0; i < 9; i++)
        {
            this.faces[i * 6] = i * 4;
            this.faces[i * 6 + 1] = i * 4 + 3;
            this.faces[i * 6 + 2] = i * 4 + 1;
            this.faces[i * 6 + 3] = i * 4 + 3;
            this.faces[i * 6 + 4] = i * 4 + 2;
            this.faces[i * 6 + 5] = i * 4 + 1;
        }
        // Triangles are set only here; later updates rewrite vertices, uvs and colors in place
        // against this fixed index list.
        this.mesh.triangles = this.faces;
        this.mesh.Optimize();

        this.SetColor(ColorMath.White);
    }

    private void SetColor(Color Diffuse)
    {
        if (Diffuse == this.lastColor)
            return;
        this.lastColor = Diffuse;

        for (int i = 0; i < colors.Length; i++)
            this.colors[i] = Diffuse;
        this.mesh.colors = this.colors;
    }

    public void SetFromDefinition(Sprite9PartMeshDefinition Def, Color Diffuse, float X, float Y, int Width, int Height)
    {
        // With no image or no texture the method returns without touching the mesh, which keeps
        // its previous geometry until the caller calls again on a later frame.
        if (Def.Image == null)
            return; //We can't determine how to affect the mesh if the texture hasn't loaded yet

        if (Def.Image.Texture == null)
        {
            Def.Image.QueueForLoading();
            return;
        }

        SetColor(Diffuse);

        this.SetUVs(Def);
        this.CalcVertices(Def, X, Y, Width, Height);
    }

    private void SetUVs(Sprite9PartMeshDefinition Def)
    {
        // UV rows are measured from the texture's bottom edge, matching Unity's bottom-left UV
        // origin. Example: a 64-pixel-wide texture with BorderLeft 8 and BorderRight 8 gives
        // column cuts at 0, 0.125, 0.875 and 1.
        this.SetUVForIndex(0, 0, this.UVXFromX(Def.BorderLeft, Def), this.UVYFromY(0, Def), this.UVYFromY(Def.BorderBottom, Def));
        this.SetUVForIndex(1, this.UVXFromX(Def.BorderLeft, Def), this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), this.UVYFromY(0, Def),
                                this.UVYFromY(Def.BorderBottom, Def));
        this.SetUVForIndex(2, this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1, this.UVYFromY(0, Def), this.UVYFromY(Def.BorderBottom, Def));
        this.SetUVForIndex(3, 0, this.UVXFromX(Def.BorderLeft, Def), this.UVYFromY(Def.BorderBottom, Def), this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));
        this.SetUVForIndex(4, this.UVXFromX(Def.BorderLeft, Def), this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), this.UVYFromY(Def.BorderBottom, Def),
                                this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));
        this.SetUVForIndex(5, this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1, this.UVYFromY(Def.BorderBottom, Def),
                                this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def));
        this.SetUVForIndex(6, 0, this.UVXFromX(Def.BorderLeft, Def), this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def), this.UVYFromY(Def.Image.Texture.height, Def));
        this.SetUVForIndex(7, this.UVXFromX(Def.BorderLeft, Def), this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def),
                                this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def), this.UVYFromY(Def.Image.Texture.height, Def));
        this.SetUVForIndex(8, this.UVXFromX(Def.Image.Texture.width - Def.BorderRight, Def), 1, this.UVYFromY(Def.Image.Texture.height - Def.BorderTop, Def),
                                this.UVYFromY(Def.Image.Texture.height, Def));

        this.mesh.uv = this.uvs;
    }

    /// <summary>
    /// Writes the four UVs in the same top-left, bottom-left, bottom-right, top-right order as the
    /// vertices, so vertex 4i gets (XStart, YEnd).
    /// </summary>
    private void SetUVForIndex(int Index, float XStart, float XEnd, float YStart, float YEnd)
    {
        this.uvs[Index * 4].x = XStart;
        this.uvs[Index * 4].y = YEnd;
        this.uvs[Index * 4 + 1].x = XStart;
        this.uvs[Index * 4 + 1].y = YStart;
        this.uvs[Index * 4 + 2].x = XEnd;
        this.uvs[Index * 4 + 2].y = YStart;
        this.uvs[Index * 4 + 3].x = XEnd;
        this.uvs[Index * 4 + 3].y = YEnd;
    }

    private void CalcVertices(Sprite9PartMeshDefinition Def, float X, float Y, int Width, int Height)
    {
        // Padding insets the whole grid inside the X, Y, Width, Height rectangle. Example: with
        // Width 100, borders 8 and 8 and padding 2 and 2, middleWidth is 80, and the columns start
        // at X+2, X+10 and X+90 and end at X+98.
        X += Def.PaddingLeft;
        Y += Def.PaddingBottom;

        int middleWidth = Width - Def.BorderLeft - Def.BorderRight - Def.PaddingLeft - Def.PaddingRight;
        // If the rectangle is smaller than borders plus padding, the middle collapses to zero but
        // the corner quads keep their full border size, so the mesh extends past Width or Height.
        if (middleWidth < 0)
            middleWidth = 0;
        int middleHeight = Height - Def.BorderTop - Def.BorderBottom - Def.PaddingTop - Def.PaddingBottom;
        if (middleHeight < 0)
            middleHeight = 0;

        // Borders serve both as texture pixel cut lines in SetUVs and as on-screen sizes here, so
        // corners draw at one unit per texture pixel.
        this.SetVertexesForIndex(0, X, Def.BorderLeft, Y, Def.BorderBottom);
        this.SetVertexesForIndex(1, X + Def.BorderLeft, middleWidth, Y, Def.BorderBottom);
        this.SetVertexesForIndex(2, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y, Def.BorderBottom);
        this.SetVertexesForIndex(3, X, Def.BorderLeft, Y + Def.BorderBottom, middleHeight);
        this.SetVertexesForIndex(4, X + Def.BorderLeft, middleWidth, Y + Def.BorderBottom, middleHeight);
        this.SetVertexesForIndex(5, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y + Def.BorderBottom, middleHeight);
        this.SetVertexesForIndex(6, X, Def.BorderLeft, Y + Def.BorderBottom + middleHeight, Def.BorderTop);
        this.SetVertexesForIndex(7, X + Def.BorderLeft, middleWidth, Y + Def.BorderBottom + middleHeight, Def.BorderTop);
        this.SetVertexesForIndex(8, X + Def.BorderLeft + middleWidth, Def.BorderRight, Y + Def.BorderBottom + middleHeight, Def.BorderTop);

        this.mesh.vertices = this.vertices;
        // Bounds are recomputed because the vertex extent changes with each call.
        this.mesh.RecalculateBounds();
    }

    private void SetVertexesForIndex(int Index, float X, float Width, float Y, float Height)
    {
        this.vertices[Index * 4].Set(X, Y + Height, 0);
        this.vertices[Index * 4 + 1].Set(X, Y, 0);
        this.vertices[Index * 4 + 2].Set(X + Width, Y, 0);
        this.vertices[Index * 4 + 3].Set(X + Width, Y + Height, 0);
    }

    /// <summary>
    /// Converts a texture pixel coordinate to a 0–1 UV by dividing by the texture width; UVYFromY
    /// does the same with the height.
    /// </summary>
    private float UVXFromX(float SpriteX, Sprite9PartMeshDefinition Def)
    {
        return SpriteX / Def.Image.Texture.width;
    }

    private float UVYFromY(float SpriteY, Sprite9PartMeshDefinition Def)
    {
        return SpriteY / Def.Image.Texture.height;
    }
}
