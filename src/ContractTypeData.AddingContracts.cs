/*
 * Works out which contracts a map node offers for this contract type, and builds the dropdown
 * labels and filters used when a contract asks for a tech, node type or building.
 * CheckForAddingContracts first looks at two standard influence settings, and if either is set it
 * adds one contract carrying that influence and returns. Otherwise it switches on BaseType. Each
 * case creates a contract through Contract.CreateNewOnServerOnly, fills in client or angered race
 * and influence amounts (mostly taken from node.Owner) and appends it to node.Contracts. Static
 * helpers pick a race that counts as a target for helping the Acutian war effort, and
 * GetEffectiveBargainingPointCostForAcutian takes the cheapest bribe-discounted cost over a
 * planet's Acutian CEOs.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using Ionic.Zip;

public partial class ContractTypeData {
  /// <summary>
  /// Returns the first race, in the order DoForRacesMeeting visits them with a null first argument,
  /// that passes Helper_GetIsValidTargetForHelpAcutianWarEffort, or null if none does. The delegate
  /// can't stop the iteration itself, so the captured foundItem both carries the result out and
  /// marks that the search is finished.
  /// </summary>
  private static RaceState Helper_GetValidTargetForHelpAcutianWarEffort() {      
      RaceState foundItem = null;
      World.Instance.DoForRacesMeeting( null, delegate(RaceState race) {
        // Once a match is stored, the remaining races return at once, so later valid races never
        // replace the first one and the costly validity check is skipped for them.
        if ( foundItem != null )
          return; //we're done! just zip through quickly now

        if ( !Helper_GetIsValidTargetForHelpAcutianWarEffort(race) )
          return;

        foundItem = race;
      } );
      return foundItem;
  }
  /// <summary>
  /// Applies the rules in order and rejects a race on the first one it fails. The race must not be
  /// Andor, not be in the Federation and not share Andor's alliance. It must be at war with the
  /// Acutians in either direction, must not be at war with Andor in either direction, and must not
  /// be a race Andor is required to stay friendly towards. Only a race that passes all of them
  /// returns true.
  /// </summary>
  public static bool Helper_GetIsValidTargetForHelpAcutianWarEffort(RaceState race) {
    if ( race.TypeData.Type == RaceType.Andor )
      return false; //attacking Andor is a dirty dirty business
    if ( race.CurrentAlliance == AllianceType.Federation )
      return false; //attacking a member of the federation is a quick way to get kicked out of the federation

    // The None test matters: without it, whenever Andor is unaligned every other unaligned race
    // would count as sharing its alliance and be rejected.
    if ( race.CurrentAlliance != AllianceType.None &&
         race.CurrentAlliance == RaceType.Andor.GetData().State.CurrentAlliance )
      return false; //attacking a member of Andor's alliance is a quick way to get angry messages from Andor

    // Either direction of hostility is enough. A race is rejected here only when it neither
    // attacks the Acutians nor is attacked by them.
    if ( !RaceType.Acutian.GetData().State.GetIsAttacking(race) && !race.GetIsAttacking(RaceType.Acutian.GetData().State ) )
      return false; //obviously, we can't really be helping the Acutians if we're not attacking anyone they're at war
                    //with, or aren't being attacked by them 

    if ( race.GetIsAttacking(RaceType.Andor.GetData().State) ||
         RaceType.Andor.GetData().State.GetIsAttacking(race) )
      return false; //if we're attacking them or they're attacking us, entirely obvious that we're
                    //not friends with them, so don't let this become known
    if ( RaceType.Andor.GetData().State.GetMustBeFriendlyTowards(race.TypeData.Type) )
      return false; //if we're forbidden from attacking them, then we can't help the Acutians

    return true;
  }
  
  /// <summary>
  /// Adds at most one contract to node.Contracts per call, and some cases add none (for example,
  /// the invader cases when no attacker is found). Most branches read node.Owner, so the node must
  /// have an owner. Contracts are created with this.Type, but the switch runs on this.BaseType, so
  /// variants that share a base type get the same setup while keeping their own type.
  /// </summary>
  public void CheckForAddingContracts( MetaMapNode node ) {
    //First, check if we have some default behavior
    if ( this.GrantsStandardClientInfluence != InfluenceFactorType.None ) {
      // The contract is built and added before returning. The return is what keeps a type that has
      // a standard influence from also running its specific case below.
      Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
      c.ClientRace = node.Owner.Type;
      c.ClientRaceInfluenceType = this.GrantsStandardClientInfluence;
      // The default path always grants exactly 1 influence, whatever the contract type.
      c.InfluenceToGainWithClient = 1;
      node.Contracts.Add( c );
      return; //have to not fall through switch statement below
    } else if ( this.GrantsStandardAngeredInfluence != InfluenceFactorType.None ) {
      Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
      c.RaceToAnger = node.Owner.Type;
      c.RaceToAngerInfluenceType = this.GrantsStandardAngeredInfluence;      
      // Mirrors the client branch: the node's owner is angered by a fixed 1 point.
      c.InfluenceToLoseWithAngered = 1;
      node.Contracts.Add( c );
      return; //have to not fall through switch statement below
    }

    //Ok, that didn't grant us anything by default, so we have to do some specific contracts!
    switch ( this.BaseType ) {
      // These types need nothing beyond what CreateNewOnServerOnly sets up, so the contract is
      // added as created.
      case ContractType.Skylaxian_PacifyAFADemonstrators:
      case ContractType.BuyInformant:
      case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
      case ContractType.Skylaxian_SenatorialElectionRecall:
      case ContractType.Skylaxian_HugeTaxBreaks:
      case ContractType.Skylaxian_ShareTechWithOtherRace:
      case ContractType.RepairOutpost:
      case ContractType.Skylaxian_CreateFederationWithOtherRace:
      case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
      case ContractType.Burlust_BlackmailPrimaryWarlord:
      case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
      case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
      case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
      case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
      case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
      case ContractType.Burlust_CreateStrongFederation:
      case ContractType.InciteResistance:
      case ContractType.PrisonBreak:
      case ContractType.Peltian_CreateFederationForSafety:
      case ContractType.SearchNearbyIceBeltForHydralTechnology:
      case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
      case ContractType.AssistOrbitalBombardment:
      case ContractType.BuyRepairs:
      case ContractType.BuyHydralTech:
      case ContractType.BuyBribeItem:
      case ContractType.SellBribeItem:
      case ContractType.SellRawResources:
      case ContractType.MineUncolonizedMoon:
      case ContractType.ResearchTechnology:
      case ContractType.SpaceOutpostDevelopment:
      case ContractType.PropertyDevelopment:
      case ContractType.HarvestSpaceJunk:
      case ContractType.ExpandUsableLandArea:
      case ContractType.AssistWithArmadaConstruction:
      case ContractType.TacticalSupportForResistanceFighters: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        node.Contracts.Add( c );
        break;
      }
      case ContractType.DestroySpyProbes:
      case ContractType.AttackSmugglers: {
        // Both types get a pirate armada, created with arguments 0 and 0, as the contract's enemy
        // armada.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, World.Instance.CreateNewPirateArmada(0,0));
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HoldOffOverwhelmingAttack: {
        // The opposing armada is created from the node owner's race state, so it belongs to the
        // race that owns this node.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, node.Owner.State.CreateNewRaceArmada());
        node.Contracts.Add( c );
        break;
      }
      case ContractType.RaidPirateConvoyForLootWithHelp: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.RaidPlanetForShipDesign:
      case ContractType.RaidTraderConvoy:
      case ContractType.RaidPlanetForTechnology: {
        // All three raid types share an armada created from the owner's race state with an
        // InvincibleFreighter ship type and anger the owner. The inner switch then sets the
        // penalty per type: a ship design raid costs 30 and also grants 10 with the owner's
        // enemies, while a convoy or tech raid costs 10.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, node.Owner.State.CreateNewRaceArmada(ShipType.InvincibleFreighter));
        c.RaceToAnger = node.Owner.Type;
        switch ( this.BaseType ) {
          case ContractType.RaidPlanetForShipDesign:
            c.InfluenceToLoseWithAngered = 30;
            c.RaceToAngerInfluenceType = InfluenceFactorType.StoleOurTechnology;
            c.InfluenceToGainWithEnemiesOfAngered = 10;
          break;
          case ContractType.RaidTraderConvoy:
            c.RaceToAngerInfluenceType = InfluenceFactorType.StoleOurRawResources;
            c.InfluenceToLoseWithAngered = 10;
          break;
          case ContractType.RaidPlanetForTechnology:
            c.RaceToAngerInfluenceType = InfluenceFactorType.StoleOurTechnology;
            c.InfluenceToLoseWithAngered = 10;
          break;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AttackScienceOutpostDefensiveArmadas:
      case ContractType.AttackManufacturingOutpostDefensiveArmadas:
      case ContractType.AttackMilitaryOutpostArmadas: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        // Attacking outpost armadas costs 20 with the owner and grants 10 with the owner's
        // enemies.
        c.InfluenceToLoseWithAngered = 20;
        c.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
        c.InfluenceToGainWithEnemiesOfAngered = 10;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AttackPlanetaryDefensiveArmadasWithHelp: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // The bargaining power reward is drawn once, when the contract is created, so each
        // contract of this type can carry a different reward in the 460 to 620 range.
        c.BargainingPowerReward = Configuration.PermanentRandom.Next(460,620);
        c.RaceToAnger = node.Owner.Type;
        c.InfluenceToLoseWithAngered = 20;
        c.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        // Attacking planetary defences alone costs 30, more than the 20 of the assisted version
        // above. Neither version grants influence with the owner's enemies.
        c.InfluenceToLoseWithAngered = 30;
        c.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.CaptureScienceOutpost:
      case ContractType.CaptureManufacturingOutpost: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // Capturing either outpost kind angers the owner by 30 under CapturedOurOutposts.
        c.RaceToAnger = node.Owner.Type;
        c.InfluenceToLoseWithAngered = 30;
        c.RaceToAngerInfluenceType = InfluenceFactorType.CapturedOurOutposts;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.DestroyMilitaryOutpost: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.InfluenceToLoseWithAngered = 30;
        // Destroying a military outpost costs the same 30 but is recorded under a separate
        // influence type from capturing.
        c.RaceToAngerInfluenceType = InfluenceFactorType.DestroyingOurOrbitalMilitaryFacilities;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.GiftOutpost: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // c.ClientRace here is whatever CreateNewOnServerOnly assigned. The gift influence is set
        // only when that differs from the node's owner. Otherwise the contract is added with the
        // factory's values untouched.
        if ( node.Owner.Type != c.ClientRace ) {
          c.ClientRace = node.Owner.Type;
          c.InfluenceToGainWithClient = 20;
          c.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.SmuggleSpacefaringTech: {
        // A new armada starting with a DropZone ship, plus one added flotilla, becomes the
        // contract's enemy armada. That is why c.EnemyArmada is used right after creation.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, Armada.Create(ShipType.DropZone));
        c.EnemyArmada.AddFlotillas( 1 );
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 50;
        c.ClientRaceInfluenceType = InfluenceFactorType.GiftOfSpacefaringTech;
        // Beyond the 50 gained with the client, the contract costs 15 influence with every
        // spacefaring race.
        c.InfluenceLostWithAllSpacefaring = 15; //other races will find out
        node.Contracts.Add( c );
        break;
      }
      case ContractType.FindAndDestroyPirateBaseWithHelp: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // Only the client race is set; no influence amounts are attached to this contract here.
        c.ClientRace = node.Owner.Type;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HelpDefendAgainstInvaderArmadas: {
        // The result is only used to decide whether a contract exists and who the attacker is.
        // When it returns null no contract is added. The node's owner becomes the client (15
        // gained) and the attacking fleet's owner becomes the race angered (10 lost).
        MetaMapNode attacker = node.GeFirstAttackingFleet( true );
        if ( attacker != null ) {
          Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
          c.InfluenceToGainWithClient = 15;
          c.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
          c.InfluenceToGainWithEnemiesOfAngered = 10;
          c.InfluenceToLoseWithAngered = 10;
          c.RaceToAnger = attacker.Owner.Type;
          c.RaceToAngerInfluenceType = InfluenceFactorType.OpposedUsInWar;
          c.ClientRace = node.Owner.Type;
          node.Contracts.Add( c );
        }
        break;
      }
      case ContractType.HelpInvaderArmadasWithAttack: {
        // This is the reverse of the defend case: the node's owner is the one angered, and no
        // client race is set. The attacker found here only decides whether a contract is offered.
        MetaMapNode attacker = node.GeFirstAttackingFleet( true );
        if ( attacker != null ) {
          Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
          c.InfluenceToGainWithEnemiesOfAngered = 10;
          c.InfluenceToLoseWithAngered = 10;
          c.RaceToAnger = node.Owner.Type;
          c.RaceToAngerInfluenceType = InfluenceFactorType.OpposedUsInWar;
          node.Contracts.Add( c );
        }
        break;
      }
      case ContractType.AttackAFAOnFederationPlanet:
      case ContractType.AttackAFAOnNonFederationPlanet: {
        // Both AFA attack variants are added without any influence fields.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        node.Contracts.Add( c );
        break;
      }
      case ContractType.GiftShipDesign: {
        // Gifting a ship design is worth 20 with the owner, twice the planetary technology gift
        // further down.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 20;
        c.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HelpResearchVaccine: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
        // Needs node.CurrentDisease to be set. The contract's related tech is the one listed as
        // preventing that disease, which ties the vaccine research to the current outbreak.
        c.RelatedTechType = node.CurrentDisease.GetData().PreventedBy;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HireBioTerrorists: {
        // Bioterrorism carries three effects: 50 lost with the owner, 10 gained with the owner's
        // enemies and 10 lost with honorable races.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.InfluenceToLoseWithAngered = 50;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        c.InfluenceToGainWithEnemiesOfAngered = 10;
        c.InfluenceToLoseWithHonorable = 10;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.DefendPlanetFromSplinterFaction: {
        // A pirate armada created with arguments 1 and 10 stands in as the splinter faction the
        // player defends against.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, World.Instance.CreateNewPirateArmada(1,10));
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.BoostScientificResearch: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_VoteToJoinExistingFederation:
      case ContractType.Burlust_ConvinceToJoinStrongFederation:
      case ContractType.Burlust_PressureToJoinFederation: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // The three federation-joining types share one setup: 30 gained with the node's owner for
        // benevolent diplomacy.
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_AttackAnotherRace: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // The node's owner rewards the player as a warmonger, gaining 20.
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 20;
        c.ClientRaceInfluenceType = InfluenceFactorType.MyFavoriteWarmonger;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_StopAttacking: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // Reads the first entry of RequiresRace, so this type needs at least one required race.
        // Only when that race is Thoraxian does the owner get angered, by 2. Otherwise the
        // contract carries no influence.
        if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
          c.RaceToAnger = node.Owner.Type;
          c.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
          c.InfluenceToLoseWithAngered = 2;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_DestroyPirateBase: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // The Thoraxian check works the other way here: a Thoraxian requirement makes the owner a
        // client who gains 2, not an angered race.
        if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
          c.ClientRace = node.Owner.Type;
          c.InfluenceToGainWithClient = 2;
          c.ClientRaceInfluenceType = InfluenceFactorType.MyFavoriteWarmonger;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_AccelerateWarshipMobilization: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
         // For these Peltian-gated advisory types the client is always the Peltian race itself,
         // not the node's owner. The same block is repeated in the four cases that follow.
         if ( this.RequiresRace[0] == RaceType.Peltian ) {
          c.ClientRace = RaceType.Peltian;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_PrioritizeTheEnvironment: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        if ( this.RequiresRace[0] == RaceType.Peltian ) {
          c.ClientRace = RaceType.Peltian;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_Industrialize: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        if ( this.RequiresRace[0] == RaceType.Peltian ) {
          c.ClientRace = RaceType.Peltian;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_InvestInMedicine: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        if ( this.RequiresRace[0] == RaceType.Peltian ) {
          c.ClientRace = RaceType.Peltian;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_CrackDownOnCrime: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        if ( this.RequiresRace[0] == RaceType.Peltian ) {
          c.ClientRace = RaceType.Peltian;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.SmuggleInResistanceFighters: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        // Smuggling in resistance fighters angers the owner by 50, one of the largest penalties in
        // this switch.
        c.InfluenceToLoseWithAngered = 50;
        c.RaceToAngerInfluenceType = InfluenceFactorType.AidedAResistanceAgainstUs;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.BoostOutpostAndBuildingConstruction: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        // Outsourced construction help is worth 30 with the owner, the same as research help.
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HelpConstructAcutianIndustrialBuilding: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // Acutian industrial construction help uses the same 30-point outsourcing reward as the
        // case above.
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 30;
        c.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HireSaboteurs: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        // Both saboteur variants cost 20 with the owner as acts of terrorism. The moon colony
        // variant differs only in its contract type.
        c.InfluenceToLoseWithAngered = 20;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.HireSaboteursAgainstMoonColony: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.InfluenceToLoseWithAngered = 20;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_ColonizeMoon: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        // Most of the Skylaxian advisory and trade types that follow grant just 1 point with the
        // owner. They differ in which influence factor the point is recorded under.
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_BrokerTradeRoute: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_BreakOffTradeRoute: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_ImposeTariffAgainstPlanet: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // With a Thoraxian requirement the owner is a client gaining 1 as a trade broker. With any
        // other requirement the owner is angered by 2 as a political meddler.
        if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
          c.ClientRace = node.Owner.Type;
          c.InfluenceToGainWithClient = 1;
          c.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
        } else {
          c.RaceToAnger = node.Owner.Type;
          c.InfluenceToLoseWithAngered = 2;
          c.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
        }
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_EliminateTariffAgainstPlanet: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Skylaxian_InvestInInfrastructure: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.GiftRawResources: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.InfluenceToGainWithClient = 1;
        c.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.GiftPlanetaryTechnology: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        // The planetary technology gift is worth 10, compared with 1 for the raw resources gift
        // above.
        c.InfluenceToGainWithClient = 10;
        c.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AssassinateHiveQueen: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        // Killing the hive queen angers the owner by 30.
        c.InfluenceToLoseWithAngered = 30;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Burlust_AssassinatePrimeWarlord:
      case ContractType.Burlust_AssassinateFirstNonPrimeWarlord:
      case ContractType.Burlust_AssassinateSecondNonPrimeWarlord: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        // This compares this.Type, not BaseType. Only the prime warlord assassination costs 30;
        // the two non-prime ones cost 10. All three also cost 10 with honorable races.
        c.InfluenceToLoseWithAngered = this.Type == ContractType.Burlust_AssassinatePrimeWarlord ? 30 : 10;
        c.InfluenceToLoseWithHonorable = 10;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AttackSkylaxianSenate: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // The two parliament and senate attacks anger no single race but cost 75 with honorable
        // races.
        c.InfluenceToLoseWithHonorable = 75;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AttackAndorParliament: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.InfluenceToLoseWithHonorable = 75;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AssassinateBoarineRegent: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        // A regent assassination costs 50, more than the 30 of the council member case.
        c.InfluenceToLoseWithAngered = 50;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.AssassinateEvuckCouncilMember: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
        c.InfluenceToLoseWithAngered = 30;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
      case ContractType.Burlust_BuyGossip:
      case ContractType.Burlust_HireBurlustSpies: {
        // These three spy and blackmail purchase types are added without any influence fields.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Thoraxian_PrioritizeProductionOfWorkers: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
        c.InfluenceToGainWithClient = 1;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Thoraxian_RecallRaidShips: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        // Recalling raid ships angers the owner by 2 as political meddling, matching the Thoraxian
        // StopAttacking case.
        c.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
        c.InfluenceToLoseWithAngered = 2;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.SubvertRelationsBetweenRaces: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.ClientRaceInfluenceType = InfluenceFactorType.BackhandedDiplomacy;
        c.InfluenceToGainWithClient = 1;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.EncourageRelationsBetweenRaces: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
        c.InfluenceToGainWithClient = 1;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.DumpToxicWasteOnPlanet: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.ClientRaceInfluenceType = InfluenceFactorType.BackhandedDiplomacy;
        c.InfluenceToGainWithClient = 1;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.LaunchPlanetcrackerAtPlanet: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        // Only the client race is set; the contract carries no influence amounts here.
        c.ClientRace = node.Owner.Type;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.UndermineRivalEconomy: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.ClientRace = node.Owner.Type;
        c.ClientRaceInfluenceType = InfluenceFactorType.BackhandedDiplomacy;
        c.InfluenceToGainWithClient = 1;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.SpeakOnYourBehalf: {
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type);
        c.RaceToAnger = node.Owner.Type;
        c.RaceToAngerInfluenceType = InfluenceFactorType.AskingForFavors;
        // Asking the owner to speak for the player costs 10 with that owner as a favor.
        c.InfluenceToLoseWithAngered = 10;
        node.Contracts.Add( c );
        break;
      }
      case ContractType.Burlust_ChallengePrimeWarlordToDuel:
      case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
      case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel: {
        // Each duel variant gets an armada from the owner's race state, the same as
        // HoldOffOverwhelmingAttack, and makes the owner the client.
        Contract c = Contract.CreateNewOnServerOnly(node, this.Type, node.Owner.State.CreateNewRaceArmada());
        c.ClientRace = node.Owner.Type;
        node.Contracts.Add( c );
        break;
      }
      // Base types with no case only log a warning. No contract is added, so the node simply
      // offers nothing for this type.
      default:
        ZenmevelDebugging.ZenmevelDebugLog( "Warning: CheckForAddingContracts called on " + this.Type + " but no logic is here to handle it!", Verbosity.Displayed );
        break;
    }
  }

  /// <summary>
  /// Returns the lowest bribe-discounted cost among the planet's Acutian CEOs whose industry has a
  /// positive base cost in AcutianBaseBargainingPointCosts. It returns 0 when there are no CEOs or
  /// none of them has a positive cost. Each cost drops by its base times BribePoints/2000, rounded;
  /// for example, a base of 100 with 500 bribe points becomes 100 minus 25, which is 75.
  /// </summary>
  public int GetEffectiveBargainingPointCostForAcutian( MetaMapNode Planet ) {
    int FirstCost = 0; //we take the minimum cost per CEO
    for ( int i = 0; i < Planet.AcutianCEOs.Count; i++ ) {
        Alien ceo = Planet.AcutianCEOs[i];
        int ThisCost = this.AcutianBaseBargainingPointCosts[ceo.AcutianCEOIndustry];
        // A base cost of zero or less means this CEO's industry plays no part in this contract, so
        // that CEO is ignored entirely.
        if ( ThisCost <= 0 ) continue; //skip this one, not used for this contract
        ThisCost -= Mathf.RoundToInt( ThisCost * (ceo.BribePoints / 2000f) );
        // FirstCost of 0 stands for "nothing found yet", so the first positive cost is always
        // taken. After that, a cost replaces it only if strictly lower. For costs 75, 60 and 90
        // the result goes 75, then 60, and 90 is skipped.
        if ( FirstCost > 0 && FirstCost <= ThisCost ) continue;
        FirstCost = ThisCost;
    }
    return FirstCost;
  }

  /// <summary>
  /// Builds the label for one tech in the selection dropdown. Only three base types change it;
  /// every other type returns just the tech's name.
  /// </summary>
  public string GetDropdownStringForTechSelection( MetaMapNode ParentNode, TechTypeData Item ) {
    switch ( this.BaseType ) {
      case ContractType.RaidPlanetForTechnology:
        // For tech raids, techs whose prerequisites the player lacks are still listed, but with a
        // localized "prerequisites not met" note after the name.
        if ( !Item.GetDoesPlayerHavePrerequisites() ) {
          return Item.Name + " " + Language.Current.GetValue( "PrerequisitesNotMet" );
        }
        break;
      case ContractType.GiftPlanetaryTechnology: {
        int notNeededCount;
        // GetAllPrereqsNeededBy fills notNeededCount through its out parameter, alongside the list
        // it returns. The label shows the larger of the two counts; for example, 2 needed and 0
        // not needed gives 2 in the PlusPrereqs text.
        List<TechType> neededPrereqs = Item.GetAllPrereqsNeededBy( ParentNode.Owner.State, out notNeededCount );
        if ( neededPrereqs.Count > 0 || notNeededCount > 0 ) {
          return Item.Name + " " + String.Format( Language.Current.GetValue( "PlusPrereqs" ), Math.Max( neededPrereqs.Count, notNeededCount ) );
        }
        break;
      }
      case ContractType.ResearchTechnology:
        // The research duration is rounded up to a whole number, so 2.1 shows as 3. The suffix is
        // appended with no space, so the localized text has to supply its own spacing.
        return Item.Name + String.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), Mathf.CeilToInt(Item.GetEffectiveDispatchDurationToResearch()) );
    }
    return Item.Name;
  }
    
  public string GetDropdownStringForNodeTypeSelection( MetaMapNode ParentNode, MetaMapNodeTypeData Item ) {
    switch ( this.BaseType ) {
      case ContractType.SpaceOutpostDevelopment:
        // Item.Name is used as a format string, with an empty string filling any {0} placeholder,
        // so a name that carries a placeholder loses it before the duration suffix is added.
        return String.Format( Item.Name, String.Empty ) + String.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), Mathf.CeilToInt(Item.GetEffectiveDispatchDurationToBuild()) );
    }
    return Item.Name;
  }
  
  public string GetDropdownStringForBuildingSelection( MetaMapNode ParentNode, NodeBuildingTypeData Item ) {
    switch ( this.BaseType ) {
      case ContractType.PropertyDevelopment:
        // Build duration is rounded up the same way as the research duration in the tech dropdown.
        return Item.Name + String.Format( Language.Current.GetValue( "DispatchDurationDropdownSuffix" ), Mathf.CeilToInt(Item.GetEffectiveDispatchDurationToBuild()) );
    }
    return Item.Name;
  }
  /// <summary>
  /// Decides whether a building appears in the selection list. Only PropertyDevelopment filters
  /// anything; for every other base type all buildings are shown.
  /// </summary>
  public bool GetIsBuildingTypeSelectionValidForDisplay( MetaMapNode ParentNode, NodeBuildingTypeData Item ) {
    switch ( this.BaseType ) {
      case ContractType.PropertyDevelopment:      
        // Buildings marked as not eligible for player-paid construction are hidden before the node
        // check runs.
        if ( Item.NotEligibleForPlayerInitiatedPaidConstruction )
          return false;

        // The building must also pass its own validity check against this node, called here with
        // both flags false.
        if ( !Item.GetIsValidFor( ParentNode, false, false ) )
          return false;
        break;
    }
    return true;
  }
}
