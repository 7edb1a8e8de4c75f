/*
 * Describes each kind of node on the strategic map: its localized name and description, role flags
 * such as fleet, dockable, outpost, market, pirate or destroyed planet, production and science
 * multipliers, defense settings, paid-construction costs and its images. The constructor first
 * sets the flags for its type in a switch and then decides text and image loading from those
 * flags, so a flag set in the switch changes what gets loaded afterwards. Initialize builds one
 * record per enum value from None up to Length, stores each in the static Lookup table indexed by
 * the enum's integer value and collects destroyed-planet records in DestroyedTypes; it has to run
 * before any lookup by type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

 public class MetaMapNodeTypeData
{
    public readonly MetaMapNodeType Type;
    /// <summary>
    /// Stays empty for None, Length and PotentialOutpostLocation, which skip the localization
    /// lookup in the constructor.
    /// </summary>
    public readonly string Name = string.Empty;
    /// <summary>
    /// Same as Name, but with a leading "{0} " placeholder stripped, so it can be shown without
    /// filling that placeholder in.
    /// </summary>
    public readonly string NonRaceSpecificName = string.Empty;
    public readonly string Description = string.Empty;
    /// <summary>
    /// Map icon, loaded only when preloading is allowed for the type; it stays null for None,
    /// Length, potential outpost locations, the home fleet, racial homeworlds and every type
    /// flagged to be removed when its defense ships are gone.
    /// </summary>
    public readonly GameImage Image;
    public readonly GameImage SmallPortraitImage;
    /// <summary>
    /// Production multipliers default to 1, which leaves output unchanged; only the science and
    /// manufacturing outposts raise them, to 1.5.
    /// </summary>
    public readonly float MultiplierToShipBuilding = 1f;
    public readonly float MultiplierToScience = 1f;
    public readonly bool IsHQNode;
    public readonly bool IsFleetNode;
    public readonly bool IsDockableNode;
    public readonly bool IsMajorDockableNode;
    public readonly bool IsOutpost;
    public readonly bool IsMarketDockable;
    /// <summary>
    /// Zero unless the type is a racial homeworld (2.5) or a military outpost (1.25).
    /// </summary>
    public readonly float DefenseShipMultiplier = 0f;
    public readonly int PreferredDefenseFleetSize;
    public readonly bool ShouldBeRemovedIfNoDefenseShips = false;
    public readonly bool AutomaticallyBombardsHostilePlanets = false;
    public readonly bool IsRogueFleet;
    public readonly bool IsPirateFleet;
    public readonly bool IsDestroyedPlanet;
    public readonly NodeImageType NonPlanetNodeImageType;
    public readonly float MultiplierToManufacturing = 1f;
    public readonly bool UsesCollisionInsteadDockingLogic = false;
    /// <summary>
    /// Large exterior art; the three pirate fleet types and the black market set it in the switch,
    /// the three outpost types get it after the switch, and all other types leave it null.
    /// </summary>
    public readonly GameImage ExteriorImage;
    /// <summary>
    /// Set only for the home fleet, and then it refers to the particle pattern's own list rather
    /// than a copy.
    /// </summary>
    public List<NonSimEffectSpawningProfile> OnMovementNonSimEffectSpawningProfiles;
    public readonly bool IsCapturableOutpost = false;
    /// <summary>
    /// Paid-construction costs stay at 0 months and a resource count of -1 unless
    /// SetResourcesRequiredForPaidConstruction runs, which only the military, science and
    /// manufacturing outposts do.
    /// </summary>
    public int MonthsRequiredForPaidConstruction_Player = 0;
    public PlanetRawResourceType ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.None;
    public int ResourceCountRequiredForPaidConstruction_AI = -1;
    public int ResourceCountRequiredForPaidConstruction_Player = -1;
    
    public MetaMapNodeTypeData( MetaMapNodeType Type )
    {
        this.Type = Type;

        bool fullyInitialized = true;
        bool canPreloadNonCustomImage = true;
        bool useOfficialName = true;

        // Despite its name, this value only builds the localization keys; image paths below use
        // this.Type, so the three destroyed-planet variants share DestroyedPlanet1's name and
        // description but keep their own images.
        MetaMapNodeType NewTypeToUseForImagesOnly = this.Type;
        switch (this.Type)
        {
            case MetaMapNodeType.None:
            case MetaMapNodeType.Length:
                fullyInitialized = false;
                useOfficialName = false;
                // None and Length return here, before the steps after the switch, so their records
                // keep every field at its default and load no text or images.
                return;


            // Potential outpost locations load no name, description or map icon, but still go
            // through the portrait checks after the switch.
            case MetaMapNodeType.PotentialOutpostLocation:
                canPreloadNonCustomImage = false;
                useOfficialName = false;
                break;


            case MetaMapNodeType.DestroyedPlanet1:
            case MetaMapNodeType.DestroyedPlanet2:
            case MetaMapNodeType.DestroyedPlanet3:
                NewTypeToUseForImagesOnly = MetaMapNodeType.DestroyedPlanet1;
                this.IsDestroyedPlanet = true;
                break;


            case MetaMapNodeType.HomeFleet:
                IsHQNode = true;
                IsFleetNode = true;
                IsRogueFleet = true;
                canPreloadNonCustomImage = false;
                // The home fleet is the only type given on-movement effects, taken from the
                // fighter exhaust pattern.
                AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern(ParticlePattern.FighterExhaust);
                break;


            case MetaMapNodeType.AttackFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                AutomaticallyBombardsHostilePlanets = true;
                break;


            case MetaMapNodeType.SkirmisherFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                break;


            case MetaMapNodeType.OutpostBuildingFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                break;


            case MetaMapNodeType.TradeFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                break;


            case MetaMapNodeType.PirateFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                IsPirateFleet = true;
                //move the zoomed in exterior to that of a pirate ship
                ExteriorImage = Game.Instance.LoadImage("OutpostPortraits/PirateBaseExterior", 1920);
                break;


            case MetaMapNodeType.PirateBaseFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                IsPirateFleet = true;
                ExteriorImage = Game.Instance.LoadImage("OutpostPortraits/PirateBaseExterior", 1920);
                break;

            case MetaMapNodeType.PirateSalvageFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                IsPirateFleet = true;
                ExteriorImage = Game.Instance.LoadImage("OutpostPortraits/PirateBaseExterior", 1920);
                break;

            // Planet crackers and rogue asteroids are fleets that use collision instead of docking
            // and, like the home fleet, are not removed when they lose their defense ships.
            case MetaMapNodeType.PlanetCracker:
                IsFleetNode = true;
                UsesCollisionInsteadDockingLogic = true;
                break;


            case MetaMapNodeType.AFAFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                break;


            case MetaMapNodeType.AssassinFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                break;


            case MetaMapNodeType.RacialHomeworld:
                canPreloadNonCustomImage = false;
                IsDockableNode = true;
                IsMajorDockableNode = true;
                DefenseShipMultiplier = 2.5f;
                PreferredDefenseFleetSize = 4;
                break;


            // Warp gates only get the defaults: a name, a description and a preloaded map icon.
            case MetaMapNodeType.WarpGate:
                break;


            case MetaMapNodeType.MilitaryOutpost:
                IsDockableNode = true;
                IsOutpost = true;
                DefenseShipMultiplier = 1.25f;
                PreferredDefenseFleetSize = 4;
                NonPlanetNodeImageType = NodeImageType.MilitaryOutpost;
                // Military outposts take 60 months for the player and cost 60000 Xenotime for the
                // AI and 30000 for the player.
                SetResourcesRequiredForPaidConstruction(6*10, PlanetRawResourceType.Xenotime, 60*1000);
                break;


            case MetaMapNodeType.ScienceOutpost:
                IsDockableNode = true;
                IsOutpost = true;
                PreferredDefenseFleetSize = 2;
                MultiplierToScience = 1.5f;
                NonPlanetNodeImageType = NodeImageType.ScienceOutpost;
	            IsCapturableOutpost = true;
	            SetResourcesRequiredForPaidConstruction(4 * 10, PlanetRawResourceType.Terbium, 50 * 1000);
	            break;


            case MetaMapNodeType.ManufacturingOutpost:
                IsDockableNode = true;
                IsOutpost = true;
                PreferredDefenseFleetSize = 3;
                MultiplierToShipBuilding = 1.5f;
                MultiplierToManufacturing = 1.5f;
                NonPlanetNodeImageType = NodeImageType.ManufacturingOutpost;
                IsCapturableOutpost = true;
                SetResourcesRequiredForPaidConstruction(4 * 10, PlanetRawResourceType.Cesium, 50 * 1000);
                break;


            case MetaMapNodeType.BlackMarket:
                IsDockableNode = true;
                IsMarketDockable = true;
                NonPlanetNodeImageType = NodeImageType.BlackMarket;
                ExteriorImage = Game.Instance.LoadImage("OutpostPortraits/BlackMarketExterior", 1920);
                break;


            case MetaMapNodeType.RogueAsteroid:
                IsFleetNode = true;
                UsesCollisionInsteadDockingLogic = true;
                break;


            case MetaMapNodeType.ThoraxianHunterFleet:
                IsFleetNode = true;
                ShouldBeRemovedIfNoDefenseShips = true;
                IsRogueFleet = true;
                break;


            default:
                // Any enum value without a case throws, so a new node type needs its own case here
                // or Initialize fails.
                throw new Exception("MetaMapNodeTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!");
        }
        // Fleets that vanish with their defense ships never preload a map icon, whatever the
        // switch set.
        if ( ShouldBeRemovedIfNoDefenseShips )
            canPreloadNonCustomImage = false;

        if ( fullyInitialized )
        {
            if (useOfficialName)
            {
                Name = Language.Current.GetValue("MetaMapNode_Name_" + NewTypeToUseForImagesOnly);
                string catchWord = "{0} ";
                // For example, a localized name of "{0} Station" gives a NonRaceSpecificName of
                // "Station"; a name without that prefix is copied unchanged.
                if ( Name.StartsWith( catchWord ) )
                    NonRaceSpecificName = Name.Substring(catchWord.Length);
                else
                    NonRaceSpecificName = Name;
                Description = Language.Current.GetValue("MetaMapNode_Desc_" + NewTypeToUseForImagesOnly);
            }


            if (canPreloadNonCustomImage)
            {
                //preload our images
                Image = Game.Instance.LoadImage("MetaMap/" + this.Type, 64, CompressionType.None, TextureWrapMode.Clamp, true );
            }


            //Add custom portrait and exteriors for Outposts
            String imageName = "OutpostPortraits/" + this.Type + "Small";
            // The portrait is optional: the file is checked on disk first, so a type without one
            // just keeps a null SmallPortraitImage.
            String filename = Configuration.CurrentDirectory + "Images/" + imageName + ".png";
            if (File.Exists(filename))
            {
                SmallPortraitImage = Game.Instance.LoadImage(imageName, 256);
            }
            // Only the three outpost types pass this test, and each loads an exterior named after
            // its type when that file exists.
            if ( IsDockableNode && !IsMajorDockableNode && !IsMarketDockable )
            {
                imageName = "OutpostPortraits/" + this.Type + "Exterior";
                filename = Configuration.CurrentDirectory + "Images/" + imageName + ".png";
                if (!File.Exists(filename))
                    imageName = "OutpostPortraits/" + MetaMapNodeType.MilitaryOutpost + "Exterior"; //default to a military outpost
                ExteriorImage = Game.Instance.LoadImage(imageName, 1920);
            }
        }
    }

    /// <summary>
    /// Records the player's build time and the resource type, and charges the AI the full count
    /// while the player pays half, rounded up; for example a count of 5 gives the AI 5 and the
    /// player ceil(2.5) = 3.
    /// </summary>
    public void SetResourcesRequiredForPaidConstruction(int MonthsRequiredForPlayer, PlanetRawResourceType ResourceType, int Count )
    {
    	MonthsRequiredForPaidConstruction_Player = MonthsRequiredForPlayer;
    	ResourceTypeRequiredForPaidConstruction = ResourceType;

	    ResourceCountRequiredForPaidConstruction_AI = Count;
	    ResourceCountRequiredForPaidConstruction_Player = Mathf.CeilToInt(Count / 2f);
    }
    /// <summary>
    /// Fixed at 24 slots indexed by the enum's integer value, so every MetaMapNodeType below Length
    /// must fit under 24; Initialize fills it and GetData reads it.
    /// </summary>
    public readonly static MetaMapNodeTypeData[] Lookup = new MetaMapNodeTypeData[24];
    /// <summary>
    /// Filled by Initialize with the records of the three destroyed-planet types, in enum order.
    /// </summary>
    public readonly static List<MetaMapNodeTypeData> DestroyedTypes = new List<MetaMapNodeTypeData>();


    private static bool HasInitialized = false;
    /// <summary>
    /// Repeat calls return at once. The loop builds None as well, so Lookup[0] holds a record with
    /// default fields rather than null.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;

        for (MetaMapNodeType iterator = MetaMapNodeType.None; iterator < MetaMapNodeType.Length; iterator++)
        {
            MetaMapNodeTypeData newSet = new MetaMapNodeTypeData(iterator);
            Lookup[(int)iterator] = newSet;
            if (newSet.IsDestroyedPlanet)
                DestroyedTypes.Add(newSet);
        }
    }

    /// <summary>
    /// Forces the map icon to load if it has not yet, then does the same for the effect type of
    /// every entry in the on-movement list; a type with neither does nothing.
    /// </summary>
    public void PreloadAllImages()
    {
        if (Image != null)
            Image.CheckIfNeedsToLoad();

        if (OnMovementNonSimEffectSpawningProfiles != null)
        {
            for (int i = 0; i < OnMovementNonSimEffectSpawningProfiles.Count; i++)
                OnMovementNonSimEffectSpawningProfiles[i].TypeData.PreloadAllImages();
        }
    }

    /// <summary>
    /// Leaves the list null when ParticlePatternData.Lookup has no data for the pattern.
    /// </summary>
    private void AddOnMovementNonSimEffectSpawningProfileListsFromParticlePattern ( ParticlePattern Pattern )
    {
        ParticlePatternData data = ParticlePatternData.Lookup[(int)Pattern];
        if (data == null)
            return;
        OnMovementNonSimEffectSpawningProfiles = data.PerFrameNonSimEffectSpawningProfiles;
    }

    /// <summary>
    /// Converts the player's paid-construction months into effective months through the world's
    /// manufacturing rules and the player's techs; a type with no paid construction passes 0
    /// months.
    /// </summary>
    public int GetEffectiveDispatchDurationToBuild()
    {
        return World.Instance.GetManufacturingEffectiveMonths(MonthsRequiredForPaidConstruction_Player, World.Instance.PlayerTechs, RaceType.None);
    }
}
