/*
 * Holds the fixed per-type settings for each DebrisType: sprite, radius, category flags, speed and
 * spin limits, and whether it despawns by distance. Initialize builds one instance per enum value
 * into Lookup and sorts them into the Asteroids, IceChunks, SpaceJunks and per-size junk lists, so
 * it must run before those are read. The constructor's switch assigns each type's image path,
 * image size and radius. It then adds category-wide speed and spin values and loads the image.
 */
using System;
using System.Collections.Generic;

using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.ExternalVis;

public class DebrisTypeData
{
	public readonly DebrisType Type;

	public readonly GameImage Image;
	public readonly int Radius;

	public readonly int BaseSpeed;
	public readonly float SpeedMinMultiplier;
	public readonly float SpeedMaxMultiplier;
	public readonly float RotationSpeedRadiansMax;
	public readonly bool IsAsteroid;
	public readonly bool IsIceChunk;
	public readonly bool IsSpaceJunk;
	public readonly bool RemovedIfOutsidePlayArea;

	public readonly SpaceJunkSize SpaceJunkSize;

	/// <summary>
	/// Indexed by (int)DebrisType, with one slot per enum value below Length, all filled by
	/// Initialize.
	/// </summary>
	public static readonly DebrisTypeData[] Lookup = new DebrisTypeData[ (int)DebrisType.Length ];
	/// <summary>
	/// The category lists are filled in enum order, and only by Initialize.
	/// </summary>
	public static readonly List<DebrisTypeData> Asteroids = new List<DebrisTypeData>();
	public static readonly List<DebrisTypeData> IceChunks = new List<DebrisTypeData>();
	public static readonly List<DebrisTypeData> SpaceJunks = new List<DebrisTypeData>();
	/// <summary>
	/// One list per SpaceJunkSize, created by Initialize before any type is sorted into it.
	/// </summary>
	public static readonly ZenmevelEnumIndexedArray_SpaceJunkSize< List<DebrisTypeData> > SpaceJunksBySize = new ZenmevelEnumIndexedArray_SpaceJunkSize< List<DebrisTypeData> >( SpaceJunkSize.Length );

	/// <summary>
	/// Guards Initialize so a second call does not rebuild Lookup or add every type to the category
	/// lists twice.
	/// </summary>
	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		// The per-size lists must exist before the type loop below, since each junk type is added
		// to its size's list.
		for ( SpaceJunkSize Size = SpaceJunkSize.Small; Size < SpaceJunkSize.Length; Size++ )
			SpaceJunksBySize[ Size ] = new List<DebrisTypeData>();

