/// <summary>
/// Places one image of a theme layer at a fixed-point location and draws it, optionally with
/// scrolling texture coordinates, a fade and keyframe playback. SetImage loads the image from the
/// theme's folder and records its width, which the owning layer reads through ImageSize before it
/// starts scrolling. Each Update advances the UV offset and the keyframes. Render then draws Image1
/// at the location plus the caller's offset and, for the GameLogo type, a second image to its
/// right. Where the size is cached, the width serves as both dimensions.
/// </summary>
public class GameThemeSprite
{
	public string SpriteName = string.Empty;
	public GameThemeLayer Layer;
	public FInt LocationX = Mat.Zero;
	public FInt LocationY = Mat.Zero;
	GameImage Image1;
	GameImage Image2;
	public ScrollingDirection UVScrollDirection = ScrollingDirection.None;
	int uvScrollSpeedRaw;
	FInt uvScrollSpeedInternal = Mat.Zero;
	public int SideLength;
	public bool FlipTextureX;
	public bool FlipTextureY;
	public string Keyframing = string.Empty;
	public KeyframeAnimation KeyframeAnimation;
	float alphaFloat = 1f;
	int alphaInt = 1000;
	public FInt UVX = Mat.Zero;
	public FInt UVY = Mat.Zero;
	public bool UseUV = false;
	ZenmevelRectangle bounds = ZenmevelRectangle.Create(0,0,0,0);
	string imageName = string.Empty;
	bool boundsHaveBeenInitialized = false;
	/// <summary>
	/// Width recorded from the last image loaded; SetLocationFromCursor uses it as both the width
	/// and the height of the bounds.
	/// </summary>
	int imageSize = 0;
	public int Rotation = 0;
	SpecialSpriteType specialType = SpecialSpriteType.None;

	public GameThemeSprite( GameThemeLayer Layer)
	{
		this.Layer = Layer;
		this.Layer.Sprites.Add(this);
	}
	
	public int AlphaInt
	{
		get { return this.alphaInt; }
		set {
			this.alphaInt = value;
			// Alpha is kept in thousandths, so 500 becomes 0.5. Render skips the sprite at 0 or
			// below and tints it when below 1.
			this.alphaFloat = this.alphaInt / 1000f;
		}
	}
	public int UVScrollSpeedRaw
	{
		get { return this.uvScrollSpeedRaw; }
		set {
			this.uvScrollSpeedRaw = value;
			// Tenths per Update, so a raw value of 15 moves the UV offset by 1.5 on each Update.
			this.uvScrollSpeedInternal = (FInt)value / (FInt)10;
		}
	}

	
	public void SetLocationFromCursor(ZenmevelPoint NewLocation)
	{
		this.SetLocationFromCursor( (FInt)NewLocation.X, (FInt)NewLocation.Y );
	}
	
	public void SetLocationFromCursor(FInt X, FInt Y)
	{
		if ( this.LocationX == X && this.LocationY == Y && !this.boundsHaveBeenInitialized )
			return;
		
		this.LocationX = X;
		this.LocationY = Y;
		// The bounds are shifted by the theme's alignment, while LocationX and LocationY stay
		// unaligned and are what Render draws from.
		this.bounds.X = X.IntValue + this.Layer.Theme.AlignX;
		this.bounds.Y = Y.IntValue + this.Layer.Theme.AlignY;

		if ( imageSize > 0 )
		{
			this.bounds.Width = imageSize;
			this.bounds.Height = imageSize;
		}
		else if ( this.Image1 != null )
		{
			this.bounds.Width = this.Image1.SpriteWidth;
			this.bounds.Height = this.Image1.SpriteHeight;
			
			// The second image sits beside the first, as in the GameLogo draw, so its width widens
			// the bounds.
			if ( this.Image2 != null )
				this.bounds.Width += this.Image2.SpriteWidth;
		}
		
		this.boundsHaveBeenInitialized = true;
	}
	
	public GameImage GetImage1()
	{
		return this.Image1;
	}
	public GameImage GetImage2()
	{
		return this.Image2;
	}

	public ZenmevelRectangle Bounds
	{
		get {
			// An all-zero rectangle is treated as never set and is filled lazily from the location
			// and Image1, without the theme alignment.
			if ( this.bounds.X == 0 && this.bounds.Y == 0 && this.bounds.Width == 0 && this.bounds.Height == 0 )
			{
				this.bounds.X = this.LocationX.IntValue;
				this.bounds.Y = this.LocationY.IntValue;
				if ( this.Image1 != null )
				{
					this.bounds.Width = this.Image1.SpriteWidth;
					this.bounds.Height = this.Image1.SpriteHeight;
					
					if ( this.Image2 != null )
						this.bounds.Width += this.Image2.SpriteWidth;
				}
			}
			return this.bounds;
		}
	}
	public string ImageName
	{
		get { return this.imageName; }
	}
	public int ImageSize
	{
		get {
			// Prefers the loaded image's width and falls back to the cached size, so it reads 0
			// until an image exists.
			if (this.Image1 != null)
				return this.Image1.SpriteWidth;
			else
				return imageSize;
		}
	}
	
