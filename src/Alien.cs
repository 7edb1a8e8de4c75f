using System;
using UnityEngine;
using System.IO;

/// <summary>
/// One council member or other racial figure; the fields set depend on Race, and the rest keep
/// their defaults.
/// </summary>
public class Alien
{
  /// <summary>
  /// The obligatory primary key, not to be freely rescued even if it doesn't look right to you!
  /// </summary>
  public readonly int PrimaryKeyID;
  /// <summary>
  /// The race this alien belongs to. An untyped alien is basically worthless.
  /// Type=("RaceType")
  /// </summary>
  public RaceType Race;
  /// <summary>
  /// The name of this alien, such as "Zairo Kulu" or something. These are generated when the alien is created.
  /// </summary>
  public string Name;
  /// <summary>
  /// The node that this alien is on
  /// </summary>
  public int ParentNodeID;
  /// <summary>
  /// The month when the alien was created, in solar months
  /// </summary>
  public float SolarMonthAdded;
  /// <summary>
  /// Whether the alien is dead, but cannot be removed as a reference yet outside of cleanup stage
  /// </summary>
  public bool IsDead;
  /// <summary>
  /// The month when the alien will die
  /// </summary>
  public float SolarMonthWillDieOn;
  /// <summary>
  /// The Evuck alien's council disposition
  /// Type=("EvuckCouncilMemberDisposition")
  /// </summary>
  public EvuckCouncilMemberDisposition EvuckDisposition;
  /// <summary>
  /// The bribe points for this alien, regardless of race.. only used for maintaining the motion
  /// </summary>
  public int BribePoints;
  /// <summary>
  /// April 12, 2018: Used for the Andor.
  /// </summary>
  public AndorPartyType AndorIsSpeakerFor;
  /// <summary>
  /// April 12, 2018: Used for the Acutian.
  /// </summary>
  public AcutianIndustryType AcutianCEOIndustry;
  /// <summary>
  /// April 12, 2018: Used for the Burlust
  /// </summary>
  public bool BurlustIsPrimeWarlord;
  /// <summary>
  /// April 12, 2018: Used for the Boarine
  /// </summary>
  public BoarineRegentPriority BoarinePriority;
  /// <summary>
  /// August 22, 2018: Used for the Burlust &Alliance of Free Will!
  /// </summary>
  public int Leverage;

