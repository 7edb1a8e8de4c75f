/*
 * Holds the settings for a nine-slice drawn by Sprite9PartMesh: the texture, its border sizes in
 * pixels and padding. Offsets and Padding set fields after construction and return the same
 * instance so calls can chain.
 */
using UnityEngine;

public class Sprite9PartMeshDefinition
{
    public GameImage Image;

    public int BorderTop;
    public int BorderLeft;
    public int BorderRight;
    public int BorderBottom;

    public int OffsetX;
    public int OffsetY;

    /// <summary>
    /// Sprite9PartMesh.CalcVertices subtracts these from the target size; left and bottom also
    /// shift the grid's origin.
    /// </summary>
    public int PaddingTop;
    public int PaddingLeft;
    public int PaddingRight;
    public int PaddingBottom;

    public Sprite9PartMeshDefinition(int BorderTop, int BorderLeft, int BorderRight, int BorderBottom)
    {
        this.BorderTop = BorderTop;
        this.BorderLeft = BorderLeft;
        this.BorderRight = BorderRight;
        this.BorderBottom = BorderBottom;
    }

    public Sprite9PartMeshDefinition Offsets(int OffsetX, int OffsetY)
    {
        this.OffsetX = OffsetX;
        this.OffsetY = OffsetY;
        return this;
    }

    public Sprite9PartMeshDefinition Padding(int PaddingTop, int PaddingLeft, int PaddingRight, int PaddingBottom)
    {
        this.PaddingTop = PaddingTop;
        this.PaddingLeft = PaddingLeft;
        this.PaddingRight = PaddingRight;
        this.PaddingBottom = PaddingBottom;
        return this;
    }
}