		// Includes None, which gets an instance with no image and default values.
		for ( DebrisType Type = DebrisType.None; Type < DebrisType.Length; Type++ )
		{
			// Any enum value below Length without a case in the constructor throws here, so adding
			// a DebrisType requires a matching case.
			DebrisTypeData NewMe = Lookup[(int)Type] = new DebrisTypeData( Type );

			if ( NewMe.IsAsteroid )
				Asteroids.Add( NewMe );

			if ( NewMe.IsIceChunk )
				IceChunks.Add( NewMe );

			if ( NewMe.IsSpaceJunk )
			{
				SpaceJunks.Add( NewMe );
				SpaceJunksBySize[ NewMe.SpaceJunkSize ].Add( NewMe );
			}
		}
	}


	/// <summary>
	/// Normally reached through Initialize. Every type with an image calls Game.Instance.LoadImage,
	/// so Game.Instance must already exist.
	/// </summary>
	public DebrisTypeData( DebrisType Type )
    {
		this.Type = Type;

		bool NeedsImageLoad = true;

		String TempImagePath = this.Type.ToString();
		int ImageSize = 0;
		switch ( this.Type )
		{
			case DebrisType.None:
			// None and Length get no image and keep default values for every field.
			case DebrisType.Length: NeedsImageLoad = false; break;
			// In every case Radius is half of ImageSize, e.g. 32 gives 16. ImageSize is passed to
			// the loader along with the path.
			case DebrisType.AsteroidSmall1: IsAsteroid = true; TempImagePath = "Asteroids/x32_1"; ImageSize = 32; Radius = 16; break;
			case DebrisType.AsteroidSmall2: IsAsteroid = true; TempImagePath = "Asteroids/x32_2"; ImageSize = 32; Radius = 16; break;

			case DebrisType.AsteroidMedium1: IsAsteroid = true; TempImagePath = "Asteroids/x48_1"; ImageSize = 48; Radius = 24; break;
			case DebrisType.AsteroidMedium2: IsAsteroid = true; TempImagePath = "Asteroids/x48_2"; ImageSize = 48; Radius = 24; break;
			case DebrisType.AsteroidMedium3: IsAsteroid = true; TempImagePath = "Asteroids/x48_3"; ImageSize = 48; Radius = 24; break;
			case DebrisType.AsteroidMedium4: IsAsteroid = true; TempImagePath = "Asteroids/x48_4"; ImageSize = 48; Radius = 24; break;
			case DebrisType.AsteroidLarge1: IsAsteroid = true; TempImagePath = "Asteroids/x54_1"; ImageSize = 54; Radius = 27; break;

			case DebrisType.AsteroidHuge1: IsAsteroid = true; TempImagePath = "Asteroids/x64_1"; ImageSize = 64; Radius = 32; break;
			case DebrisType.AsteroidHuge2: IsAsteroid = true; TempImagePath = "Asteroids/x64_2"; ImageSize = 64; Radius = 32; break;
			
			// Ice chunk variants share one flag and differ only by image and size.
			case DebrisType.IceChunkSmall1: IsIceChunk = true; TempImagePath = "IceChunks/x48_1"; ImageSize = 48; Radius = 24; break;
			case DebrisType.IceChunkMedium1: IsIceChunk = true; TempImagePath = "IceChunks/x84_1"; ImageSize = 84; Radius = 42; break;
			case DebrisType.IceChunkMedium2: IsIceChunk = true; TempImagePath = "IceChunks/x84_2"; ImageSize = 84; Radius = 42; break;
			case DebrisType.IceChunkMedium3: IsIceChunk = true; TempImagePath = "IceChunks/x84_3"; ImageSize = 84; Radius = 42; break;
			case DebrisType.IceChunkLarge1: IsIceChunk = true; TempImagePath = "IceChunks/x96_1"; ImageSize = 96; Radius = 48; break;
			case DebrisType.IceChunkLarge2: IsIceChunk = true; TempImagePath = "IceChunks/x96_2"; ImageSize = 96; Radius = 48; break;
			case DebrisType.IceChunkLarge3: IsIceChunk = true; TempImagePath = "IceChunks/x96_3"; ImageSize = 96; Radius = 48; break;
			case DebrisType.IceChunkLarge4: IsIceChunk = true; TempImagePath = "IceChunks/x96_4"; ImageSize = 96; Radius = 48; break;
			// Space junk also records its size class, which routes it into SpaceJunksBySize during
			// Initialize.
			case DebrisType.SpaceJunkSmall1: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_1"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall2: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_2"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall3: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_3"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall4: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_4"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall5: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_5"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall6: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_6"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall7: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_7"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall8: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_8"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkSmall9: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Small; TempImagePath = "SpaceJunk/x32_9"; ImageSize = 32; Radius = 16; break;
			case DebrisType.SpaceJunkMedium1: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_1"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium2: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_2"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium3: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_3"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium4: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_4"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium5: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_5"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium6: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_6"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium7: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_7"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium8: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_8"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkMedium9: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Medium; TempImagePath = "SpaceJunk/x48_9"; ImageSize = 48; Radius = 24; break;
			case DebrisType.SpaceJunkLarge1: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_1"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge2: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_2"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge3: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_3"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge4: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_4"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge5: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_5"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge6: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_6"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge7: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_7"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge8: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_8"; ImageSize = 54; Radius = 27; break;
			case DebrisType.SpaceJunkLarge9: IsSpaceJunk = true; SpaceJunkSize = SpaceJunkSize.Large; TempImagePath = "SpaceJunk/x54_9"; ImageSize = 54; Radius = 27; break;

			default:
				// Thrown for any enum value that has no case above, which makes Initialize fail.
				throw new Exception("DebrisTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!");
		}
		if ( NeedsImageLoad )
		{
			// Asteroids set nothing here, so their speed multipliers and spin limit stay zero.
			if ( IsIceChunk )
			{
				// Equal min and max leave no range for the speed multiplier to vary over.
				SpeedMinMultiplier = 0.8f;
				SpeedMaxMultiplier = 0.8f;
				RotationSpeedRadiansMax = 0.17453294f; //10 degrees
			}

			if ( IsSpaceJunk )
			{
				// Space junk gets no speed multipliers here because Debris.Create takes its speed
				// from SpaceJunkSeverityData. This flag makes DoDebrisStepLogic remove it by
				// distance from the combat center rather than by negative coordinates.
				RemovedIfOutsidePlayArea = true;
				RotationSpeedRadiansMax = 0.17453294f; //10 degrees
			}

			// The path is rooted at Misc/Battle/, e.g. Asteroids/x32_1 loads
			// Misc/Battle/Asteroids/x32_1 at size 32 with clamped wrapping.
			Image = Game.Instance.LoadImage( "Misc/Battle/" + TempImagePath, ImageSize, CompressionType.None, UnityEngine.TextureWrapMode.Clamp, true );

			PreloadAllImages();
		}
	}
	/// <summary>
	/// Does nothing for None and Length, whose Image is null.
	/// </summary>
	public void PreloadAllImages()
	{
		if ( Image != null )
			Image.CheckIfNeedsToLoad();
	}
}
