/*
 * Describes one block color: its light and dark tints, direction images, overlay animation and
 * chain and fanfare sound groups, all fetched from the running Game instance by the color's
 * integer index. The constructor sets the tints and sounds once, then calls Update(true) to load
 * images for the current core block style. Later Update calls reload images only when that style
 * has changed. LoadAll rebuilds the shared AllColors list so each color sits at the position equal
 * to its index, and links the colors into opposing pairs. Index 0 matches all colors, while
 * indices 7 and 8 are the sun and moon special colors.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockColor {
	/// <summary>
	/// Set only by LoadAll, which pairs 1 with 2, 3 with 4, 5 with 6 and sun with moon; color 0
	/// keeps null.
	/// </summary>
	public BlockColor OpposingColor =  null;

	public GameImage blockImageUp = null;
	public GameImage blockImageDown = null;
	public GameImage blockImageLeft = null;
	public GameImage blockImageRight = null;
	public GameImage blockImageUpDown = null;
	public GameImage blockImageLeftRight = null;
	public GameImage streamImage = null;
	public ShaderType streamImageShader = ShaderType.Additive;

	/// <summary>
	/// These defaults are kept by index 0 and by sun and moon, since the tint switch in the
	/// constructor only covers 1 through 6.
	/// </summary>
	public Color RawColorLight = ColorMath.AlmostWhite;
	public Color RawColorDark = ColorMath.AlmostBlack;

	/// <summary>
	/// Indexed directly by chain length. The constructor fills slots 2 to 20, so slots 0 and 1 stay
	/// null, as does any slot whose sound key is missing.
	/// </summary>
	public GameSoundGroup[] ChainSounds = new GameSoundGroup[21];
	/// <summary>
	/// The constructor fills slots 1 to 5; slot 0 and any slot with a missing sound stay null.
	/// </summary>
	public GameSoundGroup[] FanfareSounds = new GameSoundGroup[6];

	/// <summary>
	/// This frame list is reused across style changes; Update empties it before FillAnimationList
	/// refills it with the current style's overlay frames.
	/// </summary>
	private List<GameImage> OverlayAnimation = new List<GameImage>();
	public GameImageAnimator OverlayAnimator = null;

	public int ColorIndex = 0;
	/// <summary>
	/// Differs from ColorIndex only for sun and moon, which each emit the other's index.
	/// </summary>
	public int EmitsColorIndex = 0;
	public bool MatchesAll = false;
	public bool HasRenderedForPalette = false;

	/// <summary>
	/// The style whose images are currently loaded; Update compares it with the game's current
	/// style to decide whether to reload.
	/// </summary>
	public string CurrentCoreBlockStyle = "";

	public const int FIRST_EXTENDED_COLOR = 7;				//this is a special flag used for extended colors (sun/moon)
	public const int COLOR_SUN = 7;
	public const int COLOR_MOON = 8;
	public const int MAX_COLOR_INDEX = 8;					//just the max number of colors we can have
	public const int STANDARD_COLOR_COUNT = 6;				//there are this many regular colors; we can have more, but we don't always use them
	public const int MINIMUM_ALLOWED_DISTINCT_COLORS = 1;

	public BlockColor( int ColorIndex )
	{
		this.ColorIndex = ColorIndex;
		this.EmitsColorIndex = ColorIndex;					//by default, these are the same
		int RawColor = this.ColorIndex;						//generally, the file names match our integer index
		// Only sun (7) and moon (8) pass this test; index 0 and indices 1 to 6 go to the tint
		// switch.
		if ( this.ColorIndex > BlockColor.STANDARD_COLOR_COUNT )
		{
			switch ( this.ColorIndex )
			{
			case BlockColor.COLOR_SUN:
				// RawColor feeds the sound paths below, so sun loads its sound groups from
				// "Block6" and moon loads them from "Block4".
				RawColor = 6;  EmitsColorIndex = BlockColor.COLOR_MOON;
				break;
			case BlockColor.COLOR_MOON:
				RawColor = 4;  EmitsColorIndex = BlockColor.COLOR_SUN;
				break;
			}
		}
		else
		{
			switch ( this.ColorIndex )		//these are the actual colors; the color indexes may change
			{
			case 1: //Red
				this.RawColorLight = ColorMath.FromRGB( 216, 84, 84 );
				this.RawColorDark = ColorMath.FromRGB( 134, 34, 34 );
				break;
			case 2:
				this.RawColorLight = ColorMath.FromRGB( 130, 200, 192 );
				this.RawColorDark = ColorMath.FromRGB( 74, 114, 109 );
				break;
			case 3: //Green
				this.RawColorLight = ColorMath.FromRGB( 80, 219, 51 );
				this.RawColorDark = ColorMath.FromRGB( 0, 116, 28 );
				break;
			case 4: //Pink
				this.RawColorLight = ColorMath.FromRGB( 217, 142, 217 );
				this.RawColorDark = ColorMath.FromRGB( 162, 73, 141 );
				break;
			case 5: //Blue
				this.RawColorLight = ColorMath.FromRGB( 86, 193, 255 );
				this.RawColorDark = ColorMath.FromRGB( 6, 102, 181 );
				break;
			case 6: //Yellow
				this.RawColorLight = ColorMath.FromRGB( 242, 242, 121 );
				this.RawColorDark = ColorMath.FromRGB( 135, 127, 35 );
				break;
			}
		}
		// The stream image is keyed by ColorIndex, not RawColor, so sun and moon each load a
		// stream image of their own.
		this.streamImage = Game.Instance.LoadImage( "Streams/" + this.ColorIndex, true );
		string ChainPath;
		// For example, color 3 looks up "Block3/Chain2" through "Block3/Chain20".
		for ( int chainIterator = 2; chainIterator <= 20; chainIterator ++ )
		{
			ChainPath = "Block" + RawColor + "/Chain" + chainIterator;
			if ( Game.Instance.Sounds.ContainsKey( ChainPath ) ) this.ChainSounds[ chainIterator ] = Game.Instance.Sounds[ ChainPath ];
		}
		for ( int fanfareIterator = 1; fanfareIterator <= 5; fanfareIterator ++ )
		{
			ChainPath = "Block" + RawColor + "/Fanfare" + fanfareIterator;
			if ( Game.Instance.Sounds.ContainsKey( ChainPath ) ) this.FanfareSounds[ fanfareIterator ] = Game.Instance.Sounds[ ChainPath ];
		}

		if ( this.ColorIndex == 0 ) this.MatchesAll = true;
		// The load is forced because CurrentCoreBlockStyle starts empty; if the game's style were
		// also empty, the comparison alone would skip the first load.
		this.Update(true);
	}

	/// <summary>
	/// Loads the images again; can be called when we change skins.
	/// </summary>
	public void Update( bool ForceUpdate )
	{
		if ( this.CurrentCoreBlockStyle != Game.Instance.CurrentCoreBlockStyle || ForceUpdate )
		{
			this.CurrentCoreBlockStyle = Game.Instance.CurrentCoreBlockStyle;
			// For example, style S and color 3 give "CoreBlockStyles/S/3/".
			string colorString = "CoreBlockStyles/" + this.CurrentCoreBlockStyle + "/" + this.ColorIndex + "/";
			// Sun and moon replace the styled path with a fixed folder, so they look the same
			// under every style.
			if ( this.ColorIndex > BlockColor.STANDARD_COLOR_COUNT )
			{
				switch ( this.ColorIndex )
				{
				case BlockColor.COLOR_SUN: colorString = "SpecialBlocks/Sun/"; break;	//no style support
				case BlockColor.COLOR_MOON: colorString = "SpecialBlocks/Moon/"; break;	//no style support
				}
			}
			this.blockImageUp = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionUp", true );
			this.blockImageDown = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionDown", true );
			this.blockImageLeft = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionLeft", true );
			this.blockImageRight = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionRight", true );
			this.blockImageUpDown = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionUpDown", true );
			this.blockImageLeftRight = Game.Instance.LoadImageRaw( "Images/" + colorString + "DirectionLeftRight", true );
			this.OverlayAnimation.Clear();
			Game.Instance.FillAnimationList( OverlayAnimation, colorString + "/Overlay", true );
			this.OverlayAnimator = Game.Instance.LoadAnimator( colorString + "/Overlay", OverlayAnimation, true );

		}
	}

	/// <summary>
	/// Returns null for any direction that has no image of its own.
	/// </summary>
	public GameImage GetImageForDirection( BlockDirection Direction )
	{
		if ( Direction == BlockDirection.Up ) return this.blockImageUp;
		else if ( Direction == BlockDirection.Right ) return this.blockImageRight;
		else if ( Direction == BlockDirection.Down ) return this.blockImageDown;
		else if ( Direction == BlockDirection.Left ) return this.blockImageLeft;
		else if ( Direction == BlockDirection.UpDown ) return this.blockImageUpDown;
		else if ( Direction == BlockDirection.LeftRight ) return this.blockImageLeftRight;
		else return null;
	}

	/// <summary>
	/// Picks the localization key by context. For example, color 5 with BeforeBlockPlural reads
	/// "BlockColorBeforeBlockPlural_5", and any other context falls back to "BlockColor_5".
	/// </summary>
	public string ColorName( ColorContext Context )
	{
		switch ( Context )
		{
		case ColorContext.BeforeBlock:
			return Language.Current.GetValue( "BlockColorBeforeBlock_" + this.ColorIndex );
		case ColorContext.BeforeBlockPlural:
			return Language.Current.GetValue( "BlockColorBeforeBlockPlural_" + this.ColorIndex );
		default:
			return Language.Current.GetValue( "BlockColor_" + this.ColorIndex );
		}
	}

	public string GetColorTooltip()
	{
		return Language.Current.GetValue( "BlockColor_" + this.ColorIndex + "_ToolTip" );
	}

	/// <summary>
	/// LoadAll fills this list in index order, so AllColors[i].ColorIndex equals i for i from 0 to
	/// 8. The sun and moon lookups in LoadAll depend on that.
	/// </summary>
	public static List<BlockColor> AllColors = new List<BlockColor>();
	public static void LoadAll( string Filename )
	{
		// Clearing first keeps repeated LoadAll calls from adding duplicate entries.
		BlockColor.AllColors.Clear();
		BlockColor color1 = new BlockColor( 0 );
		BlockColor.AllColors.Add( color1 );
		int iterator = 1;
		// Builds the colors two at a time and links each pair: iterator 1 makes colors 1 and 2,
		// iterator 3 makes 3 and 4, iterator 5 makes 5 and 6, and the loop ends with iterator at
		// 7.
		while ( iterator <= 6 )
		{
			color1 = new BlockColor( iterator ); iterator ++;
			BlockColor color2 = new BlockColor( iterator ); iterator ++;
			color1.OpposingColor = color2; color2.OpposingColor = color1;
			BlockColor.AllColors.Add( color1 );
			BlockColor.AllColors.Add( color2 );
		}
		// Sun and moon are added unpaired here and linked to each other after the loop.
		while ( iterator <= 8 )
		{
			color1 = new BlockColor( iterator ); iterator ++;
			BlockColor.AllColors.Add( color1 );
		}
		BlockColor.AllColors[ BlockColor.COLOR_SUN ].OpposingColor = BlockColor.AllColors[ BlockColor.COLOR_MOON ];
		BlockColor.AllColors[ BlockColor.COLOR_MOON ].OpposingColor = BlockColor.AllColors[ BlockColor.COLOR_SUN ];
	}
}
