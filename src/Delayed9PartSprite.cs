/*
 * Pools 9-part sprite draw requests and the meshes that draw them, so each frame reuses objects
 * instead of allocating new ones. GetNextFree hands out the next pooled request and adds it to its
 * layer's list in DelayedRenderer, and Set9PartMeshToDisplay then fills it in. At render time a
 * request culls itself, fills the next pooled mesh and draws it at once. Both cursors only grow
 * until set back to -1.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class Delayed9PartSprite
{

	/// <summary>
	/// A value of -1 means nothing has been handed out yet, so the next GetNextFree returns index
	/// 0.
	/// </summary>
	static int lastUsedIndex = -1;


	public int DelayedIndex;

	//The actual variables that are used for a 9PartSprite
	Sprite9PartMeshDefinition Def;

	float X;
	float Y;
	int Width;
	int Height;
	Color DiffuseColor;

	public Delayed9PartSprite(int DelayedIndex)
	{
		this.DelayedIndex = DelayedIndex;
	}

	static List<Delayed9PartSprite> baseList = new List<Delayed9PartSprite>();

	public static int CurrentSprite9PartIndex = -1;
	static List<Sprite9PartMesh> sn9Parts = new List<Sprite9PartMesh>();

	public static void ResetUsage()
	{
		lastUsedIndex = -1;
	}

	public static Delayed9PartSprite GetNextFree(DrawLayer Layer)
	{
		lastUsedIndex++;

	    // The pool grows only once the cursor passes its end. With 3 pooled, calls return 0, 1 and
	    // 2, and the fourth creates index 3.
	    if (lastUsedIndex >= baseList.Count)
	    {
	        Delayed9PartSprite newPlane = new Delayed9PartSprite(lastUsedIndex);
	        baseList.Add(newPlane);
	    }

	    Delayed9PartSprite newlyReturned = baseList[lastUsedIndex];
		// Clearing Def means a request that is never filled gets skipped at render time.
		newlyReturned.Def = null;

		DelayedRenderer.listsByDrawLayer[(int)Layer].Sprite9Parts.Add(newlyReturned);

		return newlyReturned;
	}

	public void Set9PartMeshToDisplay(
		Sprite9PartMeshDefinition Def,
		float X, float Y, int Width, int Height,
		Color DiffuseColor)
	{

		this.Def = Def;

		this.X = X;
		this.Y = Y;

		this.Width = Width;
		this.Height = Height;

		this.DiffuseColor = DiffuseColor;
	}


	public static Sprite9PartMesh GetNextSprite9PartMesh()
	{
		CurrentSprite9PartIndex++;

		if (CurrentSprite9PartIndex < sn9Parts.Count)
		{
			return sn9Parts[CurrentSprite9PartIndex];
		}

		Sprite9PartMesh newPlaneMesh = new Sprite9PartMesh();

		sn9Parts.Add(newPlaneMesh);

		return newPlaneMesh;
	}
	
	public void RenderUseDrawMeshNow(int CurrentZIndex)
	{


		if (Def == null)
		{
			return;
		}

		// Culls only sprites that lie wholly off screen; a partly visible one is still drawn.
		if (X > Game.Instance.ActualWidth)
		{
			return;
		}

		if (Y > Game.Instance.ActualHeight)
		{
			return;
		}

		if (X + Width < 0)
		{
			return;
		}

		if (Y + Height < 0)
		{
			return;
		}


		Sprite9PartMesh SpriteMesh = GetNextSprite9PartMesh();

		SpriteMesh.SetFromDefinition(Def, DiffuseColor,
								 X + Def.OffsetX, Y - Def.OffsetY,
								 Width, Height);

		if( Def.Image != null )
		if (Def.Image.Texture != null)
		{
				Material SharedMaterial = Def.Image.GetMaterial(FinalShaderType.Normal, true);

				if( SharedMaterial == null ) return;
			
			// Calls SetPass only when the image differs from the last one drawn, so runs of the
			// same image reuse the bound material.
			if(Def.Image.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow)
			{
					Def.Image.GetMaterial(FinalShaderType.Normal, true).SetPass(0);
				
				DelayedRenderer.LastDirect_MaterialSetCount ++;
			}
			
			Graphics.DrawMeshNow(SpriteMesh.mesh, new Vector3(0, 0, CurrentZIndex), Quaternion.identity);
			
			DelayedRenderer.LastGameImageIDForDrawMeshNow = Def.Image.ID;
		}

	}
}
