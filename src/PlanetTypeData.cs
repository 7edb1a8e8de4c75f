/*
 * Builds one read-only record per planet type with its combat location, three image variants,
 * land-area and starting-moon ranges, localized name and description, and three portrait images
 * picked through file-existence fallbacks. Initialize fills the static Lookup once by constructing
 * a record for every enum value from None up to Length. None and Length get a record with only
 * Type and defaults set, and any value without a case makes the constructor throw. Because the
 * constructor reads Language.Current, Configuration.CurrentDirectory and Game.Instance, those must
 * be ready before Initialize runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Zenmevel.Universal;


/// <summary>
/// Every readonly field is assigned only in the constructor. ImageTypes and
/// ResourceFrequencyMultipliers are readonly references, but the lists they point to can still be
/// changed.
/// </summary>
public class PlanetTypeData //Efd:
{
	public readonly PlanetType Type;
	public readonly string Name;
	public readonly string Description;
	public readonly int MinimumLandArea;
	public readonly int MaximumLandArea;
	public readonly int MinimumStartingMoons;
	public readonly int MaximumStartingMoons;
	/// <summary>
	/// Each valid case adds exactly three variants in the order 1, 2, 3. None and Length keep an
	/// empty list.
	/// </summary>
	public readonly List<NodeImageType> ImageTypes = new List<NodeImageType>();
	/// <summary>
	/// Defaults to false. In the switch, only Terrestrial and OverIndustrialized leave it false;
	/// every other valid case sets it to true.
	/// </summary>
	public readonly bool StartsWithUnusableLandArea;
	public readonly GameImage OrbitImage;
	public readonly GameImage CityImage;
	public readonly GameImage SmallPortraitImage;
	/// <summary>
	/// Stays -1 for None and Length. The valid cases set 1, 2, 4 or 5.
	/// </summary>
	public readonly int AppliesToXMLOrdinal = -1;
	public readonly CombatLocationType CombatLocationType;
	/// <summary>
	/// Starts empty, and the constructor adds nothing to it.
	/// </summary>
	public readonly List<RefPair<PlanetRawResourceType, RefPair<float, float>>> ResourceFrequencyMultipliers = new List<RefPair<PlanetRawResourceType, RefPair<float, float>>>();
	public PlanetTypeData( PlanetType Type ) //constructor
	{
		this.Type = Type;
		// Gates the localization and image loading after the switch, so None and Length never look
		// up language keys or touch the file system.
		bool valid = true;
		switch (this.Type)
		{
			case PlanetType.None:
			case PlanetType.Length:
				valid = false;
				break;
			case PlanetType.Terrestrial:
				this.CombatLocationType = CombatLocationType.Orbit_Terrestrial;
				this.ImageTypes.Add( NodeImageType.Terrestrial1 );
				this.ImageTypes.Add( NodeImageType.Terrestrial2 );
				this.ImageTypes.Add( NodeImageType.Terrestrial3 );
				this.AppliesToXMLOrdinal = 2;
				// Each type sets a min/max land pair and a min/max starting-moon pair. For
				// example, Terrestrial spans 130 to 170 land and 1 to 4 moons, while
				// HypertonicGasGiant spans 15000 to 26000 land.
				this.MinimumLandArea = 130;
				this.MaximumLandArea = 170;
				this.MinimumStartingMoons = 1;
				this.MaximumStartingMoons = 4;
				break;
			case PlanetType.TransitionDesert:
				this.CombatLocationType = CombatLocationType.Orbit_TransitionDesert;
				this.ImageTypes.Add( NodeImageType.TransitionDesert1 );
				this.ImageTypes.Add( NodeImageType.TransitionDesert2 );
				this.ImageTypes.Add( NodeImageType.TransitionDesert3 );
				this.AppliesToXMLOrdinal = 2;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 110;
				this.MaximumLandArea = 130;
				this.MinimumStartingMoons = 2;
				this.MaximumStartingMoons = 10;
				break;
			case PlanetType.OverIndustrialized:
				this.CombatLocationType = CombatLocationType.Orbit_OverIndustrialized;
				this.ImageTypes.Add( NodeImageType.OverIndustrialized1 );
				this.ImageTypes.Add( NodeImageType.OverIndustrialized2 );
				this.ImageTypes.Add( NodeImageType.OverIndustrialized3 );
				this.AppliesToXMLOrdinal = 2;
				this.MinimumLandArea = 180;
				this.MaximumLandArea = 200;
				this.MinimumStartingMoons = 0;
				this.MaximumStartingMoons = 3;
				break;
			case PlanetType.IceDwarf:
				this.CombatLocationType = CombatLocationType.Orbit_IceDwarf;
				this.ImageTypes.Add( NodeImageType.IceDwarf1 );
				this.ImageTypes.Add( NodeImageType.IceDwarf2 );
				this.ImageTypes.Add( NodeImageType.IceDwarf3 );
				this.AppliesToXMLOrdinal = 5;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 8;
				this.MaximumLandArea = 20;
				this.MinimumStartingMoons = 1;
				this.MaximumStartingMoons = 3;
				break;
			case PlanetType.DenseTurbulent:
				this.CombatLocationType = CombatLocationType.Orbit_DenseTurbulent;
				this.ImageTypes.Add( NodeImageType.DenseTurbulent1 );
				this.ImageTypes.Add( NodeImageType.DenseTurbulent2 );
				this.ImageTypes.Add( NodeImageType.DenseTurbulent3 );
				this.AppliesToXMLOrdinal = 5;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 2000;
				this.MaximumLandArea = 3000;
				this.MinimumStartingMoons = 10;
				this.MaximumStartingMoons = 35;
				break;
			case PlanetType.HeliosalDesert:
				this.CombatLocationType = CombatLocationType.Orbit_HeliosalDesert;
				this.ImageTypes.Add( NodeImageType.HeliosalDesert1 );
				this.ImageTypes.Add( NodeImageType.HeliosalDesert2 );
				this.ImageTypes.Add( NodeImageType.HeliosalDesert3 );
				this.AppliesToXMLOrdinal = 1;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 28;
				this.MaximumLandArea = 40;
				this.MinimumStartingMoons = 2;
				this.MaximumStartingMoons = 6;
				break;
			case PlanetType.IronSilicate:
				this.CombatLocationType = CombatLocationType.Orbit_IronSilicate;
				this.ImageTypes.Add( NodeImageType.IronSilicate1 );
				this.ImageTypes.Add( NodeImageType.IronSilicate2 );
				this.ImageTypes.Add( NodeImageType.IronSilicate3 );
				this.AppliesToXMLOrdinal = 1;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 42;
				this.MaximumLandArea = 60;
				this.MinimumStartingMoons = 12;
				this.MaximumStartingMoons = 42;
				break;
			case PlanetType.Molten:
				this.CombatLocationType = CombatLocationType.Orbit_Molten;
				this.ImageTypes.Add( NodeImageType.Molten1 );
				this.ImageTypes.Add( NodeImageType.Molten2 );
				this.ImageTypes.Add( NodeImageType.Molten3 );
				this.AppliesToXMLOrdinal = 1;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 20;
				this.MaximumLandArea = 32;
				this.MinimumStartingMoons = 0;
				this.MaximumStartingMoons = 1;
				break;
			case PlanetType.HypertonicGasGiant:
				this.CombatLocationType = CombatLocationType.Orbit_HypertonicGasGiant;
				this.ImageTypes.Add( NodeImageType.HypertonicGasGiant1 );
				this.ImageTypes.Add( NodeImageType.HypertonicGasGiant2 );
				this.ImageTypes.Add( NodeImageType.HypertonicGasGiant3 );
				this.AppliesToXMLOrdinal = 4;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 15000;
				this.MaximumLandArea = 26000;
				this.MinimumStartingMoons = 20;
				this.MaximumStartingMoons = 75;
				break;
			case PlanetType.GaussGasGiant:
				this.CombatLocationType = CombatLocationType.Orbit_GaussGasGiant;
				this.ImageTypes.Add( NodeImageType.GaussGasGiant1 );
				this.ImageTypes.Add( NodeImageType.GaussGasGiant2 );
				this.ImageTypes.Add( NodeImageType.GaussGasGiant3 );
				this.AppliesToXMLOrdinal = 4;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 7000;
				this.MaximumLandArea = 9000;
				this.MinimumStartingMoons = 22;
				this.MaximumStartingMoons = 63;
				break;
			case PlanetType.EquatorialRing:
				this.CombatLocationType = CombatLocationType.Orbit_EquatorialRing;
				this.ImageTypes.Add( NodeImageType.EquatorialRing1 );
				this.ImageTypes.Add( NodeImageType.EquatorialRing2 );
				this.ImageTypes.Add( NodeImageType.EquatorialRing3 );
				this.AppliesToXMLOrdinal = 4;
				this.StartsWithUnusableLandArea = true;
				this.MinimumLandArea = 3000;
				this.MaximumLandArea = 4000;
				this.MinimumStartingMoons = 9;
				this.MaximumStartingMoons = 24;
				break;
				
			default:
				// Reached for any enum value that has no case. Adding a PlanetType member without
				// a case here makes Initialize throw.
				throw new Exception("PlanetTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
		}
		if ( valid )
		{
			// Keys are built from the enum name, for example "PlanetType_Name_Terrestrial" and
			// "PlanetType_Desc_Terrestrial".
			this.Name = Language.Current.GetValue("PlanetType_Name_" + this.Type);
			this.Description = Language.Current.GetValue("PlanetType_Desc_" + this.Type);
			// The orbit image is chosen in this order: the type's own Orbit file, then its City
			// file, then the TransitionDesert Orbit file.
			string nameOfImage = "PlanetPortraits/" + this.Type + "Orbit";
			string pathTestOfImage = Configuration.CurrentDirectory + "Images/" + nameOfImage + ".png";
			if ( !File.Exists( pathTestOfImage ) )
				nameOfImage = "PlanetPortraits/" + this.Type + "City";
			// The path is rebuilt from whatever name is now selected. If the Orbit file existed,
			// this re-tests that same file and keeps it; otherwise it tests the City file.
			pathTestOfImage = Configuration.CurrentDirectory + "Images/" + nameOfImage + ".png";
			if ( !File.Exists( pathTestOfImage ) )
				nameOfImage = "PlanetPortraits/" + PlanetType.TransitionDesert + "Orbit";
			this.OrbitImage = Game.Instance.LoadImage(nameOfImage, 1920, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp);


			// The city image uses the reverse order: City, then Orbit, then the OverIndustrialized
			// City file. For example, a type with only an Orbit picture ends up using that picture
			// for both OrbitImage and CityImage.
			string nameOfImage2 = "PlanetPortraits/" + this.Type + "City";
			string pathTestOfImage2 = Configuration.CurrentDirectory + "Images/" + nameOfImage2 + ".png";
			if ( !File.Exists( pathTestOfImage2 ) )
				nameOfImage2 = "PlanetPortraits/" + this.Type + "Orbit";
			pathTestOfImage2 = Configuration.CurrentDirectory + "Images/" + nameOfImage2 + ".png";
			if ( !File.Exists( pathTestOfImage2 ) )
				nameOfImage2 = "PlanetPortraits/" + PlanetType.OverIndustrialized + "City";
			this.CityImage = Game.Instance.LoadImage(nameOfImage2, 1920, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp);


			
			// The small portrait is looked up under SmallPortraits by type name and falls back to
			// the OverIndustrialized small portrait. It is loaded with 256 as the size argument,
			// compared with 1920 for the two large images.
			string nameOfImage3 = "PlanetPortraits/SmallPortraits/" + this.Type;
			string pathTestOfImage3 = Configuration.CurrentDirectory + "Images/" + nameOfImage3 + ".png";
			if ( !File.Exists( pathTestOfImage3 ) )
				nameOfImage3 = "PlanetPortraits/SmallPortraits/" + PlanetType.OverIndustrialized;
			this.SmallPortraitImage = Game.Instance.LoadImage(nameOfImage3, 256, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp );



        }
	}

	#region Static method for enum-to-object
	/// <summary>
	/// Indexed by (int)PlanetType with a fixed length of 12. Initialize writes one slot for each
	/// value from None up to, but not including, Length.
	/// </summary>
	public static PlanetTypeData[] Lookup = new PlanetTypeData[12];
	private static bool HasInitialized = false;
	/// <summary>
	/// HasInitialized is set before the loop, so a repeated call returns at once, even if an
	/// earlier call stopped on a constructor exception.
	/// </summary>
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		// The loop includes None, so Lookup[None] holds a record with default values and a null
		// Name.
		for ( PlanetType i = PlanetType.None; i < PlanetType.Length; i++ )
		{
			Lookup[(int)i] = new PlanetTypeData( i );
		}
	}
	#endregion
	

	/// <summary>
	/// Empty because all three portraits are already loaded eagerly in the constructor.
	/// </summary>
	public void PreloadAllImages()
	{
	}
}
