/*
 * Maps an image's exact sprite width and height to one of a fixed set of sprite object lists held
 * on Game, so that every image of the same size draws sprites from the same list.
 * GetSpriteListForImage does the lookup, first checking texture readiness and trying one texture
 * repair when the size is not positive. GetSpriteForImage builds on it by taking the next object
 * from the chosen list. ForceClose quits the application except on the editor and web player
 * platforms it lists.
 */
using UnityEngine;
public partial class Game {
	/// <summary>
	/// Returns null in three cases: no image or a texture that is not ready, a size that is still
	/// not positive after the repair attempt, or a size with no matching list. Callers must handle
	/// null.
	/// </summary>
	public SpriteObjectList GetSpriteListForImage( IGameImage Img ) {
		if ( Img == null || !Img.IsTextureReady ) {
			return null;
		}
		// The size is checked again after TryToRepairMissingTexture, and only the second check
		// decides. An image still reporting 0x64 returns null here without the log message at the
		// end of the method.
		if ( Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0 ) {
			Img.TryToRepairMissingTexture();
			if ( Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0 ) {
				return null;
			}
		}
		// Width is matched first and height second, and both must match exactly, with no rounding.
		// For 64x100, case 64 has no 100 entry, so its default breaks out of the switch and the
		// method falls through to the log and null. A 63x64 image fails in the same way.
		switch( Img.SpriteWidth ) {
			// Widths with only one known height test it with an if, so 2x4 breaks out and ends up
			// unmatched.
			case 2: if ( Img.SpriteHeight == 2 ) { return sn2x2; } break;
			case 4:
				switch ( Img.SpriteHeight ) {
					case 4: return sn4x4;
					case 128: return sn4x128;
					default: break;
				}//switch within case
				break;
			case 8: if ( Img.SpriteHeight == 8 ) { return sn8x8; } break;
			case 10: if ( Img.SpriteHeight == 16 ) { return sn10x16; } break;
			case 12: if ( Img.SpriteHeight == 12 ) { return sn12x12; } break;
			case 16:
				switch ( Img.SpriteHeight ) {
					case 16: return sn16x16;
					case 32: return sn16x32;
					default: break;
				}//switch within case
				break;
			case 18: if ( Img.SpriteHeight == 16 ) { return sn18x16; } break;
			case 22: if ( Img.SpriteHeight == 22 ) { return sn22x22; } break;
			case 24: if ( Img.SpriteHeight == 24 ) { return sn24x24; } break;
			case 32:
				switch ( Img.SpriteHeight ) {
					case 16: return sn32x16;
					case 32: return sn32x32;
					case 64: return sn32x64;
					case 128: return sn32x128;
					default: break;
				}//switch within case
				break;
			case 48: if ( Img.SpriteHeight == 48 ) { return sn48x48; } break;
			case 54: if ( Img.SpriteHeight == 54 ) { return sn54x54; } break;
			case 64:
				switch ( Img.SpriteHeight ) {
					case 8: return sn64x8;
					case 32: return sn64x32;
					case 64: return sn64x64;
					case 96: return sn64x96;
					case 128: return sn64x128;
					case 256: return sn64x256;
					case 512: return sn64x512;
					default: break;
				}//switch within case
				break;
			case 84: if ( Img.SpriteHeight == 84 ) { return sn84x84; } break;
			case 96: if ( Img.SpriteHeight == 96 ) { return sn96x96; } break;
			case 112: if ( Img.SpriteHeight == 112 ) { return sn112x112; } break;
			case 128:
				switch ( Img.SpriteHeight ) {
					case 4: return sn128x4;
					case 16: return sn128x16;
					case 32: return sn128x32;
					case 64: return sn128x64;
					case 72: return sn128x72;
					case 96: return sn128x96;
					case 128: return sn128x128;
					case 256: return sn128x256;
					case 512: return sn128x512;
					case 768: return sn128x768;
					default: break;
				}//switch within case
				break;
			case 146: if ( Img.SpriteHeight == 146 ) { return sn146x146; } break;
			case 180: if ( Img.SpriteHeight == 180 ) { return sn180x180; } break;
			case 200: if ( Img.SpriteHeight == 200 ) { return sn200x200; } break;
			case 256:
				switch ( Img.SpriteHeight ) {
					case 32: return sn256x32;
					case 64: return sn256x64;
					case 96: return sn256x96;
					case 128: return sn256x128;
					case 256: return sn256x256;
					case 300: return sn256x300;
					case 512: return sn256x512;
					case 768: return sn256x768;
					case 1024: return sn256x1024;
					default: break;
				}//switch within case
				break;
			case 280: if ( Img.SpriteHeight == 280 ) { return sn280x280; } break;
			// Orientation matters: 300x128 has a list, but 128x300 does not, because width 128 has
			// no 300 case.
			case 300:
				switch ( Img.SpriteHeight ) {
					case 128: return sn300x128;
					case 300: return sn300x300;
					default: break;
				}//switch within case
				break;
			case 384:
				switch ( Img.SpriteHeight ) {
					case 128: return sn384x128;
					case 384: return sn384x384;
					default: break;
				}//switch within case
				break;
			case 400:
				switch ( Img.SpriteHeight ) {
					case 128: return sn400x128;
					case 300: return sn400x300;
					case 400: return sn400x400;
					default: break;
				}//switch within case
				break;
			case 500: if ( Img.SpriteHeight == 300 ) { return sn500x300; } break;
			case 512:
				switch ( Img.SpriteHeight ) {
					case 16: return sn512x16;
					case 32: return sn512x32;
					case 64: return sn512x64;
					case 128: return sn512x128;
					case 256: return sn512x256;
					case 512: return sn512x512;
					case 768: return sn512x768;
					case 1024: return sn512x1024;
					default: break;
				}//switch within case
				break;
			case 550: if ( Img.SpriteHeight == 300 ) { return sn550x300; } break;
			case 600:
				switch ( Img.SpriteHeight ) {
					case 32: return sn600x32;
					case 300: return sn600x300;
					default: break;
				}//switch within case
				break;
			case 640: if ( Img.SpriteHeight == 640 ) { return sn640x640; } break;
			case 664: if ( Img.SpriteHeight == 1024 ) { return sn664x1024; } break;
			case 700: if ( Img.SpriteHeight == 300 ) { return sn700x300; } break;
			case 768:
				switch ( Img.SpriteHeight ) {
					case 128: return sn768x128;
					case 180: return sn768x180;
					case 256: return sn768x256;
					case 384: return sn768x384;
					case 512: return sn768x512;
					case 768: return sn768x768;
					case 1280: return sn768x1280;
					default: break;
				}//switch within case
				break;
			// Only this exact 960x1080 pairing is accepted for width 960; any other height falls
			// through to the failure path.
			case 960: if ( Img.SpriteHeight == 1080 ) { return sn960x1080; } break;
			case 1024:
				switch ( Img.SpriteHeight ) {
					case 32: return sn1024x32;
					case 64: return sn1024x64;
					case 256: return sn1024x256;
					case 512: return sn1024x512;
					case 1024: return sn1024x1024;
					default: break;
				}//switch within case
				break;
			case 1100: if ( Img.SpriteHeight == 512 ) { return sn1100x512; } break;
			case 1200: if ( Img.SpriteHeight == 1200 ) { return sn1200x1200; } break;
			case 1280: if ( Img.SpriteHeight == 1280 ) { return sn1280x1280; } break;
			case 1284: if ( Img.SpriteHeight == 1284 ) { return sn1284x1284; } break;
			case 1440:
				switch ( Img.SpriteHeight ) {
					case 16: return sn1440x16;
					case 900: return sn1440x900;
					default: break;
				}//switch within case
				break;
			case 1536: if ( Img.SpriteHeight == 1536 ) { return sn1536x1536; } break;
			case 1600: if ( Img.SpriteHeight == 16 ) { return sn1600x16; } break;
			case 1920:
				switch ( Img.SpriteHeight ) {
					case 256: return sn1920x256;
					case 1080: return sn1920x1080;
					case 1280: return sn1920x1280;
					default: break;
				}//switch within case
				break;
			case 2048:
				switch ( Img.SpriteHeight ) {
					case 1024: return sn2048x1024;
					case 2048: return sn2048x2048;
					default: break;
				}//switch within case
				break;
			case 3072: if ( Img.SpriteHeight == 3072 ) { return sn3072x3072; } break;
			case 3152: if ( Img.SpriteHeight == 1280 ) { return sn3152x1280; } break;
			case 4096: if ( Img.SpriteHeight == 2400 ) { return sn4096x2400; } break;
		}//switch ( width )
		// Reached for every size without a case. It both logs the image name and sets the visible
		// DebugText, for example "No standard image size 64x100!".
		ZenmevelDebugging.ZenmevelDebugLog( "Cannot Get Sprite for texture '" + Img.ImageDisplayName + "' because No standard image size " + Img.SpriteWidth + "x" + Img.SpriteHeight + "!", Verbosity.Displayed );
		Instance.DebugText = "No standard image size " + Img.SpriteWidth + "x" + Img.SpriteHeight + "!";
		return null;
	}
	/// <summary>
	/// Passes through null from the list lookup. Otherwise it returns whatever the size's list
	/// hands out next, so it shares state with every other image of that size.
	/// </summary>
	public SpriteObject GetSpriteForImage( IGameImage Img ) {
		SpriteObjectList list = GetSpriteListForImage( Img );
		if ( list == null )
			return null;
	
		return list.GetNextSpriteObject();
	}
	/// <summary>
	/// The platform comes from Configuration.GetApplicationPlatform rather than directly from
	/// Unity. The four listed cases return without doing anything.
	/// </summary>
	public void ForceClose() {
		switch ( Configuration.GetApplicationPlatform() ) {
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXWebPlayer:
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.WindowsEditor:
				//these dont support quit, and probably shouldn't even support this option
				return;
		}
		
			// Reached on every platform not listed above, such as the desktop players.
			UnityEngine.Application.Quit();
	
	}
}