  #region management
  private Alien( int PrimaryKeyID ) {
    this.PrimaryKeyID = PrimaryKeyID;
  }
  #endregion
  #region attribute scope
  #region static instance methods
  private static readonly ZenmevelRandomDrawBag<EvuckCouncilMemberDisposition> tempStatic_EvuckPickNewDisposition = ZenmevelRandomDrawBag<EvuckCouncilMemberDisposition>.Create();
  /// <summary>
  /// Builds a new alien with a fresh key and registers it in AllAliensEver. It throws on a
  /// multiplayer client, so clients only get aliens through deserialization.
  /// </summary>
  public static Alien CreateNewOnServerOnly( RaceType Race, MetaMapNode ForNode ) {
    if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
      throw new Exception( "CreateNewOnServerOnly called on client!" );
    Alien toReturn = CreateNewWithExistingID( World.Instance.GetNextAlienPrimaryKeyID() );
    toReturn.Race = Race;
    toReturn.Name = Race.GetData().State.GenerateNewName( ForNode );
    // A null node is allowed and is stored as -1.
    toReturn.ParentNodeID = ForNode == null ? -1 : ForNode.PrimaryKeyID;
    toReturn.SolarMonthAdded = (float)World.Instance.SolarMonths;
    if ( Race == RaceType.Peltian ) {
      // Only Peltians and Boarines get a death month here. Next(45, 55) excludes the upper bound,
      // so a Peltian lives 45 to 54 months and a Boarine 90 to 119. For every other race
      // SolarMonthWillDieOn stays 0.
      toReturn.SolarMonthWillDieOn = toReturn.SolarMonthAdded + Configuration.PermanentRandom.Next( 45, 55 );
    }
    if ( Race == RaceType.Evuck ) {
      //disposition setting
      toReturn.EvuckDisposition = toReturn.EvuckPickNewDisposition();
    }
    if ( Race == RaceType.Boarine ) {
      //July 19, 2018: add Boarine aliens
      toReturn.SolarMonthWillDieOn = toReturn.SolarMonthAdded + Configuration.PermanentRandom.Next( 90, 120 );
    }
    return toReturn;
  }
  /// <summary>
  /// Only use in cases where you know EXACTLY what you're doing!
  /// </summary>
  public static Alien CreateNewWithExistingID( int PrimaryKeyID ) {
    Alien toReturn = new Alien( PrimaryKeyID );
    World.Instance.AllAliensEver.Add( toReturn );
    return toReturn;
  }
  /// <summary>
  /// The field order must match DeserializeFrom exactly. Enums are written as Int32.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer.AddItem( this.PrimaryKeyID );
    Buffer.AddItem( (Int32)this.Race );
    Buffer.AddItem( this.Name );
    Buffer.AddItem( this.ParentNodeID );
    Buffer.AddItem( this.SolarMonthAdded );
    Buffer.AddItem( this.IsDead );
    Buffer.AddItem( this.SolarMonthWillDieOn );
    Buffer.AddItem( (Int32)this.EvuckDisposition );
    Buffer.AddItem( this.BribePoints );
    Buffer.AddItem( (Int32)this.AndorIsSpeakerFor );
    Buffer.AddItem( (Int32)this.AcutianCEOIndustry );
    Buffer.AddItem( this.BurlustIsPrimeWarlord );
    Buffer.AddItem( (Int32)this.BoarinePriority );
    Buffer.AddItem( this.Leverage );
  }
  /// <summary>
  /// This does not add the alien to AllAliensEver; the caller has to do that.
  /// </summary>
  public static Alien DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    int PrimaryKeyID = InputBuffer.ReadInt32();
    Alien toReturn = new Alien( PrimaryKeyID );
    toReturn.Race = (RaceType)InputBuffer.ReadInt32();
    toReturn.Name = InputBuffer.ReadString();
    toReturn.ParentNodeID = InputBuffer.ReadInt32();
    toReturn.SolarMonthAdded = InputBuffer.ReadFloat();
    toReturn.IsDead = InputBuffer.ReadBool();
    toReturn.SolarMonthWillDieOn = InputBuffer.ReadFloat();
    toReturn.EvuckDisposition = (EvuckCouncilMemberDisposition)InputBuffer.ReadInt32();
    toReturn.BribePoints = InputBuffer.ReadInt32();
    toReturn.AndorIsSpeakerFor = (AndorPartyType)InputBuffer.ReadInt32();
    toReturn.AcutianCEOIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
    toReturn.BurlustIsPrimeWarlord = InputBuffer.ReadBool();
    toReturn.BoarinePriority = (BoarineRegentPriority)InputBuffer.ReadInt32();
    toReturn.Leverage = InputBuffer.ReadInt32();
    // Raises the world's last-used key so that keys handed out after a load do not collide with
    // loaded ones.
    if ( toReturn.PrimaryKeyID > World.Instance.GlobalLastAlienPrimaryKeyID )
      World.Instance.GlobalLastAlienPrimaryKeyID = toReturn.PrimaryKeyID;
    return toReturn;
  }
  #endregion
  #region instance methods
  /// <summary>
  /// Counts racial bleats written by this alien. It compares references, so a separately
  /// deserialized copy of the same alien would not match. This is a linear scan of every bleat ever
  /// made.
  /// </summary>
  public int GetNumberOfBleats() {
    int count = 0;
    for ( int i = 0; i < World.Instance.AllBleatsEver.Count; i++ ) {
      IBleat iBleat = World.Instance.AllBleatsEver[i];
      //first, is this a bleat that belongs to a race, like a standard event bleat?
      if ( iBleat is RacialBleat ) {
        RacialBleat r = (RacialBleat)iBleat;
        if ( r.Author != this )
          continue;
        count++;
      }
    }
    return count;
  }
  /// <summary>
  /// Picks a weighted random disposition from the Evuck homeworld's condition, lost planets,
  /// council deaths, Federation attitudes, influence and this alien's BribePoints. It returns None
  /// when there is no homeworld or when every weight is 0 or less.
  /// </summary>
  public EvuckCouncilMemberDisposition EvuckPickNewDisposition() {
    //alright. This characer says:
    //  * Warmonger:    "In order to secure our future do we need to defeat _______ and _______ - they're holding us back"
    //  * Defensive:    "In order to secure our future we need to fortify, build barriers, and be wary of others - including RAF."
    //  * BusinessMinded:      "In order to prosper, friends - we need to secure _________"
    //  * Peaceable:      "What I'd like to do is _________.  An alternative would be worth considering."
    //  * Isolationist: "I'd like to see us develop within our borders.  We don't need this expansion."
    //a few things to think about:
    // * Compatible planets / high cost of upkeep
    // * Racial wellbeing
    // * Whether Evucks have ever lost a planet before
    // * Race alliance attitudes towards them
    // * Racial influence
    MetaMapNode evuckHomeworld = World.Instance.FindEvuckHomeworld_SettingItIfNecessary();
    if ( evuckHomeworld == null )
      return EvuckCouncilMemberDisposition.None;
    // The draw bag is a shared static buffer. It is cleared before use and again after the pick,
    // so it is not reentrant across threads.
    tempStatic_EvuckPickNewDisposition.Clear();
    RaceState evuckData = RaceType.Evuck.GetData().State;

    const int cBasePointsForNonZeroChance = 1;
    const int cPointsPerPotentialWeightIncrement = 100;
    const int cPointsDueToNotHavingLostAPlanet = 20;
    const int cPointsDueToCountOfCouncilDeaths = 5;
    const int cPointsForNonZeroChance = 10;
    const int cPointsDubeToMorePacifistPoints = 5;
    const int cPointsForPeaceableFederationAttitudes = 5;
    const int cPointsForOtherAttitudeDownsides = 10;
    const int cPointsForPlayerInfluence = 5;
    float compatibilityForScoring;
    float compatibilityPotentialForScoring;
    float compatibility = evuckData.GetCompatibilityFor( evuckHomeworld );
    // Splits compatibility around 1 into a deficit and a surplus. For example, 0.7 gives a
    // potential of 0.3, which adds 30 to the Warmonger weight; 1.4 gives a surplus of 0.4, which
    // adds 20 to BusinessMinded and 12 to Peaceable.
    if ( compatibility < 1 ) {
      compatibilityPotentialForScoring = 1 - compatibility;
      compatibilityForScoring = 0;
    }
    else {
      compatibilityPotentialForScoring = 0;
      compatibilityForScoring = compatibility - 1;
    }
    float racialWellbeingPotentialForScoring;
    float racialWellbeing = evuckData.GetRacialWellbeingMultiplier();
    // Only wellbeing below 0.5 counts. For example, 0.2 gives 0.3, which adds 30 to the
    // Isolationist weight.
    if ( racialWellbeing < 0.5f ) {
      racialWellbeingPotentialForScoring = 0.5f - racialWellbeing;
    }
    else {
      racialWellbeingPotentialForScoring = 0;
    }
    int numLostPlanet = evuckData.NumberOfTimesLostAPlanet;
    int numDeadCouncil = World.Instance.NumberOfEvuckCouncilDeaths;
    int numLowInfluence;
    int numHighInfluence;
    int influence = evuckData.Influence;
    // Splits signed influence into two non-negative parts; only one of them is ever nonzero.
    if ( influence < 0 ) {
      numLowInfluence = -influence;
      numHighInfluence = 0;
    }
    else {
      numLowInfluence = 0;
      numHighInfluence = influence;
    }
    int positiveFederationAttitude = 0;
    int negativeFederationAttitude = 0;
    // Sums the Evuck attitudes toward the Federation's members, leaving out the Evucks themselves.
    // The negative sum stays negative.
    World.Instance.DoForRacesMeeting( null, delegate ( RaceState race ) {
      if ( race.TypeData.Type == RaceType.Evuck )
        return;
      if ( race.CurrentAlliance != AllianceType.Federation ) return;
      int attitude = evuckData.GetAttitude( race.TypeData.Type );
      if ( attitude == 0 )
        return;
      if ( attitude > 0 )
        positiveFederationAttitude += attitude;
      else
        negativeFederationAttitude += attitude;
    } );
    // The loop covers every value from Warmonger up to Length, so any value added to that range
    // that has no case here gets weight 0 and is skipped.
    for ( EvuckCouncilMemberDisposition disposition = EvuckCouncilMemberDisposition.Warmonger; disposition < EvuckCouncilMemberDisposition.Length; disposition++ ) {
      int weightForPotential = 0;
      switch ( disposition ) {
        case EvuckCouncilMemberDisposition.Warmonger: //"In order to secure our future do we need to defeat _______ - they're holding us back"
          weightForPotential = cBasePointsForNonZeroChance; //always a chance
          weightForPotential += Mathf.CeilToInt( compatibilityPotentialForScoring * cPointsPerPotentialWeightIncrement );
          weightForPotential += numLostPlanet * cPointsDueToNotHavingLostAPlanet;
          weightForPotential += numDeadCouncil * cPointsDueToCountOfCouncilDeaths;
          break;
        case EvuckCouncilMemberDisposition.Defensive: // "In order to secure our future we need to fortify, build barriers, and be wary of others - including RAF."
          weightForPotential = cPointsForNonZeroChance;
          weightForPotential += numLostPlanet * 30;
          weightForPotential += numDeadCouncil * 10;
          break;
        case EvuckCouncilMemberDisposition.BusinessMinded: // "In order to prosper, friends - we need to secure _________"
          weightForPotential = 2; //always a chance
          // Constant 50.
          weightForPotential += Mathf.CeilToInt( compatibilityForScoring * ( cPointsPerPotentialWeightIncrement / 2 ) );
          weightForPotential -= numLostPlanet * cPointsForPeaceableFederationAttitudes;
          weightForPotential -= numDeadCouncil;
          weightForPotential += BribePoints / 20;
          break;
        case EvuckCouncilMemberDisposition.Peaceable: // "What I'd like to do is _________.  An alternative would be worth considering."
          // This adds to 0 instead of assigning, which gives the same result.
          weightForPotential += cBasePointsForNonZeroChance; //always a chance
          weightForPotential += Mathf.CeilToInt( compatibilityForScoring * 30 );
          weightForPotential -= numLostPlanet * cPointsForOtherAttitudeDownsides;
          weightForPotential -= numDeadCouncil * cPointsDubeToMorePacifistPoints;
          weightForPotential += BribePoints / 25;
          weightForPotential += positiveFederationAttitude / cPointsForPeaceableFederationAttitudes;
          // negativeFederationAttitude is negative here, so subtracting it raises this weight. For
          // example, -30 adds 3.
          weightForPotential -= negativeFederationAttitude / cPointsForOtherAttitudeDownsides;
          weightForPotential += numHighInfluence / cPointsForPlayerInfluence;
          break;
        case EvuckCouncilMemberDisposition.Isolationist: // "I'd like to see us develop within our borders.  We don't need this expansion."
          weightForPotential = cPointsForNonZeroChance;
          // negativeFederationAttitude is negative, so this lowers the Isolationist weight. For
          // example, -30 subtracts 6.
          weightForPotential += negativeFederationAttitude / cPointsForPeaceableFederationAttitudes;
          weightForPotential += numLowInfluence / cPointsForPlayerInfluence;
          weightForPotential += Mathf.CeilToInt( racialWellbeingPotentialForScoring * ( cPointsPerPotentialWeightIncrement ) );
          break;
      }
      // Weights of 0 or less are left out so that they have no chance of being drawn.
      if ( weightForPotential <= 0 ) continue;
      tempStatic_EvuckPickNewDisposition.AddItem( disposition, weightForPotential );
    }
    if ( !tempStatic_EvuckPickNewDisposition.GetHasItems() )
      return EvuckCouncilMemberDisposition.None;
    EvuckCouncilMemberDisposition toReturn = tempStatic_EvuckPickNewDisposition.PickRandomItemAndReplace( Configuration.PermanentRandom );
    tempStatic_EvuckPickNewDisposition.Clear();
    return toReturn;
  }
  /// <summary>
  /// Idempotent, so Evuck council deaths are counted only once per alien. That count feeds later
  /// disposition picks.
  /// </summary>
  public void EnsureIsDead() {
    if ( !this.IsDead ) {
      this.IsDead = true;
      if ( this.Race == RaceType.Evuck ) {
        World.Instance.NumberOfEvuckCouncilDeaths++;
      }
    }
  }
  #endregion
  #endregion
}
#region nested classes
public static class AllianceTypeExtensionMethods {
  public static AllianceTypeData GetData( this AllianceType Type ) {
    return AllianceTypeData.Lookup[(int)Type];
  }
}
/// <summary>
/// A fixed array indexed by the enum's integer value. An index outside 0 to Length-1 throws.
/// </summary>
public class ZenmevelEnumIndexedArray_AllianceType<T> {
  private readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_AllianceType( AllianceType Length ) {
    internalArray = new T[(int)Length];
  }
  public T this[AllianceType key] {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
public class AllianceTypeData {
  public readonly AllianceType Type;
  public readonly String Name = String.Empty;
  public readonly String Description = String.Empty;
  public readonly GameImage Icon;
  public readonly GameImage NotificationIcon;
  /// <summary>
  /// Will dissolve alliances that aren't within range and mark all members at war
  /// </summary>
  public readonly bool ForbidHostilitiesBetweenMembers;
  /// <summary>
  /// Whether or not this alliance forces hostilities against all other races not in this alliance
  /// </summary>
  public readonly bool ForceMutualWar = false;
  /// <summary>
  /// Min value to be in this alliance. So if set to 0 if will not possible to leave this alliance
  /// If set to 0 and the races attitude towards other members is lower the races will not be in an alliance
  /// </summary>
  public readonly int LosesInfluenceIfGreaterThan = 100;
  public readonly bool PreventsInfluenceGainWithOtherRaces = false;
  /// <summary>
  /// Dividends the positive influence by [x].
  /// </summary>
  public readonly int PositiveInfluenceShiftDivisor = 1;
  public readonly bool IsHostileToPlayer = false;
  public readonly bool PreventsJoiningFederation = false;
  public readonly bool PreventsInfluenceGainWithOwnRaces = false;
  public readonly int TechSharingMutualAttitudeThreshold = 100000;
  /// <summary>
  /// Neither FA nor RAF, making it more like a card game with 2 players 
  /// </summary>
  public readonly bool IsSoloAlliance = false;
  /// <summary>
  /// Scares RAF to FA!  (and vice versa)
  /// </summary>
  public readonly bool IsScaryNonSoloAlliance = false;
	
	/// <summary>
	/// Every value from None up to Length needs a case here, or the constructor throws. None and
	/// Length load no text or images.
	/// </summary>
	public AllianceTypeData( AllianceType Type ) {
    this.Type = Type;
    bool UsesResources = true;
    switch (this.Type) {
      case AllianceType.None:
      case AllianceType.Length:
        UsesResources = false; break;
      case AllianceType.Federation:
        this.ForbidHostilitiesBetweenMembers = true;
        this.TechSharingMutualAttitudeThreshold = 50;
        break;
      case AllianceType.SolarAxisPact:
        this.ForbidHostilitiesBetweenMembers = true;
        this.ForceMutualWar = true;
        this.LosesInfluenceIfGreaterThan = -50;
        this.IsHostileToPlayer = true;
        this.IsScaryNonSoloAlliance = true;
        this.TechSharingMutualAttitudeThreshold = 50;
        break;
      case AllianceType.FearEmpire:
        this.PreventsInfluenceGainWithOtherRaces = true;
        this.PositiveInfluenceShiftDivisor = 4;
        this.IsHostileToPlayer = true;
        this.IsSoloAlliance = true;
        break;
      case AllianceType.ThoraxianProtectorate:
        this.ForbidHostilitiesBetweenMembers = true; 
        this.ForceMutualWar = true;
        this.LosesInfluenceIfGreaterThan = -50;
        this.IsHostileToPlayer = true;
        this.IsScaryNonSoloAlliance = true;
        this.TechSharingMutualAttitudeThreshold = 90;
        break;
      case AllianceType.UnionOfIndependentStates:
        this.ForbidHostilitiesBetweenMembers = true;
        this.ForceMutualWar = true;
        this.LosesInfluenceIfGreaterThan = -50;
        this.IsHostileToPlayer = true;
        this.IsScaryNonSoloAlliance = true;
        this.TechSharingMutualAttitudeThreshold = 50;
        break;
      case AllianceType.TrifectaOfSuperiority:
        this.ForbidHostilitiesBetweenMembers = true;
        this.ForceMutualWar = true;
        this.LosesInfluenceIfGreaterThan = -75;
        this.IsHostileToPlayer = true;
        this.PreventsJoiningFederation = true;
        this.IsScaryNonSoloAlliance = true;
        this.TechSharingMutualAttitudeThreshold = 50;
        break;
      case AllianceType.TheBetrayed:
        this.ForbidHostilitiesBetweenMembers = true;
        this.ForceMutualWar = true;
        this.IsHostileToPlayer = true;
        this.PreventsJoiningFederation = true;
        this.PreventsInfluenceGainWithOwnRaces = true;
        this.TechSharingMutualAttitudeThreshold = 90;
        break;
      case AllianceType.SmugglerEmpire:
        this.ForbidHostilitiesBetweenMembers = true;
        this.ForceMutualWar = true;
        this.IsHostileToPlayer = true;
        this.PreventsJoiningFederation = true;
        this.PreventsInfluenceGainWithOwnRaces = true;
        this.TechSharingMutualAttitudeThreshold = 90;
        break;
      default: throw new Exception( "AllianceTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
    }
    
    if ( UsesResources ) {
      this.Name = Language.Current.GetValue("AllianceType_Name_" + this.Type);
      this.Description = Language.Current.GetValueOnce("AllianceType_Desc_" + this.Type);
      
      this.Icon = Game.Instance.LoadImage("Misc/Alliances/"+this.Type, 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
      this.NotificationIcon = Game.Instance.LoadImage("Misc/Alliances/Notifications/"+this.Type, 32, CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
    }
	}
	
	/// <summary>
	/// This stays null until Initialize runs, and GetData depends on it.
	/// </summary>
	public static AllianceTypeData[] Lookup = new AllianceTypeData[ (int)AllianceType.Length ];
  private static bool HasInitialized = false;
  public static void Initialize() {
    if ( HasInitialized ) return;
    // The flag is set before building the entries so that a reentrant call returns at once.
    HasInitialized = true;
    //This setInitialized construct prevents an infinite loop if any images are referenced in loading via database load XML
		for ( AllianceType enumVal = AllianceType.None ; enumVal < AllianceType.Length ; enumVal++ )
			Lookup[(int)enumVal] = new AllianceTypeData(enumVal);
  }
  
  public void PreloadAllImages() {
  }
}
#endregion