	/// <summary>
	/// Whether the sprite's image is streamed in ahead of normal-priority images.
	/// </summary>
	public bool IsHighPriorityLoad
	{
		get { return Image1 != null && Image1.IsHighPriorityLoad; }
		set { if ( Image1 != null ) Image1.IsHighPriorityLoad = value; }
	}

	public void SetImage(string ImageName)
	{
		// Setting the same name again does not reload the image.
		if ( this.imageName == ImageName )
			return;
		
		this.imageName = ImageName;
		this.imageSize = ImageSize;

		if ( this.imageName != string.Empty )
		{
			// The path is the theme's folder under Themes plus the given name, and the image is
			// loaded with clamped wrapping.
			Image1 = Cutscene.LoadImageRaw( "Themes/" + this.Layer.Theme.ThemeFolder + "/" + ImageName, 32, UnityEngine.TextureWrapMode.Clamp );
			imageSize = Image1.SpriteWidth;
		}
	}

	public SpecialSpriteType SpecialType
	{
		get { return this.specialType; }
		set {
			if ( this.specialType == value )
				return;
			
			this.specialType = value;
		}
	}
	

	public void Update()
	{
		// UV scrolling needs an image with positive dimensions. Once it starts, UseUV stays true
		// and Render switches to the UV draw call.
		if ( this.UVScrollDirection != ScrollingDirection.None && this.Image1 != null && this.uvScrollSpeedInternal > Mat.Zero && this.Image1.SpriteHeight > 0 && this.Image1.SpriteWidth > 0 )
		{
			UseUV = true;
			switch (this.UVScrollDirection )
			{
				case ScrollingDirection.Up:
					this.UVY -= this.uvScrollSpeedInternal;
					// The offset is folded back into the image's size: with height 256, UVY at 1
					// and a speed of 2.5, UVY becomes -1.5 and then 254.5.
					while ( this.UVY < 0 )
					{
						this.UVY = this.Image1.SpriteHeight + this.UVY;
					}
					break;
				case ScrollingDirection.Left:
					this.UVX -= this.uvScrollSpeedInternal;
					while ( this.UVX < 0 )
					{
						this.UVX = this.Image1.SpriteWidth + this.UVX;
					}
					break;
				case ScrollingDirection.Down:
					this.UVY += this.uvScrollSpeedInternal;
					while ( this.UVY > this.Image1.SpriteHeight )
					{
						this.UVY -= this.Image1.SpriteHeight;
					}
					break;
				case ScrollingDirection.Right:
					this.UVX += this.uvScrollSpeedInternal;
					while ( this.UVX > this.Image1.SpriteWidth )
					{
						this.UVX -= this.Image1.SpriteWidth;
					}
					break;
			}
		}
		
		if ( this.Keyframing != string.Empty )
		{
			// The first Update only builds the animation from the Keyframing text; stepping starts
			// on the next call.
			if ( this.KeyframeAnimation == null )
			{
				this.KeyframeAnimation = new KeyframeAnimation( this.Keyframing, this.Layer.LayerName + ": " + this.SpriteName );
			}
			else
			{
				this.KeyframeAnimation.FixedTimingUpdate();
			}
		}
	}

	public void Render( UnityRenderer R, int OffsetX, int OffsetY, UnityEngine.Color Diffuse )
	{
		if ( this.Image1 != null )
		{
			if ( alphaFloat <= 0f )
				return;
			else if ( alphaFloat < 1f )
				Diffuse = ColorMath.FromAlphaAndColor(Diffuse, alphaFloat);
			
			if ( this.KeyframeAnimation != null )
			{
			}
			else if (this.UseUV)
			{
				R.DrawImage( this.Image1, LocationX.IntValue + OffsetX, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, Rotation, 0, FlipTextureX, FlipTextureY, UVX.ToFloatNonSim(), UVY.ToFloatNonSim(), Image1.SpriteWidth, Image1.SpriteHeight, uvScrollSpeedInternal > Mat.Zero || Rotation != 0, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
			}
			else
			{
				R.DrawImage( Image1, LocationX.IntValue + OffsetX, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, (float)Rotation, 0, FlipTextureX, FlipTextureY,
				             this.Rotation != 0, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
			}
			
			switch ( this.SpecialType )
			{
				case SpecialSpriteType.GameLogo:
                        	// Image2 is drawn right next to Image1's right edge, unflipped, with
                        	// the same tint and rotation.
                        	R.DrawImage( Image2, LocationX.IntValue + OffsetX + this.Image1.SpriteWidth, LocationY.IntValue + OffsetY, Diffuse, ShaderType.Normal, (float)Rotation, 0, false, false,
			             this.Rotation != 0, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
                        	break;
			}
		}

	}

	public void RenderBorder( UnityRenderer R, int OffsetX, int OffsetY, UnityEngine.Color BorderColor )
	{
		if ( this.Image1 != null )
		{
			R.DrawUnityRect( new UnityEngine.Rect( LocationX.ToFloatNonSim() + OffsetX, LocationY.ToFloatNonSim() + OffsetY, Image1.SpriteWidth, Image1.SpriteHeight), ZenmevelLineType.Basic, 1.5f, BorderColor,  DrawIn.GameUnits, DrawLayer.DebugText);
		}
	}
}
