/*
 * Models a contract offered at a map node and carries it through its life. Factories build it with
 * a fresh or a given ID, and fresh IDs are refused on multiplayer clients. SerializeTo and
 * DeserializeFrom write and read its fields in one fixed order, with version-gated reads for older
 * saves, and the validation methods gather the reasons it cannot be taken. Display methods build
 * list text from the type data, the owning node's race and the shared static consequence list that
 * AddConsequence fills and merges. Dispatch contracts go through DoDispatchStartLogic once, then
 * DoDispatchMonthLogic each month, which asks DispatchCheckForTermination first and otherwise
 * accumulates gains. Small helpers map disease types to their data and index arrays by disease
 * type.
 */
using Zenmevel.Universal;
using System;

/// <summary>
/// A contract exists in a meta map node as the available "mission" one race and another, offered by clicking on the star node.
/// </summary>
public class Contract {
  /// <summary>
  /// Set once in the constructor; DeserializeFrom also uses it to raise the world's highest-seen
  /// contract ID.
  /// </summary>
  public readonly int PrimaryKeyID;
  /// <summary>
  /// Resolved from the ContractType in the constructor; most rules here (category, dispatch
  /// amounts, cost formulas, non-combat flags) are read from it.
  /// </summary>
  public ContractTypeData TypeData;
  /// <summary>
  /// May be null; every use checks for null or hands it on, and SerializeTo writes a presence flag
  /// for it.
  /// </summary>
  public Armada EnemyArmada;
  public int BargainingPowerReward;
  public RaceType ClientRace;
  public InfluenceFactorType ClientRaceInfluenceType;
  public int InfluenceToGainWithClient;
  public RaceType RaceToAnger;
  public InfluenceFactorType RaceToAngerInfluenceType;
  public int InfluenceToLoseWithAngered;
  public int InfluenceLostWithAllSpacefaring;
  public int InfluenceToGainWithEnemiesOfAngered;
  public int InfluenceToLoseWithHonorable;
  public ShipType RelatedShipType;
  public TechType RelatedTechType;
  public NodeBuildingType RelatedBuildingType;
  /// <summary>
  /// Plain node ID rather than a node reference, so it serializes as a single Int32 and is passed
  /// into the bargaining power cost formula.
  /// </summary>
  public int RelatedNodeID;
  public PlanetRawResourceType RelatedResourceType;
  public RaceType RelatedFirstRace;
  public RaceType RelatedSecondRace;
  public AcutianIndustryType RelatedAcutianIndustry;
  public AndorPartyType RelatedAndorParty;
  public int SecondRelatedNodeID;
  public DiseaseType RelatedDisease;
  public EvidenceType RelatedEvidenceType;
  public PilotType RelatedPilotType;
  public BribeType RelatedBribeType;
  /// <summary>
  /// For dispatch types not handled by GetDispatchDurationInMonths this is the duration in months;
  /// it is only read from saves of version Two or newer.
  /// </summary>
  public int RelatedNumber;
  public MetaMapNodeType RelatedNodeType;

  //dispatch loop things
  public int DispatchBPGained;
  /// <summary>
  /// Running total over all dispatch months, added each month the type data grants influence.
  /// </summary>
  public int DispatchInfluenceGained;
  /// <summary>
  /// Holds the influence factor from the most recent month that granted influence; stays at its
  /// default until then.
  /// </summary>
  public InfluenceFactorType DispatchInfluenceFactor;
  public int DispatchClientResourcesGained;
  public int DispatchPlayerResourcesGained;
  /// <summary>
  /// Reset to zero by DoDispatchStartLogic and incremented once at the end of each
  /// DoDispatchMonthLogic; DispatchCheckForTermination compares it against the duration.
  /// </summary>
  public int DispatchMonthsElapsed;
  public int DispatchSpaceJunkRemoved;
  public int DispatchUnusableLandConverted;

  /// <summary>
  /// The node this contract is offered at; costs, validation, armadas and dispatch resource changes
  /// all read or modify this node.
  /// </summary>
  public MetaMapNode ParentNode;

