/*
 * Holds one layer of a theme's sprites. When the layer scrolls, it moves every sprite on each
 * update and wraps any sprite that leaves one edge of the group back to the opposite edge, so the
 * strip repeats. Scrolling waits until every sprite reports a nonzero ImageSize; the wrap range is
 * then measured once from the sprites' positions and cached. After any scrolling, each sprite's
 * own Update runs, so UV scrolling and keyframes advance even on still layers.
 */
using System.Collections.Generic;

public class GameThemeLayer
{
	public string LayerName = string.Empty;
	public bool IsVisible = true;
	public bool IsDrawnBelowBackground = false;
	public bool IsCutsceneDrawnHere = false;
	public bool IsSkippedDuringCutscene = false;
	public ScrollingDirection ScrollDirection = ScrollingDirection.None;
	FInt scrollSpeedInternal = Mat.Zero;
	int scrollSpeedRaw;
	public List<GameThemeSprite> Sprites = new List<GameThemeSprite>();
	FInt ScrollingLoopsTo = Mat.Zero;
	FInt ScrollingLoopsFrom = Mat.Zero;
	/// <summary>
	/// Set after the first measurement and never cleared here, so moving sprites afterwards does
	/// not change the wrap range.
	/// </summary>
	bool HasFoundScrollingLoopsTo = false;
	bool AllScrollingSpritesLoaded = false;

	public GameTheme Theme;
	
	public GameThemeLayer(GameTheme Theme)
	{
		this.Theme = Theme;
		// Construction registers the layer in its theme, so creating a layer is enough to add it.
		this.Theme.Layers.Add(this);
	}

	public int ScrollSpeedRaw
	{
		get { return this.scrollSpeedRaw; }
		set {
			this.scrollSpeedRaw = value;
			// The raw speed is in tenths of a unit per update: 25 gives 2.5.
			this.scrollSpeedInternal = (FInt)value / (FInt)10;
		}
	}
	public void Update()
	{
		if ( this.ScrollDirection != ScrollingDirection.None && this.scrollSpeedInternal > Mat.Zero )
		{
			// Sprites whose images have not loaded report size 0. The check repeats on each update
			// until every sprite is ready, then stops.
			if ( !AllScrollingSpritesLoaded )
			{	
				AllScrollingSpritesLoaded = true;
				foreach ( GameThemeSprite Sprite in Sprites )
				{
					if (Sprite.ImageSize == 0)
					{
						AllScrollingSpritesLoaded = false;
						break;
					}
				}
			}
			
			if ( AllScrollingSpritesLoaded )
			{
				switch ( this.ScrollDirection )
				{
					case ScrollingDirection.Up:
						if ( !HasFoundScrollingLoopsTo )
						{
							// The sentinels start outside any expected coordinate; after the loop,
							// LoopsTo holds the largest Y and LoopsFrom the smallest.
							ScrollingLoopsTo = (FInt)(-10000);
							ScrollingLoopsFrom = (FInt)10000;
							foreach ( GameThemeSprite Sprite in Sprites )
							{
								if ( Sprite.LocationY > ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationY;
								if ( Sprite.LocationY < ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationY;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite Sprite in Sprites )
						{
							Sprite.LocationY -= scrollSpeedInternal;
							// A sprite wraps once its bottom edge passes above the topmost start.
							// With sprites at 0 and 256 and size 256, one at Y -257 has its bottom
							// at -1 and moves to 256 + (-1) = 255, keeping the overshoot.
							if ( Sprite.LocationY + Sprite.ImageSize < ScrollingLoopsFrom )
							{
								Sprite.LocationY = ScrollingLoopsTo + ((Sprite.LocationY + Sprite.ImageSize) - ScrollingLoopsFrom );
							}
						}
						break;
					// Same logic as Up, on the X axis.
					case ScrollingDirection.Left:
						if ( !HasFoundScrollingLoopsTo )
						{
							ScrollingLoopsTo = (FInt)(-10000);
							ScrollingLoopsFrom = (FInt)10000;
							foreach ( GameThemeSprite Sprite in Sprites )
							{
								if ( Sprite.LocationX > ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationX;
								if ( Sprite.LocationX < ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationX;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite Sprite in Sprites )
						{
							Sprite.LocationX -= scrollSpeedInternal;
							if ( Sprite.LocationX + Sprite.ImageSize < ScrollingLoopsFrom)
							{
								Sprite.LocationX = ScrollingLoopsTo + ( (Sprite.LocationX + Sprite.ImageSize) - ScrollingLoopsFrom );
							}
						}
						break;
					case ScrollingDirection.Down:
						if ( !HasFoundScrollingLoopsTo )
						{
							// For downward scrolling, LoopsTo is the smallest Y and LoopsFrom is
							// the largest bottom edge.
							ScrollingLoopsTo = (FInt)10000;
							ScrollingLoopsFrom = (FInt)(-10000);
							foreach ( GameThemeSprite Sprite in Sprites )
							{
								if ( Sprite.LocationY < ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationY;
								if ( Sprite.LocationY+ Sprite.ImageSize > ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationY + Sprite.ImageSize;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite Sprite in Sprites )
						{
							Sprite.LocationY += scrollSpeedInternal;
							// A sprite wraps once its top edge passes the lowest bottom edge. With
							// sprites at 0 and 256 and size 256, the range is 0 to 512, so Y 513
							// becomes 0 + 1 = 1.
							if ( Sprite.LocationY > ScrollingLoopsFrom )
							{
								Sprite.LocationY = ScrollingLoopsTo + (Sprite.LocationY - ScrollingLoopsFrom);
							}
						}
						break;
					// Mirror of Down, on the X axis.
					case ScrollingDirection.Right:
						if ( !HasFoundScrollingLoopsTo )
						{
							ScrollingLoopsTo = (FInt)10000;
							ScrollingLoopsFrom = (FInt)(-10000);
							foreach ( GameThemeSprite Sprite in Sprites )
							{
								if ( Sprite.LocationX < ScrollingLoopsTo )
									ScrollingLoopsTo = Sprite.LocationX;
								if ( Sprite.LocationX+ Sprite.ImageSize > ScrollingLoopsFrom )
									ScrollingLoopsFrom = Sprite.LocationX + Sprite.ImageSize;
							}
							HasFoundScrollingLoopsTo = true;
						}
						foreach ( GameThemeSprite Sprite in Sprites )
						{
							Sprite.LocationX += scrollSpeedInternal;
							if ( Sprite.LocationX > ScrollingLoopsFrom )
							{
								Sprite.LocationX = ScrollingLoopsTo + (Sprite.LocationX - ScrollingLoopsFrom);
							}
						}
						break;
				}
			}
		}

		foreach ( GameThemeSprite Sprite in Sprites )
		{
			Sprite.Update();
		}
	}
}