  /// <summary>
  /// Private so that instances come only through the factories or DeserializeFrom; image preloading
  /// happens here, so every construction path preloads.
  /// </summary>
  private Contract( MetaMapNode ParentNode, int PrimaryKeyID, ContractType Type ) {
    this.ParentNode = ParentNode;
    this.PrimaryKeyID = PrimaryKeyID;
    this.TypeData = Type.GetData();
    this.PreloadAllImages();
  }
  /// <summary>
  /// Static and shared by every contract: AddConsequence appends or merges into it, and
  /// GetSecondaryDescription prints it as a numbered list, so its contents reflect whatever calls
  /// were made before the text is built.
  /// </summary>
  public static readonly System.Collections.Generic.List<Consequence> LastCompletionLogicCall_Consequences = new System.Collections.Generic.List<Consequence>();
  public static Contract CreateNewOnServerOnly( MetaMapNode ParentNode, ContractType Type, Armada EnemyShip = null ) {
    // Fresh IDs come from the world counter, so only a non-client process may mint them; clients
    // receive contracts with their IDs through CreateNewWithExistingID or deserialization.
    if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
      throw new Exception("CreateNewOnServerOnly called on client!");
    Contract contract = CreateNewWithExistingID( ParentNode, World.Instance.GetNextContractPrimaryKeyID(), Type, EnemyShip );
    return contract;
  }
  /// <summary>
  /// Takes an ID that already exists, which lets a received or recreated contract keep the same key
  /// as on the server.
  /// </summary>
  public static Contract CreateNewWithExistingID( MetaMapNode ParentNode, int PrimaryKeyID, ContractType Type, Armada EnemyArmada ) {
    Contract contract = new Contract( ParentNode, PrimaryKeyID, Type );
    contract.EnemyArmada = EnemyArmada;
    // Points the armada at this contract's node so later lookups from the armada find the right
    // node; a null armada is kept as null.
    if (contract.EnemyArmada != null)
      contract.EnemyArmada.ParentNode = ParentNode;
    return contract;
  }
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    // Every enum is written as Int32, and the order here must match the reads in DeserializeFrom
    // exactly. RelatedNumber, then the dispatch block, then RelatedNodeType with the two space
    // junk and land fields line up with the Two, Three and Eight version gates there.
    Buffer.AddItem( (Int32)this.TypeData.Type )
          .AddItem( this.PrimaryKeyID )
          .AddItem( this.BargainingPowerReward )
          .AddItem( (Int32)this.ClientRace )
          .AddItem( (Int32)this.ClientRaceInfluenceType )
          .AddItem( this.InfluenceToGainWithClient )
          .AddItem( (Int32)this.RaceToAnger )
          .AddItem( (Int32)this.RaceToAngerInfluenceType )
          .AddItem( this.InfluenceToLoseWithAngered )
          .AddItem( this.InfluenceLostWithAllSpacefaring )
          .AddItem( this.InfluenceToGainWithEnemiesOfAngered )
          .AddItem( this.InfluenceToLoseWithHonorable )
          .AddItem( (Int32)this.RelatedShipType )
          .AddItem( (Int32)this.RelatedTechType )
          .AddItem( (Int32)this.RelatedBuildingType )
          .AddItem( this.RelatedNodeID )
          .AddItem( (Int32)this.RelatedResourceType )
          .AddItem( (Int32)this.RelatedFirstRace )
          .AddItem( (Int32)this.RelatedSecondRace )
          .AddItem( (Int32)this.RelatedAcutianIndustry )
          .AddItem( (Int32)this.RelatedAndorParty )
          .AddItem( this.SecondRelatedNodeID )
          .AddItem( (Int32)this.RelatedDisease )
          .AddItem( (Int32)this.RelatedEvidenceType )
          .AddItem( (Int32)this.RelatedPilotType )
          .AddItem( (Int32)this.RelatedBribeType )
          .AddItem( this.RelatedNumber )
          .AddItem( this.DispatchBPGained )
          .AddItem( this.DispatchInfluenceGained )
          .AddItem( (Int32)this.DispatchInfluenceFactor )
          .AddItem( this.DispatchClientResourcesGained )
          .AddItem( this.DispatchPlayerResourcesGained )
          .AddItem( this.DispatchMonthsElapsed )
          .AddItem( (Int32)this.RelatedNodeType )
          .AddItem( this.DispatchSpaceJunkRemoved )
          .AddItem( this.DispatchUnusableLandConverted )
    ;

    
    // A bool flag comes before the optional armada so the reader knows whether armada data
    // follows.
    Buffer.AddItem( this.EnemyArmada != null );
    if (this.EnemyArmada != null)
      this.EnemyArmada.SerializeTo( Buffer, IsForSendingOverNetwork );
  }
  public static Contract DeserializeFrom( MetaMapNode ParentNode, ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
    // The type and ID are read first because the constructor needs them before any other field can
    // be set.
    ContractType Type = (ContractType)InputBuffer.ReadInt32();
    int PrimaryKeyID = InputBuffer.ReadInt32();
    Contract contract = new Contract( ParentNode, PrimaryKeyID, Type );
    contract.BargainingPowerReward = InputBuffer.ReadInt32();
    contract.ClientRace = (RaceType)InputBuffer.ReadInt32();
    contract.ClientRaceInfluenceType = (InfluenceFactorType)InputBuffer.ReadInt32();
    contract.InfluenceToGainWithClient = InputBuffer.ReadInt32();
    contract.RaceToAnger = (RaceType)InputBuffer.ReadInt32();
    contract.RaceToAngerInfluenceType = (InfluenceFactorType)InputBuffer.ReadInt32();
    contract.InfluenceToLoseWithAngered = InputBuffer.ReadInt32();
    contract.InfluenceLostWithAllSpacefaring = InputBuffer.ReadInt32();
    contract.InfluenceToGainWithEnemiesOfAngered = InputBuffer.ReadInt32();
    contract.InfluenceToLoseWithHonorable = InputBuffer.ReadInt32();
    contract.RelatedShipType = (ShipType)InputBuffer.ReadInt32();
    contract.RelatedTechType = (TechType)InputBuffer.ReadInt32();
    contract.RelatedBuildingType = (NodeBuildingType)InputBuffer.ReadInt32();
    contract.RelatedNodeID = InputBuffer.ReadInt32();
    contract.RelatedResourceType = (PlanetRawResourceType)InputBuffer.ReadInt32();
    contract.RelatedFirstRace = (RaceType)InputBuffer.ReadInt32();
    contract.RelatedSecondRace = (RaceType)InputBuffer.ReadInt32();
    contract.RelatedAcutianIndustry = (AcutianIndustryType)InputBuffer.ReadInt32();
    contract.RelatedAndorParty = (AndorPartyType)InputBuffer.ReadInt32();
    contract.SecondRelatedNodeID = InputBuffer.ReadInt32();
    contract.RelatedDisease = (DiseaseType)InputBuffer.ReadInt32();
    contract.RelatedEvidenceType = (EvidenceType)InputBuffer.ReadInt32();
    contract.RelatedPilotType = (PilotType)InputBuffer.ReadInt32();
    contract.RelatedBribeType = (BribeType)InputBuffer.ReadInt32();
    // Saves older than version Two did not write this field, so it keeps its default value of
    // zero.
    if (DeserializingWorldVersion.IsOrNewerThan(WorldSerializationVersion.Two)) {
      contract.RelatedNumber = InputBuffer.ReadInt32();
    }
    // The six dispatch totals were added in version Three; older saves leave them at zero, which
    // reads as a dispatch with no months elapsed.
    if (DeserializingWorldVersion.IsOrNewerThan(WorldSerializationVersion.Three)) {
      contract.DispatchBPGained = InputBuffer.ReadInt32();
      contract.DispatchInfluenceGained = InputBuffer.ReadInt32();
      contract.DispatchInfluenceFactor = (InfluenceFactorType)InputBuffer.ReadInt32();
      contract.DispatchClientResourcesGained = InputBuffer.ReadInt32();
      contract.DispatchPlayerResourcesGained = InputBuffer.ReadInt32();
      contract.DispatchMonthsElapsed = InputBuffer.ReadInt32();
    }
    // The same three fields that SerializeTo writes after DispatchMonthsElapsed; saves older than
    // version Eight leave them at default, so RelatedNodeType is treated as unset only if None is
    // the zero value.
    if (DeserializingWorldVersion.IsOrNewerThan(WorldSerializationVersion.Eight)) {
      contract.RelatedNodeType = (MetaMapNodeType)InputBuffer.ReadInt32();
      contract.DispatchSpaceJunkRemoved = InputBuffer.ReadInt32();
      contract.DispatchUnusableLandConverted = InputBuffer.ReadInt32();
    }
    // Mirrors the presence flag from SerializeTo; the armada is read with this node as its parent,
    // so no separate parent assignment is needed.
    if (InputBuffer.ReadBool()) {
      contract.EnemyArmada = Armada.DeserializeFrom( ParentNode, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
    }

    // Raises the global counter to the highest loaded ID. For example, loading contracts 5 and 12
    // with the counter at 7 leaves it at 12.
    if (contract.PrimaryKeyID > World.Instance.GlobalLastContractPrimaryKeyID)
      World.Instance.GlobalLastContractPrimaryKeyID = contract.PrimaryKeyID;

    contract.PreloadAllImages();
    return contract;
  }

  public void PreloadAllImages() {
    TypeData.PreloadAllImages();
  }

  /// <summary>
  /// Picks the armada the AI side starts a fight with: null for purely non-combat types, otherwise
  /// a node defense armada or this contract's enemy armada depending on the type.
  /// </summary>
  public Armada GetFirstAISideArmada() {
    // Non-combat types have no AI side at all, so GetIsNonCombatMission can rely on this returning
    // null for them.
    if (this.TypeData.IsNonCombatMission)
      return null;
    
      switch (this.TypeData.Type) {
        case ContractType.ActuallyAttackCapturableOutpost:
        case ContractType.ActuallyAttackDestructibleOutpost:
        case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
        case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
        case ContractType.AssistOrbitalBombardment:
        case ContractType.ActualFight_AttackAFA:
        case ContractType.DefendYourselfFromAFAFleet:
        case ContractType.ActuallyAttackPirateBase:
        case ContractType.HelpDefendAgainstInvaderArmadas:
        case ContractType.HelpInvaderArmadasWithAttack:
        case ContractType.DefendYourselfFromAssassinFleet:
        case ContractType.AttackScienceOutpostDefensiveArmadas:
        case ContractType.AttackManufacturingOutpostDefensiveArmadas:
        case ContractType.AttackMilitaryOutpostArmadas:
        case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
          //the node's first defense armada comes first if there is one, otherwise the contract's own enemy armada
          return this.ParentNode.DefenseArmadas.Count > 0 ? this.ParentNode.DefenseArmadas[0] : this.EnemyArmada;
        // These two types let the node compare strengths, so the result depends on its defense
        // armadas as well as the enemy armada.
        case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
        case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
          //the node decides whether its strongest defense armada is stronger than our contract's enemy armada,
          //and otherwise gives back the enemy armada
          return this.ParentNode.GetStrongestDefenseArmadaIfStrongerThan( this.EnemyArmada ); 
        default:
          //in all other cases we just return the enemy armada as the AI's initial armada
          return this.EnemyArmada;
      }
  }
  /// <summary>
  /// Reports true as soon as any invalidating reason is one the type data says should hide the
  /// contract completely; the None category skips the party check in CheckForInvalidatingReasons.
  /// </summary>
  public bool CheckForBlockingReasons() {
    System.Collections.Generic.List<AbilityUseResultType> Reasons = CheckForInvalidatingReasons( ContractCategory.None );
    for (int i = 0; i < Reasons.Count; i++) {
      if (this.TypeData.GetShouldInvalidatingReasonPreventDisplayAtAll( Reasons[i] ))
        return true;
    }
    return false;
  }
  /// <summary>
  /// Starts from the type data's own reasons for this node, then adds proxy, leverage and per-type
  /// checks, removes duplicates, and finally appends the party, tech, node type and building
  /// checks.
  /// </summary>
  public System.Collections.Generic.List<AbilityUseResultType> CheckForInvalidatingReasons( ContractCategory InterfaceCategory ) {
    System.Collections.Generic.List<AbilityUseResultType> result = this.TypeData.CheckForInvalidatingReasons( this.ParentNode, false );
    // A cost of zero or less never blocks. A cost of 3 with 2 proxies at the node adds the
    // insufficient proxies reason.
    if (GetCostInVotingProxies() > 0 && this.ParentNode.PeltianVotingProxies < GetCostInVotingProxies())
      result.Add( AbilityUseResultType.CV_InsufficientVotingProxies );
    // Leverage is checked for the contract's own category at the node, so leverage held in another
    // category does not count.
    if (GetCostInLeverage() > 0 && this.ParentNode.GetLeverageForCategory( this.TypeData.Category ) < GetCostInLeverage())
      result.Add( AbilityUseResultType.CV_InsufficientLeverage );

    int i, j;
    switch (this.TypeData.BaseType) {
      case ContractType.HelpResearchVaccine:
        if (this.RelatedTechType != TechType.None) {
          //this one can be checked immediately, because taking the mission requires the tech to not be finished
          if (this.ClientRace.GetData().State.ResearchedTechs.Contains( this.RelatedTechType ))
            result.Add( AbilityUseResultType.CV_ClientRaceAlreadyHasTech );
        }
        break;
      default: break;
    }
    
    //filter out double entries if we have any, because multiple things can do that, and it'd be ugly to repeat them multiple times in that case
    //because it's very fast for low numbers, let's do this with n^2
    for (i = 0; i < result.Count; i++) {
      for (j = i + 1; j < result.Count; j++) {
        if (result[i] == result[j]) {
          // The post-decrement makes the inner loop look again at the index that the next element
          // shifted into. For example, [A, B, A, A] becomes [A, B, A] and then [A, B].
          result.RemoveAt( j-- );
        }
      }
    }

    // Runs only when an actual category is given, so CheckForBlockingReasons with None never
    // receives this reason.
    if (InterfaceCategory != ContractCategory.None 
        && !World.Instance.GetCanAndorContractCategoryBeDone( InterfaceCategory ) 
        && !result.Contains( AbilityUseResultType.CV_WrongAndorPoliticalParty ))
      result.Add( AbilityUseResultType.CV_WrongAndorPoliticalParty );

    // Each selection check runs only when that related type is set, and it appends whatever
    // reasons the type data returns for this node.
    if (this.RelatedTechType != TechType.None)    result.AddRange( this.TypeData.GetIsTechSelectionValidForExecution( this.ParentNode, this.RelatedTechType.GetData() ) );
    if (this.RelatedNodeType != MetaMapNodeType.None)     result.AddRange( this.TypeData.GetIsNodeTypeSelectionValidForExecution( this.ParentNode, this.RelatedNodeType.GetData() ) );
    if (this.RelatedBuildingType != NodeBuildingType.None) result.AddRange( this.TypeData.GetIsBuildingTypeSelectionValidForExecution( this.ParentNode, this.RelatedBuildingType.GetData() ) );
    return result;
  }
  /// <summary>
  /// Records a consequence in the shared static list and returns it. Influence gains and losses
  /// merge with an earlier entry of the same type whose non-numeric parameters match exactly, and
  /// every other type always gets its own entry.
  /// </summary>
  public static Consequence AddConsequence( ConsequenceType Type, params string[] FormatParameters ) {
    bool CanMergeIfNotParametrizedDifferentlyOrNumberCombineParams = false;
    switch (Type) {
      case ConsequenceType.GainedInfluence:
      case ConsequenceType.LostInfluence:
        //influence shifts may be merged, with their numbers summed
        CanMergeIfNotParametrizedDifferentlyOrNumberCombineParams = true;
        break;
      default:
        //everything else is always added as its own entry
        break;
    }


    if (CanMergeIfNotParametrizedDifferentlyOrNumberCombineParams) {
      // Returns at the first matching entry, so at most one existing entry absorbs the new one.
      for (int i = 0; i < LastCompletionLogicCall_Consequences.Count; i++) {
        Consequence Existing = LastCompletionLogicCall_Consequences[ i ];
        if (Existing.TypeData.Type != Type)
          continue; //different type, so no match regardless!  also this check was a cheap array op...

        //OK, now we know it is the same type, now we just need to check the format parameters
        if (Existing.FormatParameters == null || FormatParameters == null)
          continue; //if either is null, we don't treat them as a match
        if (Existing.FormatParameters.Length != FormatParameters.Length)
          continue; //different lengths, so no match

        bool Mismatch = false;
        for (int j = 0; j < Existing.FormatParameters.Length; j++) {
          //if they are both null skip this check
          if (Existing.FormatParameters[j] == null && FormatParameters[j] == null)
            continue;
          //if one of them is null but not both
          if (Existing.FormatParameters[j] == null || FormatParameters[j] == null) {
            Mismatch = true;
            break;
          }
          int SkipFoo;
          //OK, if they're both numbers, they are free to differ
          if (int.TryParse(Existing.FormatParameters[j], out SkipFoo) && int.TryParse(FormatParameters[j], out SkipFoo))
            continue;
          
          //OK, otherwise they need to be exactly the same
          if (Existing.FormatParameters[j].Length == FormatParameters[j].Length) {
            for (int k = 0; k < Existing.FormatParameters[j].Length; k++) {
              if (Existing.FormatParameters[j][k] != FormatParameters[j][k]) {
                Mismatch = true;
                break;
              }
            }
            if (Mismatch) break;
          } else {
            Mismatch = true;
            break;
          }
        }
        if (Mismatch)
          continue;

        //if we got this far, we match, but the numbers may still differ, so sum them up and return the merged one
        for (int j = 0; j < Existing.FormatParameters.Length; j++) {
          if (Existing.FormatParameters[j] == null || FormatParameters[j] == null)
            continue;
          int Existing_Conversion;
          if (!int.TryParse(Existing.FormatParameters[j], out Existing_Conversion))
            continue;
          int New_Conversion;
          if (!int.TryParse(FormatParameters[j], out New_Conversion))
            continue;
          Existing.FormatParameters[j] = (Existing_Conversion + New_Conversion).ToString();
        }
        return Existing;
      }
    }

    //OK, now we just need to create it and add it!
    Consequence result;
    // Reached when merging is not allowed or no existing entry matched.
    LastCompletionLogicCall_Consequences.Add( result = Consequence.Create( Type, FormatParameters ) );
    return result;
  }
  public void DoCompletionLogic( ContractConclusionType ConclusionType, bool wasWithdraw, bool DoPredictionOnly, ConsequenceType InitialConsequence ) {
  }
  /// <summary>
  /// Adds an influence shift for the node owner when a hive queen is at the node or the owner is
  /// Evuck. A cooperative or contemplative queen gives GoodAdvisor +1, any other mood gives
  /// PoliticalMeddler +2, and nodes with neither change nothing.
  /// </summary>
  void Helper_CheckForHiveQueenOrEvuckCouncilReaction( bool DoPredictionOnly ) {
    if (this.ParentNode.HiveQueen != null) {
      switch (this.ParentNode.HiveQueenMood) {
        case ThoraxianHiveQueenMood.Cooperative:
        case ThoraxianHiveQueenMood.Contemplative:
          this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.GoodAdvisor, 1, DoPredictionOnly );
          break;
        default:
          this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, 2, DoPredictionOnly );
          break;
      }
    } else if (this.ParentNode.Owner.Type == RaceType.Evuck) {
      // Reads Evuck's global influence; at zero or below the council reacts with PoliticalMeddler
      // +2, above zero with GoodAdvisor +1.
      bool EvuckCouncilCaresAboutHonor = RaceType.Evuck.GetData().State.Influence <= 0;
      if (EvuckCouncilCaresAboutHonor) {
        this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.PoliticalMeddler, 2, DoPredictionOnly );
      } else {
        this.ParentNode.Owner.State.ShiftInfluence( InfluenceFactorType.GoodAdvisor, 1, DoPredictionOnly );
      }
    }
  }
  /// <summary>
  /// Some contract types are only non-combat when there is nothing on the AI side to fight; GetFirstAISideArmada returns null in that case.
  /// </summary>
  /// <returns>True if this mission can safely be considered non-combat.</returns>
  public bool GetIsNonCombatMission() {
    if (this.TypeData.IsNonCombatMission)
      return true;
    // The second case depends on the node's current defense armadas, so the answer can change as
    // those armadas come and go.
    if (this.TypeData.IsNonCombatMissionIfNoDefenders
        && this.GetFirstAISideArmada() == null)
      return true;
    return false;
  }
  public void DoContractsWindowMouseover() {
  }
  /// <summary>
  /// The description over the contract in the list button
  /// </summary>
  public string GetPrimaryDescription() {
    string description;
    //literally just the description
    string ClientRaceName = this.ClientRace == RaceType.None ? string.Empty : this.ClientRace.GetData().Name;
    switch (this.TypeData.BaseType) {
      // The type name is a format string with the client race name as its first argument.
      default: description = string.Format( this.TypeData.Name, ClientRaceName ); break;
    }
    return description;
  }
  /// <summary>
  /// The BP gain and cost, used at the bottom left of the contract on its overall button in the list.
  /// </summary>
  public string GetPrimaryDescription_BPSegment() {
    string description = string.Empty;

    //first check if the influence at my node isn't high enough.
    int InfluenceNeeded = 0;
    if (this.ParentNode.Owner.Type != RaceType.None) {
      InfluenceNeeded = this.ParentNode.Owner.State.GetInfluenceRequiredToDoContractsOf( this.TypeData.Category );
    }
    // Values of -100 or lower never show the requirement; above that, the line appears only while
    // the owner's influence is below what is needed.
    if (InfluenceNeeded > -100 && InfluenceNeeded > this.ParentNode.Owner.State.Influence) {
      description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_InfluenceRequired"), InfluenceNeeded );
    }

    //Now for budget changes.
    if (this.TypeData.Category != ContractCategory.Normal
        && this.ParentNode.Owner.Type == RaceType.Peltian) {
      //This is a Peltian controlled node and this will cost them votes

      int ProxyDifference = -GetCostInVotingProxies();
      if (ProxyDifference > 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_ProxyGain"), ProxyDifference );
      } else if (ProxyDifference < 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_ProxyCost"), -ProxyDifference );
      }
    } else if (this.TypeData.Category != ContractCategory.Normal
               && this.ParentNode.Owner.Type == RaceType.Burlust) {
      //This is a Burlust controlled node and this will cost them leverage

      int LeverageDifference = -GetCostInLeverage();
      if (LeverageDifference > 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_LeverageGain"), LeverageDifference );
      } else if (LeverageDifference < 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_LeverageCost"), -LeverageDifference );
      }
    } else {
      // Reward minus cost. For example, a reward of 10 and a cost of 4 shows a gain of 6, and a
      // reward of 3 and a cost of 5 shows a cost of 2.
      int BargainingPointDifference = GetBargainingPowerRewardAfterCommission() - this.GetBargainingPowerCost();
      if (BargainingPointDifference > 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_BPGain"), BargainingPointDifference );
      } else if (BargainingPointDifference < 0) {
        if (description.Length > 0) description += " ";
        description += string.Format( Language.Current.GetValue("ContractPrimaryDescription_BPCost"), -BargainingPointDifference );
      } else if (this.TypeData.GainBPFriendlyStyle || this.TypeData.GainBPHostileStyle) {
        if (description.Length > 0) description += " ";
        description += Language.Current.GetValue("ContractPrimaryDescription_BPGainByShipKills");
      } else if (this.TypeData.IsDispatch && this.TypeData.Dispatch_BPMaxToGainPerMonth > 0) {
        if (description.Length > 0) description += " ";
        description += string.Format(Language.Current.GetValue("ContractPrimaryDescription_BPGainByMonthsDispatched"), this.TypeData.Dispatch_BPMinToGainPerMonth, this.TypeData.Dispatch_BPMaxToGainPerMonth);
      }
    }
    return description;
  }
  /// <summary>
  /// The second part of the description that appears below the contract in the list.  Contains things like "costs 6 months with Freeport", "costs 8 industry" etc
  /// </summary>
  public string GetSecondaryDescription() {
    // The temporary buffer is released in the finally block; the return value is built by ToString
    // before that release runs.
    ZenmevelCharacterBuffer CommonBuffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
    try {
      // Dispatch contracts skip the outsourcing line even when an outsourcing type is required.
      if (this.TypeData.RequiresOutsourcingType != MetaMapNodeType.None && !this.TypeData.IsDispatch)
        CommonBuffer.Add( "\n" ).Add( string.Format( Language.Current.GetValue("ContractOutsourcingLine"), this.TypeData.RequiresOutsourcingType.GetData().NonRaceSpecificName, this.TypeData.GetEffectiveOutSourcingMonths() ) );

      //only have this section if the first required race is acutian
      if (this.TypeData.RequiresRace.Count > 0 && this.TypeData.RequiresRace[0] == RaceType.Acutian) {
        CommonBuffer.Add( "\n" ).Add( Language.Current.GetValue("ContractIndustryHeader") );
        bool First = true;
        // Walks industry values from Transportation up to, but not including, the int value 18, in
        // enum order.
        for (AcutianIndustryType IndustryType = AcutianIndustryType.Transportation; (int)IndustryType < 18; IndustryType = (AcutianIndustryType)( (int)IndustryType + 1 )) {
          // Industries with no positive cost are left out, and the First flag keeps the separator
          // from appearing before the first listed entry.
          if (this.TypeData.AcutianBaseBargainingPointCosts[IndustryType] <= 0)
            continue;
          if (First)
            First = false;
          else
            CommonBuffer.Add( ", " );
          // Costs use "#,##0", so 1234 prints as "1,234".
          CommonBuffer.Add( string.Format( Language.Current.GetValue("ContractIndustryLine"), Language.Current.GetValue("AcutianIndustryType_" + IndustryType), this.TypeData.AcutianBaseBargainingPointCosts[IndustryType].ToString( "#,##0" ) ) );
        }
      }
      // Adds a blank line between the cost section and the consequence list only when a cost
      // section was written.
      if (CommonBuffer.GetLength() > 0)
        CommonBuffer.Add( "\n" );

      for (int i = 0; i < LastCompletionLogicCall_Consequences.Count; i++) {
        // Numbers the shared consequences from 1, wrapping the number and the text in the color
        // tags shown, followed by each consequence's prediction string.
        CommonBuffer.Add( "\n[#999999]" ).Add( (i+1).ToString() ).Add( ".[#ffffff] " ).Add( LastCompletionLogicCall_Consequences[i].GetPredictionString() );
      }

      return CommonBuffer.ToString();
    } finally { ZenmevelCharacterBuffer.ReleaseTemporaryBuffer(); }
  }
  public int GetBargainingPowerCost() {
    // The related races, node ID, party and tech are passed on as they stand, even when unset.
    return this.TypeData.GetBargainingPowerCost( this.ParentNode, this.RelatedFirstRace, this.RelatedSecondRace, this.RelatedNodeID, this.RelatedAndorParty, this.RelatedTechType );
  }
  public int GetCostInVotingProxies() {
    return this.TypeData.GetCostInVotingProxies( this.ParentNode, this.ClientRace, this.RaceToAnger );
  }
  public int GetCostInLeverage() {
    return this.TypeData.GetCostInLeverage( this.ParentNode, this.ClientRace, this.RaceToAnger );
  }
  /// <summary>
  /// The bargaining power reward, rounded to a whole number.
  /// </summary>
  public int GetBargainingPowerRewardAfterCommission() {
    // Converts the stored whole-number reward to float and rounds it back, so the result equals
    // BargainingPowerReward.
    float RewardFloat = this.BargainingPowerReward;
    return (int)UnityEngine.Mathf.RoundToInt(RewardFloat);
  }
  /// <summary>
  /// Runs one dispatch month. If DispatchCheckForTermination reports any conclusion, nothing is
  /// gained and the month is not counted.
  /// </summary>
  public void DoDispatchMonthLogic() {
    if (this.DispatchCheckForTermination() != ContractConclusionType.NotConcluded)
      return;

    // A max of zero yields zero without drawing from the random source; otherwise a value between
    // the min and max is drawn.
    int NewBPToGain = this.TypeData.Dispatch_BPMaxToGainPerMonth == 0 ? 0 : Configuration.PermanentRandom.NextInclus( this.TypeData.Dispatch_BPMinToGainPerMonth, this.TypeData.Dispatch_BPMaxToGainPerMonth );
    switch (this.TypeData.Type) {
      //Instant resource gain is probably too much, so we'll do something less excessive; have to gain it more slowly
      case ContractType.MineUncolonizedMoon:
        // Each month adds 100 of the related resource to the node's stores and 10 to the player's
        // cargo, and both amounts are added to the dispatch totals.
        int ResourceBuildupPerMonth = 100;
        this.ParentNode.ResourceStores[this.RelatedResourceType] += ResourceBuildupPerMonth;
        this.DispatchClientResourcesGained += ResourceBuildupPerMonth;
        int ResourceForPlayerBuildupPerMonth = 10;
        World.Instance.PlayerResourceCargo[this.RelatedResourceType] += ResourceForPlayerBuildupPerMonth;
        this.DispatchPlayerResourcesGained += ResourceForPlayerBuildupPerMonth;
        break;
      case ContractType.ResearchTechnology:
        break;
      case ContractType.SpaceOutpostDevelopment:
        break;
      case ContractType.PropertyDevelopment:
        break;
      case ContractType.HarvestSpaceJunk:
        int SpaceJunkHarvestedPerMonth = 50;
        // Capped at the node's current buildup. A buildup of 30 removes 30, while 120 removes 50
        // and leaves 70.
        if (SpaceJunkHarvestedPerMonth > ParentNode.SpaceJunkBuildup) {
          SpaceJunkHarvestedPerMonth = ParentNode.SpaceJunkBuildup;
        }
        this.ParentNode.SpaceJunkBuildup -= SpaceJunkHarvestedPerMonth;
        this.DispatchSpaceJunkRemoved += SpaceJunkHarvestedPerMonth;
        //Removing space junk also speeds up fleet rebuilding, and a little bit of improving
        if (ParentNode.ArmadaImprovementMonthsRemaining > 0) {
          // Each counter drops by one but is held at 1, so 3 becomes 2, while a counter already at
          // 1 stays at 1 and is never brought to zero here.
          ParentNode.ArmadaImprovementMonthsRemaining--;
          if (ParentNode.ArmadaImprovementMonthsRemaining < 1) ParentNode.ArmadaImprovementMonthsRemaining = 1;
        }
        if (ParentNode.ArmadaConstructionMonthsRemaining > 0) {
          ParentNode.ArmadaConstructionMonthsRemaining--;
          if (ParentNode.ArmadaConstructionMonthsRemaining < 1) ParentNode.ArmadaConstructionMonthsRemaining = 1;
        }
        break;
    }

    // Bargaining power goes straight into the world total as well as into this contract's running
    // total.
    if (NewBPToGain > 0) {
      World.Instance.BargainingPower += NewBPToGain;
      this.DispatchBPGained += NewBPToGain;
    }

    // Influence is granted only when both a positive amount and a real factor are configured, and
    // it goes to the node owner.
    if (this.TypeData.Dispatch_InfluenceToGainPerMonth > 0 && this.TypeData.Dispatch_InfluenceTypeToGainPerMonth != InfluenceFactorType.None) {
      this.ParentNode.Owner.State.ShiftInfluence( this.TypeData.Dispatch_InfluenceTypeToGainPerMonth, this.TypeData.Dispatch_InfluenceToGainPerMonth, false );
      this.DispatchInfluenceGained += this.TypeData.Dispatch_InfluenceToGainPerMonth;
      this.DispatchInfluenceFactor = this.TypeData.Dispatch_InfluenceTypeToGainPerMonth;
    }
    // Counted last, so with a duration of 3 the months run with 0, 1 and 2 elapsed, and the fourth
    // call finds 3 >= 3 and stops before any gain.
    this.DispatchMonthsElapsed += 1;
  }
  public float GetDispatchDurationInMonths() {
    if (this.TypeData.Type == ContractType.ResearchTechnology) {
      // Research, outpost and property dispatches take their duration from the selected type. An
      // unset selection gives 0, which DispatchCheckForTermination reads as already won.
      return this.RelatedTechType == TechType.None ? 0 : this.RelatedTechType.GetData().GetEffectiveDispatchDurationToResearch();
    }
    if (this.TypeData.Type == ContractType.SpaceOutpostDevelopment) {
      return this.RelatedNodeType == MetaMapNodeType.None ? 0 : this.RelatedNodeType.GetData().GetEffectiveDispatchDurationToBuild();
    }
    if (this.TypeData.Type == ContractType.PropertyDevelopment) {
      return this.RelatedBuildingType == NodeBuildingType.None ? 0 : this.RelatedBuildingType.GetData().GetEffectiveDispatchDurationToBuild();
    }
    // All other types use RelatedNumber as the month count.
    return this.RelatedNumber;
  }
  /// <summary>
  /// Must run before the month logic because it resets the elapsed count. Outpost and property
  /// development remove the player's construction cost from the node's stores once, not each month.
  /// </summary>
  public void DoDispatchStartLogic() {
    this.DispatchMonthsElapsed = 0;
    switch (this.TypeData.Type) {
      case ContractType.SpaceOutpostDevelopment:
        this.ParentNode.ResourceStores[this.RelatedNodeType.GetData().ResourceTypeRequiredForPaidConstruction] -= this.RelatedNodeType.GetData().ResourceCountRequiredForPaidConstruction_Player;
        break;
      case ContractType.PropertyDevelopment:
        this.ParentNode.ResourceStores[this.RelatedBuildingType.GetData().ResourceTypeRequiredForPaidConstruction] -= this.RelatedBuildingType.GetData().ResourceCountRequiredForPaidConstruction_Player;
        break;
    }
  }
  public ContractConclusionType DispatchCheckForTermination() {
    // Checked first, so reaching the duration counts as a win even when one of the early-stop
    // conditions below also holds.
    if ((float)this.DispatchMonthsElapsed >= this.GetDispatchDurationInMonths())
      return ContractConclusionType.Won;

    switch (this.TypeData.Type) {
      case ContractType.ResearchTechnology:
        // Research stops without a clear result once the node owner already has the tech.
        if (this.ParentNode.Owner.State.ResearchedTechs.Contains(this.RelatedTechType))
          return ContractConclusionType.OverButInconclusive;
        break;
      case ContractType.PropertyDevelopment:
        // Property development stops without a result if the player no longer has an outsourceable
        // outpost of the required type.
        if (!World.Instance.GetDoesPlayerHaveOutsourceableOutpostOfType( this.TypeData.RequiresOutsourcingType ))
          return ContractConclusionType.OverButInconclusive;
        break;
      case ContractType.HarvestSpaceJunk:
        // Ends before a month in which fewer than 50 units remain, so the month logic harvests
        // only while at least 50 are present.
        if (ParentNode.SpaceJunkBuildup < 50) //One harvest this turn would make space junk at this node go to zero, so we're calling it quits
          return ContractConclusionType.OverButInconclusive;
        break;


    }


    return ContractConclusionType.NotConcluded;
  }
}//class
public static class DiseaseTypeExtensionMethods {
  public static DiseaseTypeData GetData( this DiseaseType Type ) {
    // Uses the enum's int value as an index into the lookup table, so each disease type maps to
    // the entry at that position.
    return DiseaseTypeData.Lookup[(int)Type];
  }
}//class
/// <summary>
/// Fixed-size array indexed by disease type; the size is taken from the int value of the enum value
/// given as the length.
/// </summary>
public class ZenmevelEnumIndexedArray_DiseaseType<T> {
  readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_DiseaseType( DiseaseType Length ) {
    this.internalArray = new T[(int)Length];
  }
  public T this[DiseaseType key] {
    // Keys at or past the given length, or negative, make the array access throw
    // IndexOutOfRangeException.
    get { return this.internalArray[(int)key]; }
    set { this.internalArray[(int)key] = value; }
  }
}//class
