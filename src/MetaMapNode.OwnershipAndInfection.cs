/*
 * This part of MetaMapNode picks the next destination for each kind of fleet, moves a node from
 * one owner to another, changes a node's type, finds outpost sites and tracks infection on a
 * planet. InnerGetNewFleetDestination branches on the fleet type and, for attack fleets, on the
 * first defense armada's priority. When a search finds nothing it may rewrite that priority or the
 * fleet type and call itself again. SwitchOwnerTo tears down the old owner's state before
 * installing the new owner's state. Non-fleet type changes go through DoPreTypeSwitchStateClear,
 * which resets almost every field and ends by handing the node to RaceType.None.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;

public partial class MetaMapNode {
        /// <summary>
        /// Returns the node this fleet should head for, or null when it should not move or nothing
        /// qualifies. Three fallbacks call this method again after changing state: DefendOutpost
        /// and the patrol priorities switch to DefendPlanet, and a skirmisher with no target
        /// becomes an AttackFleet. Each of these second passes ends. DefendPlanet returns directly,
        /// and an AttackFleet never converts itself again.
        /// </summary>
        private MetaMapNode InnerGetNewFleetDestination() {
		switch ( this.TypeData.Type ) {
                    case MetaMapNodeType.HomeFleet:
                        return null;
                    case MetaMapNodeType.AttackFleet:
                        // An attack fleet with no defense armadas gets no destination. This check
                        // also guarantees that DefenseArmadas[0] exists for the priority switch
                        // below.
                        if ( this.DefenseArmadas.Count <= 0 ) return null;
                        // Only fleets with an even key first follow the owner's attack actions.
                        // Key 4 does; key 5 skips straight to the priority logic. If the owner has
                        // no attack action, an even-keyed fleet also falls through to the priority
                        // logic.
                        if ( this.PrimaryKeyID % 2 == 0 ) {
                            for ( int i = 0; i < this.Owner.State.CurrentActions.Count; i++ ) {
                                RaceAction currentAction = this.Owner.State.CurrentActions[i];
                                if ( !currentAction.TypeData.IsAttackAction ) continue;
                                // The first attack action in list order wins, and its TargetNode
                                // is returned as is, with no further filtering.
                                return currentAction.TargetNode;
                            }
                        }
                        // The priority is read from the first armada only and is evaluated against
                        // this fleet node.
                        switch ( this.DefenseArmadas[0].GetPriority( this ) ) {
                            case ShipPriorityType.DefendPlanet: {
                                    MetaMapNode leastDefendedPlanet = null;
                                    // Scans the owner's planets, skips invincible ones and keeps
                                    // the planet with the fewest defense armadas. If the owner has
                                    // no planet that qualifies, the result is null.
                                    this.Owner.State.DoForPlanets( delegate( MetaMapNode Planet ) {
                                        if ( Planet.GetIsInvincible() ) return;
                                        // Because the test is <=, a later planet replaces the
                                        // current pick only when it has strictly fewer armadas. On
                                        // a tie, the planet visited first stays.
                                        if ( leastDefendedPlanet != null && leastDefendedPlanet.DefenseArmadas.Count <= Planet.DefenseArmadas.Count ) return;
                                        leastDefendedPlanet = Planet;
                                    } );
                                    return leastDefendedPlanet;
                            }
                            case ShipPriorityType.DefendOutpost:
                                {
                                    MetaMapNode leastDefendedOutpost = null;
                                    // This is the same fewest-armadas search, but it covers only
                                    // minor dockables. Major dockable nodes and derelict nodes are
                                    // skipped, and ties again keep the first node visited.
                                    this.Owner.State.DoForDockables( delegate( MetaMapNode Node ) {
                                        if ( Node.TypeData.IsMajorDockableNode ) return;
                                        if ( Node.IsDerelict ) return;
                                        if ( leastDefendedOutpost != null && leastDefendedOutpost.DefenseArmadas.Count <= Node.DefenseArmadas.Count ) return;
                                        leastDefendedOutpost = Node;
                                    } );
                                    if ( leastDefendedOutpost == null ) {
                                        // With no outpost to defend, the armada's priority is
                                        // permanently rewritten to DefendPlanet before the method
                                        // is called again. That new call runs the even-key
                                        // attack-action check a second time.
                                        this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                                        return this.InnerGetNewFleetDestination();
                                    } else {
                                        return leastDefendedOutpost;
                                    }
                                }
                            case ShipPriorityType.PeacefulPatrolling:
                            case ShipPriorityType.Picket:
                                {
                                    // The current dock is captured outside the predicate. Together
                                    // with the Destination check, this makes the random pick a
                                    // different node from both the current dock and the current
                                    // destination.
                                    MetaMapNode currentlyDockedAt = this.GetNodeIsDockedAt( false, false );
                                    // Candidates are any dockable node of the same owner. If this
                                    // fleet's owner holds only the node it is docked at or heading
                                    // for, nothing qualifies.
                                    MetaMapNode dockablePlanet = World.Instance.GetRandomNodeThatMeets( delegate ( MetaMapNode Node ) {
                                        if ( !Node.TypeData.IsDockableNode ) return false;
                                        if ( Node.Owner != this.Owner ) return false;
                                        if ( Node == this.Destination ) return false;
                                        if ( currentlyDockedAt == Node ) return false;
                                        return true;
                                    } );
                                    if ( dockablePlanet == null ) {
                                        // This is the same persistent fallback as for outposts:
                                        // the priority becomes DefendPlanet and the search is
                                        // repeated.
                                        this.DefenseArmadas[0].CurrentPriority = ShipPriorityType.DefendPlanet;
                                        return this.InnerGetNewFleetDestination();
                                    } else {
                                        return dockablePlanet;
                                    }
                                }
                            // Raiding tries three tiers in order. First comes a random undefended
                            // minor outpost of a race the owner need not be friendly towards. Next
                            // comes a random non-rogue fleet that this fleet matches or
                            // outnumbers. Last comes any dockable node of its own owner.
                            case ShipPriorityType.Raiding:
                                {
                                    MetaMapNode defenseLessOutpost = World.Instance.GetRandomNodeThatMeets( delegate ( MetaMapNode Node ) {
                                        if ( !Node.TypeData.IsDockableNode ) return false;
                                        // Major dockables and market dockables are excluded, so
                                        // only small outposts with zero armadas count as
                                        // defenceless.
                                        if ( Node.TypeData.IsMajorDockableNode ) return false;
                                        if ( Node.TypeData.IsMarketDockable ) return false;
                                        if ( Node.DefenseArmadas.Count > 0 ) return false;
                                        if ( this.Owner.State.GetMustBeFriendlyTowards( Node.Owner.Type ) ) return false;
                                        return true;
                                    } );
                                    if ( defenseLessOutpost != null ) {
                                        return defenseLessOutpost;
                                    }
                                    MetaMapNode weakerFleet = World.Instance.GetRandomNodeThatMeets( delegate ( MetaMapNode Node ) {
                                        if ( !Node.TypeData.IsFleetNode ) return false;
                                        if ( Node.TypeData.IsRogueFleet ) return false;
                                        if ( this.Owner.State.GetMustBeFriendlyTowards( Node.Owner.Type ) ) return false;
                                        // GetAmIStrongerThan compares armada counts with >=. An
                                        // equally sized fleet therefore counts as weaker and can
                                        // be picked.
                                        if ( !this.GetAmIStrongerThan( Node ) ) return false;
                                        return true;
                                    } );
                                    if ( weakerFleet != null ) {
                                        return weakerFleet;
                                    }
                                    // Last resort: a random dockable node the fleet's own owner
                                    // holds. This is null when the owner holds none.
                                    MetaMapNode randomNode = World.Instance.GetRandomNodeThatMeets(delegate (MetaMapNode Node)
                                    {
                                        if (!Node.TypeData.IsDockableNode)
                                        {
                                            return false;
                                        }
                                        return (Node.Owner == this.Owner);
                                    });
                                    return randomNode;
                                }
                            case ShipPriorityType.Suppressing:
                                {
                                    // A suppressing fleet stays put (null) when it is docked at a
                                    // node with a positive DefenseShipMultiplier, the node's owner
                                    // is not one it must be friendly towards, and no other fleet
                                    // of the same owner is docked there. In other words, it holds
                                    // a hostile position alone.
                                    MetaMapNode dockedNode = this.GetNodeIsDockedAt( false, false );
                                    if ( ( dockedNode != null ) &&
                                       ( dockedNode.TypeData.DefenseShipMultiplier > 0 ) &&
                                       ( !this.Owner.State.GetMustBeFriendlyTowards( dockedNode.Owner.Type ) ) &&
                                       ( !World.Instance.GetDoesAnyNodeMeet( delegate( MetaMapNode Node ) {
                                            if ( !Node.TypeData.IsFleetNode ) return false;
                                            if ( Node.Owner != this.Owner ) return false;
                                            if ( Node == this ) return false;
                                            if ( Node.GetNodeIsDockedAt( false, false ) != dockedNode ) return false;
                                            return true;
                                        } ) )
                                       ) {
                                        // Here null means stay docked. Elsewhere in this method,
                                        // null can also mean that nothing qualified.
                                        return null;
                                    }
                                    // Next choice: a random non-friendly node that can hold
                                    // defenders (DefenseShipMultiplier above zero) and currently
                                    // has no defense armadas.
                                    MetaMapNode undefendedPosition = World.Instance.GetRandomNodeThatMeets( delegate ( MetaMapNode Node ) {
                                        if ( Node.TypeData.DefenseShipMultiplier <= 0 ) return false;
                                        if ( Node.DefenseArmadas.Count > 0 ) return false;
                                        if ( this.Owner.State.GetMustBeFriendlyTowards( Node.Owner.Type ) ) return false;
                                        return true;
                                    } );
                                    if ( undefendedPosition != null ) {
                                        return undefendedPosition;
                                    }

                                    //We don't have any undefended empty positions... SO lets send us to the planet with the fewest defenses
                                    List<MetaMapNode> nodeData = World.Instance.GetNodesMeeting( delegate( MetaMapNode Node ) {
                                        if ( Node.TypeData.DefenseShipMultiplier <= 0 ) return false;
                                        if ( this.Owner.State.GetMustBeFriendlyTowards( Node.Owner.Type ) ) return false;
                                        return true;
                                    } );
                                    if ( nodeData.Count > 0 ) {
                                        // Sorted ascending by armada count, so index 0 has the
                                        // fewest. List.Sort is not stable, so among ties the one
                                        // picked is not fixed.
                                        nodeData.Sort( delegate( MetaMapNode Left, MetaMapNode Right ) {
                                            return Left.DefenseArmadas.Count.CompareTo( Right.DefenseArmadas.Count );
                                        } );
                                        return nodeData[0];
                                    }
                                    // If no non-friendly defendable node exists at all, the fleet
                                    // goes to a random dockable node of its own owner, or gets
                                    // null.
                                    MetaMapNode randomOwnedPlace =
                                       World.Instance.GetRandomNodeThatMeets(delegate(MetaMapNode Node)
                                       {
                                           if (!Node.TypeData.IsDockableNode)
                                           {
                                               return false;
                                           }
                                           return (Node.Owner == this.Owner);
                                       });
                                    return randomOwnedPlace;
                                }
                            default:
                            // Any other priority sends the fleet to the owner's most compatible
                            // owned planet.
                            return this.Owner.State.GetMostCompatibleOwnedPlanet();
                        }
                    case MetaMapNodeType.PlanetCracker:
                        // A planet cracker targets a random major dockable node that has not been
                        // destroyed and whose owner this race need not be friendly towards.
                        MetaMapNode randomPlanet = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                        {
                            if ( Node.GetHasBeenDestroyed() ) return false;
                            if ( this.Owner.State.GetMustBeFriendlyTowards( Node.Owner.Type ) ) return false;
                            return Node.TypeData.IsMajorDockableNode;
                        } );
                        return randomPlanet;
                    case MetaMapNodeType.RogueAsteroid:
                        // A rogue asteroid accepts any fleet or dockable node except home fleets
                        // and black markets. It applies no owner or destroyed-state filter.
                        MetaMapNode randomFleet = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                        {
                            switch ( Node.TypeData.Type )
                            {
                                case MetaMapNodeType.HomeFleet:
                                case MetaMapNodeType.BlackMarket:
                                    return false;
                                default:
                                    if (!Node.TypeData.IsFleetNode && !Node.TypeData.IsDockableNode )
                                    {
                                        return false;
                                    }
                                    return true;
                            }

                        } );
                        return randomFleet;
                    case MetaMapNodeType.PirateFleet:
                    case MetaMapNodeType.SkirmisherFleet:
                        // The world picks the target from the owner race and the fleet type, so
                        // pirates and skirmishers share one selection routine.
                        MetaMapNode target = World.Instance.GetTargetForPirateOrSkirmisher( this.Owner.Type, this.TypeData.Type );
                        // Only pirate fleets, and only when the target belongs to another real
                        // race, worsen that race's attitude and post an attacked-by-pirates bleat.
                        // This happens every time a destination is chosen, not on arrival.
                        if ( target != null && target.Owner != this.Owner && target.Owner.Type != RaceType.None && this.TypeData.Type == MetaMapNodeType.PirateFleet )
                        {
                            target.Owner.State.ShiftAttitude( this.Owner.Type, AttitudeFactorType.PirateAttack, 1, false );
                            RacialBleat bleat = RacialBleat.Create( BleatType.AttackedByPirates, target.Owner.Type, target );
                            World.Instance.AddNewBleat( bleat );
                        }
                        if ( target == null && this.TypeData.Type == MetaMapNodeType.SkirmisherFleet )
                        {
                            // A skirmisher with no target is permanently turned into an
                            // AttackFleet. SwitchFleetTypeTo clears the destination first, and the
                            // new type then goes through the attack-fleet logic.
                            this.SwitchFleetTypeTo( MetaMapNodeType.AttackFleet );
                            return this.InnerGetNewFleetDestination();
                        }
                        return target;
                    // Pirate base fleets and pirate salvage fleets never get a destination from
                    // this method.
                    case MetaMapNodeType.PirateBaseFleet:
                        return null;
                    case MetaMapNodeType.PirateSalvageFleet:
                        return null;
                    case MetaMapNodeType.AFAFleet:
                        // AFA fleets hunt a random home fleet that has not been destroyed. In
                        // ghost mode no node qualifies, so the result is null.
                        MetaMapNode afaTarget = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                        {
                            if ( Node.GetHasBeenDestroyed() ) return false;
                            if ( Node.TypeData.Type == MetaMapNodeType.HomeFleet )
                            {
                                if ( !World.Instance.GhostMode )
                                {
                                    return true;
                                }
                            }
                            return false;
                        } );
                        return afaTarget;
                    case MetaMapNodeType.AssassinFleet:
                        // Assassin fleets use the same home-fleet filter as AFA fleets, including
                        // returning null in ghost mode.
                        MetaMapNode assassinTarget = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                        {
                            if ( Node.GetHasBeenDestroyed() ) return false;
                            if ( Node.TypeData.Type == MetaMapNodeType.HomeFleet )
                            {
                                if ( !World.Instance.GhostMode )
                                {
                                    return true;
                                }
                            }
                            return false;
                        } );
                        return assassinTarget;
                    case MetaMapNodeType.ThoraxianHunterFleet:
                        // While any pirate base exists, a hunter picks a random
                        // PotentialOutpostLocation node from the whole map. The PirateBases list
                        // only decides which branch runs.
                        if ( World.Instance.PirateBases.Count > 0 )
                        {
                            MetaMapNode nearbyPirateBase = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                            {
                                return Node.TypeData.Type == MetaMapNodeType.PotentialOutpostLocation;
                            } );
                            return nearbyPirateBase;
                        }
                        else
                        {
                            // With no pirate bases, the hunter falls back to the same home-fleet
                            // search as AFA and assassin fleets.
                            MetaMapNode target2 = World.Instance.GetRandomNodeThatMeets( delegate( MetaMapNode Node )
                            {
                                if ( Node.GetHasBeenDestroyed() ) return false;
                                if ( Node.TypeData.Type == MetaMapNodeType.HomeFleet )
                                {
                                    if ( !World.Instance.GhostMode )
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            } );
                            return target2;
                        }
                    default:
                        return null;
                }
	}
        public bool GetAmIStrongerThan( MetaMapNode Other ) {
            // Compares defense armada counts only, and ties count as stronger. For example, 3
            // against 3 returns true, and 2 against 3 returns false.
            return this.DefenseArmadas.Count >= Other.DefenseArmadas.Count;
        }
        public bool GetHasBeenDestroyed() {
            // A node counts as destroyed when its type must be removed once it has no defense
            // ships and it has none left. It also counts as destroyed when a meta-map area effect
            // hit it, unless it is already a destroyed-planet type.
            if ( TypeData.ShouldBeRemovedIfNoDefenseShips && DefenseArmadas.Count <= 0 ) return true;
            if ( HasBeenDestroyedByMetaMapAOE && !TypeData.IsDestroyedPlanet ) return true;
            return false;
        }
        /// <summary>
        /// Returns true when the caller should treat the node as gone. Minor, non-market dockables
        /// survive instead: they become an unowned PotentialOutpostLocation and return false. The
        /// type switch hands the node to RaceType.None again inside DoPreTypeSwitchStateClear, and
        /// that second call finds the owner already None.
        /// </summary>
        public bool Die() {
            if ( TypeData.IsDockableNode && !TypeData.IsMarketDockable && !TypeData.IsMajorDockableNode ) {
                SwitchOwnerTo( RaceType.None );
                SwitchNonFleetTypeTo( MetaMapNodeType.PotentialOutpostLocation );
                return false;
            }
            return true;
        }
        /// <summary>
        /// Walks every map node in list order and returns the first attack or skirmisher fleet
        /// whose scheduled auto-resolve combat targets this node and which need not be friendly
        /// towards this node's owner. Fleets of a Federation-allied race can be skipped on request.
        /// Returns null if no fleet matches.
        /// </summary>
        public MetaMapNode GeFirstAttackingFleet( bool RequireNotAlliedToPlayer ) {
            for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
                MetaMapNode node = World.Instance.AllMetaMapNodes[i];
                switch ( node.TypeData.Type ) {
                    case MetaMapNodeType.AttackFleet:
                    case MetaMapNodeType.SkirmisherFleet:
                        if ( RequireNotAlliedToPlayer && node.Owner.State.CurrentAlliance == AllianceType.Federation )
                            continue;
                        if ( node.ScheduledAutoResolveCombatWithNodeID != this.PrimaryKeyID )
                            continue;
                        if ( node.Owner.State.GetMustBeFriendlyTowards( this.Owner.Type ) )
                            continue;
                        return node;
                }
            }
            return null;
        }
        public void SwitchOwnerTo( RaceType NewOwnerType ) {
            // The old owner is kept because the teardown, the priority re-evaluation and the
            // notifications below all need the old owner and the new one.
            RaceTypeData prevOwner = this.Owner;
            // A player dispatch contract on this node is concluded as Won with the
            // PlanetChangedHands consequence before any other state changes.
            if (World.Instance.PlayerIsInDispatch && World.Instance.PlayerMustFight_Contract.ParentNode == (this))
            {
                World.Instance.PlayerMustFight_Contract.DoCompletionLogic(ContractConclusionType.Won, false, false, ConsequenceType.PlanetChangedHands);
            }
            bool evuckHomeCheck = false;
            // Only major dockable nodes carry race leaders, smugglers and the loss counter. Their
            // leaders are killed while the old owner is still set.
            if ( this.TypeData.IsMajorDockableNode ) {
                this.InfluenceChangeFromAcutianBuildingsDestroyed = 0;
                Stockpile[StockpileItemType.Smugglers] = 0;
                if ( HiveQueen != null ) {
                    this.DoHiveQueenDeathLogic(false, false);
                }
                if ( Spokespeltian != null ) {
                    this.DoSpokespeltianDeathLogic();
                }
                if ( BoarineRegent != null ) {
                    this.DoBoarineRegentDeathLogic(false, false);
                }
                if ( BurlustWarlords.Count > 0 ) { this.DoBurlustWarlordTrioDeathLogic(); }
                if (AcutianCEOs.Count > 0) { this.DoAcutianCEOTrioDeathLogic(); }
                if (prevOwner.Type != RaceType.None)
                {
                    prevOwner.State.NumberOfTimesLostAPlanet += 1;
                }
                // Losing the Evuck homeworld clears the homeworld ID and kills every council
                // member. The flag defers repopulating the council until the new owner is in place
                // further down.
                if ( prevOwner.Type == RaceType.Evuck && prevOwner.State.CurrentHomeworldID == this.PrimaryKeyID ) {
                    prevOwner.State.CurrentHomeworldID = -1;
                    for ( int i = 0; i < World.Instance.EvuckCouncilMembers.Count; i++ ) {
                        Alien evuckCouncilMember = World.Instance.EvuckCouncilMembers[i];
                        evuckCouncilMember.EnsureIsDead();
                    }
                    World.Instance.EvuckCouncilMembers.Clear();
                    evuckHomeCheck = true;
                }
                // Andor party speakers die whenever Andor loses any major planet, not only its
                // homeworld.
                if ( prevOwner.Type == RaceType.Andor ) {
                    for ( int i = 0; i < World.Instance.AndorPartySpeakers.Count; i++ ) {
                        World.Instance.AndorPartySpeakers[i].EnsureIsDead();
                    }
                    World.Instance.AndorPartySpeakers.Clear();
                }
            }
            // Owner is replaced here. Everything above saw the old owner, and everything below
            // sees the new one. Both sides re-evaluate ship priorities, and RaceType.None is
            // skipped.
            this.Owner = NewOwnerType.GetData();
            if ( prevOwner.Type != RaceType.None ) {
                prevOwner.State.ReevaluateAllShipPriorities();
            }
            if (this.Owner.Type != RaceType.None)
            {
                this.Owner.State.ReevaluateAllShipPriorities();
            }
            // Contracts are cleared on every ownership change, whatever the node type.
            this.Contracts.Clear();
            if ( this.TypeData.IsMajorDockableNode ) {
                for (int i = 0; i < World.Instance.TradeRoutes.Count; i++)
                {
                    TradeRoute route = World.Instance.TradeRoutes[i];
                    if (route.OriginPlanet == this || route.DestinationPlanet == this)
                    {
                        // RemoveAt(i--) keeps the loop on the element that slid into the removed
                        // slot. For example, after removing index 2, i becomes 1, the loop
                        // increments it back to 2, and the former index 3 is checked next.
                        World.Instance.TradeRoutes.RemoveAt(i--);
                    }
                }
                this.TariffedPlanetIDs.Clear();
                // The new owner's race-specific leaders or takeover logic are installed only after
                // the old owner's teardown and the trade-route cleanup.
                if ( this.Owner.Type == RaceType.Thoraxian ) {
                    this.DoHiveQueenInstallationLogic();
                }
                if (this.Owner.Type == RaceType.Peltian)
                {
                    this.DoSpokespeltianInstallationLogic();
                }
                if (this.Owner.Type == RaceType.Boarine) {
                    this.DoBoarineRegentInstallationLogic();
                }
                if (this.Owner.Type == RaceType.Burlust)
                {
                    this.DoBurlustWarlordTrioInstallationLogic();
                }
                if (this.Owner.Type == RaceType.Acutian)
                {
                    this.DoAcutianTakeoverLogic();
                    this.DoAcutianIndustryQuorum();
                }
                // Whether the old owner is still alive is checked after this node has changed
                // hands. When it is not, the old owner records who took its last planet and every
                // outpost it still holds is flagged as destroyed by an area effect, which
                // GetHasBeenDestroyed then reports.
                if ( prevOwner.Type != RaceType.None && !prevOwner.State.GetIsStillAlive() ) {
                    prevOwner.State.RaceThatTookOurLastPlanet = NewOwnerType;
                    int outpostsScrapped = 0;
                    prevOwner.State.DoForOutposts( delegate( MetaMapNode outpost ) {
                        outpost.HasBeenDestroyedByMetaMapAOE = true;
                        outpostsScrapped++;
                    } );
                    if ( prevOwner.IsNotPiratical == false && prevOwner.State.IsSpacefaring ) {
                        // One pirate base is created per three scrapped outposts, rounded up, and
                        // only for a piratical spacefaring race. For 7 outposts, i takes the
                        // values 0, 3 and 6, giving 3 bases. For 0 outposts, no base is created.
                        for ( int i = 0; i < outpostsScrapped; i += 3 ) {
                            World.Instance.PirateBases.Add( PirateBaseData.Create( prevOwner.Type ) );
                        }
                    }
                    prevOwner.State.ReevaluateAllShipPriorities();
                    NotificationTypeData.Hook_RaceLostLastPlanet( prevOwner.Type, Owner.Type, this );
                    if (prevOwner.Type == RaceType.Skylaxian && World.Instance.SkylaxianSpeakerForTheSenate != null)
                    {
                        World.Instance.SkylaxianSpeakerForTheSenate.EnsureIsDead();
                        World.Instance.SkylaxianSpeakerForTheSenate = null;
                    }
                } else {
                    NotificationTypeData.Hook_RaceLostPlanet( prevOwner.Type, Owner.Type, this );
                }
                // The Evuck council is repopulated here, after the new owner and its installations
                // exist, as flagged during the teardown.
                if ( evuckHomeCheck ) {
                    World.Instance.RepopulateEvuckCouncilMembers();
                }
                this.PeltianVotingProxies = 0;
                // Each building type from SolarShield upward is removed when it is marked as
                // destroyed on capture and the new owner is not among its required races. An empty
                // RequiredRaces list means any race may build it, so the building is kept.
                for (NodeBuildingType i = NodeBuildingType.SolarShield; i < NodeBuildingType.Length; i++) {
                    if ( Buildings[i] <= 0 ) continue;
                    if ( i.GetData().DestroyedOnCaptureByRaceWhichCannotBuildIt == false ) continue;
                    if ( i.GetData().RequiredRaces.Count <= 0 || i.GetData().RequiredRaces.Contains( Owner.Type ) ) continue;
                    Buildings[i] = 0;
                }
                this.MonthsUntilNextRogueAsteroidOrThoraxianHunter = 0;
                // A race-wipe bleat naming both races is posted when the old owner is gone after
                // this change.
                if ( !prevOwner.State.GetIsStillAlive() ) {
                    RacialBleat raceKiller = RacialBleat.Create( BleatType.RaceWipesOutAnother, Owner.Type, null );
                    raceKiller.RelatedRace = prevOwner.Type;
                    World.Instance.AddNewBleat( raceKiller );
                }
                RemainingCiviliansLeftToKillBeforePOW = 0;
                // This runs after Owner has been reassigned, so the captives freed are those of
                // the new owner's own race.
                FreeAllPrisonersAndResistanceFightersOfTheOwningRace();
            }

        }

	private void FreeAllPrisonersAndResistanceFightersOfTheOwningRace() {
	    // For example, with 30 resistance fighters and 20 prisoners of the owner's race,
	    // freedPeople is 50. Both counts are zeroed before the early return, so nothing is left
	    // behind even when the total is zero.
	    int freedPeople = this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.ResistanceFighter] + this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner];
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.ResistanceFighter] =0;
        this.MinorityPopulation[this.Owner.Type][MinorityPopulationType.Prisoner] =0;
	    if ( freedPeople <= 0 ) return;

        // A race that wants 100% or more ground soldiers gets the freed people as ground soldiers.
        // Any lower setting sends them to Civilians.
        if ( this.Owner.DesiredGroundSoldierPercentage >= 1f) {
            this.Population[ProfessionType.GroundSoldier] += freedPeople;
        } else {
            this.Population[ProfessionType.Civilians] += freedPeople;
        }
	}

        public void SwitchNonFleetTypeTo( MetaMapNodeType NewType ) {

            // Refuses, logs and returns if either the current type or the requested type is a
            // fleet type. Fleet-to-fleet changes go through SwitchFleetTypeTo instead.
            if ( this.TypeData.IsFleetNode || NewType.GetData().IsFleetNode ) {
                ZenmevelDebugging.ZenmevelDebugLog( "Error: tried to convert a " + this.TypeData.Type + " to a " + NewType, Verbosity.Displayed );
                return;
            }
            // The clear runs while TypeData still holds the old type. The SwitchOwnerTo(None) at
            // its end therefore performs the major-dockable teardown if the old type was a major
            // dockable.
            DoPreTypeSwitchStateClear();
            this.TypeData = NewType.GetData();
            this.SetMetaMapBounds();
        }
        public void SwitchFleetTypeTo( MetaMapNodeType NewType ) {
            // Both the current and the requested type must be fleet types. Only the destination is
            // reset, so armadas and the other node state carry over into the new fleet type.
            if ( !this.TypeData.IsFleetNode || !NewType.GetData().IsFleetNode ) {
                ZenmevelDebugging.ZenmevelDebugLog( "Error: tried to convert a " + this.TypeData.Type + " to a " + NewType, Verbosity.Displayed );
                return;
            }
            this.SetDestination( null );
            this.TypeData = NewType.GetData();
            this.SetMetaMapBounds();
        }
        /// <summary>
        /// A PotentialOutpostLocation qualifies only if every other dockable node lies at least 130
        /// away, using the approximate fast distance. Among the qualifying nodes, the one nearest
        /// to this node is returned, or null if none qualify.
        /// </summary>
        public MetaMapNode GetNearbyNodeToBuildNewOutpost() {
            List<MetaMapNode> possibleSpots = new List<MetaMapNode>();
            for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ ) {
                MetaMapNode node = World.Instance.AllMetaMapNodes[i];
                if ( node.TypeData.Type != MetaMapNodeType.PotentialOutpostLocation ) continue;
                bool tooCloseToSomethingElse = false;
                for ( int whileI = 0; whileI < World.Instance.AllMetaMapNodes.Count; whileI++ ) {
                    // The candidate is skipped in its own distance check by its index. All other
                    // nodes that are not dockable are ignored.
                    if ( i == whileI ) continue;
                    MetaMapNode whileNode = World.Instance.AllMetaMapNodes[whileI];
                    if ( !whileNode.TypeData.IsDockableNode ) continue;
                    int distance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2(node.Location), ZenmevelPoint.FromUnityVector2(whileNode.Location), -1 );
                    if ( distance < 130 ) {
                        tooCloseToSomethingElse = true;
                        break;
                    }
                }
                if ( tooCloseToSomethingElse ) continue;
                possibleSpots.Add( node );
            }
            if ( possibleSpots.Count > 0 ) {
                // The distance to this node is recomputed on every comparison. Sorting is
                // ascending, so index 0 is the nearest spot.
                possibleSpots.Sort( delegate( MetaMapNode Left, MetaMapNode Right ) {
                    int leftDist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2(this.Location), ZenmevelPoint.FromUnityVector2(Left.Location), -1 );
                    int rightDist = Mat.ApproxDistanceBetweenPointsFast( ZenmevelPoint.FromUnityVector2(this.Location), ZenmevelPoint.FromUnityVector2(Right.Location), -1 );
                    return leftDist.CompareTo( rightDist );
                } );
                return possibleSpots[0];
            }
            return null;
        }

        public int GetCostOfMiscAction( AbilityType abilityType ) {
            // Every AbilityType falls through to default, so every call returns 0.
            switch ( abilityType ) {
                default: return 0;
            }
        }
        public void DoPlanetOnDestroyedLogic() {
            // A player dispatch contract on the destroyed planet is concluded as Won. The
            // consequence is PlanetBlewUp, or its moon-mining variant when the contract is
            // MineUncolonizedMoon.
            if (World.Instance.PlayerIsInDispatch && World.Instance.PlayerMustFight_Contract.ParentNode == (this))
            {
                ConsequenceType sloppyConsequenceType = ConsequenceType.PlanetBlewUp;
                switch (World.Instance.PlayerMustFight_Contract.TypeData.Type) {
                        case ContractType.MineUncolonizedMoon: sloppyConsequenceType = ConsequenceType.PlanetBlewUp_MineUncolonizedMoon; break;
                    }
                    World.Instance.PlayerMustFight_Contract.DoCompletionLogic(ContractConclusionType.Won, false, false, sloppyConsequenceType);
            }
            if (!Game.Instance.GameSettings.ReduceVisualStimulation)
            {
                Game.Instance.WhiteoutSeconds = 3f;
            }
            // Random.Next has an exclusive upper bound, so the index is always a valid entry of
            // DestroyedTypes. That list must not be empty.
            this.SwitchNonFleetTypeTo( MetaMapNodeTypeData.DestroyedTypes[Configuration.PermanentRandom.Next(0, MetaMapNodeTypeData.DestroyedTypes.Count)].Type );
        }
        /// <summary>
        /// Resets the node to a blank state before a non-fleet type change: destination, timers,
        /// leaders, buildings, budgets, population, stockpiles, disease and display overrides. The
        /// type switch and the owner switch at the end depend on this order.
        /// </summary>
        private void DoPreTypeSwitchStateClear() {
            SetDestination( null );
            _hasPlayerInformant = false;
            AllShipProductionShutDownForXMonths = 0;
            ArmadaConstructionMonthsRemaining = 0;
            ArmadaImprovementMonthsRemaining = 0;
            BirthRateDoubledForXMonths = 0;
            AcutianCEOs.Clear();
            BoarineRegent = null;
            for ( PlanetaryBudgetCategory i = PlanetaryBudgetCategory.None; i < PlanetaryBudgetCategory.Length; i++ ) {
                BudgetPercentages[i] = 0;
                BudgetPriorities[i] = PlanetaryBudgetPriority.None;
            }
            for ( NodeBuildingType i = NodeBuildingType.None; i < NodeBuildingType.Length; i++ ) {
                Buildings[i] = 0;
            }
            BurlustWarlords.Clear();
            for ( PlanetRawResourceType i = PlanetRawResourceType.None; i < PlanetRawResourceType.Length; i++ ) {
                ColonizedMoonsForResources[i] = 0;
            }
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ ) {
                SpyProbesByRace[i] = 0;
            }
            Contracts.Clear();
            CurrentAngleRadians = 0;
            CurrentDisease = DiseaseType.None;
            CurrentEvent = null;
            DefenseArmadas.Clear();
            DiseaseIsInRemission = false;
            ExtraAcutianIndustrialBuildingMonthsRemaining = 0;
            ExtraAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
            ExtraConstructionProjectMonthsRemaining = 0;
            ExtraConstructionProjectType = NodeBuildingType.None;
            HasDoubledShipConstructionRateForXMonths = 0;
            HasHadDiseases.Clear();
            HiveQueen = null;
            for ( ContractType i = ContractType.None; i < ContractType.Length; i++ ) {
                // Deal cost multipliers go back to 1 rather than 0, unlike the counters around
                // them.
                HiveQueenDealCostMultipliers[i] = 1;
            }
            HiveQueenLocalAssassinations = 0;
            HiveQueenMonthsUntilNextMoodSwing = 0;
            HiveQueenMood = ThoraxianHiveQueenMood.None;
            IsDerelict = false;
            IsPlayerOwned = false;
            LastDestinationOffsetFromKeyBind = false;
            LastDestinationOffsetFromMouse = false;
            LastDX = 0;
            LastDY = 0;
            for ( RaceType i = RaceType.None; i < RaceType.Length; i++ ) {
                for ( MinorityPopulationType j = MinorityPopulationType.None; j < MinorityPopulationType.Length; j++ ) {
                    MinorityPopulation[i][j] = 0;
                }
            }
            MonthsSinceDiseaseBegan = 0;
            MonthsUntilNextAcutianIndustryQuorum = 0;
            MonthsUntilNextHiveQueen = 0;
            MonthsUntilNextRogueAsteroidOrThoraxianHunter = 0;
            NormalAcutianIndustrialBuildingMonthsRemaining = 0;
            NormalAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
            NormalConstructionProjectMonthsRemaining = 0;
            NormalConstructionProjectType = NodeBuildingType.None;
            OutpostTypeToConstruct = MetaMapNodeType.None;
            OutsourcedContract = null;
            OutsourcedContractRemainingTime = 0;
            OverrideImage = null;
            OverrideImageType = NodeImageType.None;
            OverrideImageWidth = -1;
            PeltianVotingProxies = 0;
            for ( ProfessionType i = ProfessionType.Children; i < ProfessionType.Length; i++ ) {
                Population[i] = 0;
            }
            ProgressTowardsNextUnitOfUsableLand = 0;
            for ( RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++ ) {
                RCIValues[i] = 0;
            }
            RemainingCiviliansLeftToKillBeforePOW = 0;
            SatelliteDecorations.Clear();
            ShipConstructionSpeedQuarteredForXMonths = 0;
            SolarDateOfLastGroundInvasion = 0;
            SpaceJunkBuildup = 0;
            SpecialImageType = NodeImageType.None;
            Spokespeltian = null;
            for ( StockpileItemType i = StockpileItemType.UncolonizedMoons; i < StockpileItemType.Length; i++ ) {
                Stockpile[i] = 0;
            }
            TrendingPositive = false;
            TrendingRCIValue = RCIBarType.None;
            TrendRemainingMonths = 0;
            UnusableLandArea = 0;
            UsableLandArea = 0;
            WasUnderOverwhelmingAttackOnLastCheck = false;
            // Planet data returns to the first Lookup entry.
            this.PlanetTypeData = global::PlanetTypeData.Lookup[0];
            // This comes last, after the leaders are nulled, the leader lists cleared, the
            // contracts emptied and the minority counts zeroed. SwitchOwnerTo therefore runs none
            // of the leader death logic and frees no captives, but it still does the loss
            // counting, trade-route removal and notifications.
            this.SwitchOwnerTo( RaceType.None );
        }

        public void SpreadInfection( float Ratio ) {
            // The ratio scales the current infected count. With 100 infected, 0.1 adds 10 (subject
            // to the cap), and -0.25 cures 25. With 10 infected, -0.05 gives 0.5, which rounds up
            // to cure 1.
            if ( Ratio >= 0 ) {
                IncreaseInfectedCount( Ratio * Stockpile[StockpileItemType.InfectedPopulation] );
            } else {
                CureInfected( Mathf.CeilToInt( -Ratio * Stockpile[StockpileItemType.InfectedPopulation] ) );
            }
        }
        public void IncreaseInfectedCount( float amountToAdd ) {
            // A disease blocked by a tech the owner has researched cannot spread here. Cures still
            // go through CureInfected.
            if ( CurrentDisease.GetData().PreventedBy != TechType.None && Owner.State.ResearchedTechs.Contains( CurrentDisease.GetData().PreventedBy ) ) {
                return;
            }
            // Growth is capped by the population that is not yet infected. For example, with 200
            // people and 180 infected, adding 50 adds only 20.
            float availablePopForInfection = GetTotalPopulation( false ) - Stockpile[StockpileItemType.InfectedPopulation];
            if ( availablePopForInfection < 0 ) {
                availablePopForInfection = 0;
            }

            if ( amountToAdd > availablePopForInfection ) {
                amountToAdd = availablePopForInfection;
            }
            Stockpile[StockpileItemType.InfectedPopulation] += amountToAdd;
        }

        public void CureInfected( int numberToCure ) {
            // The infected count is floored and clamped at zero, and the cure is capped at that
            // count. With 12.7 infected, curing 20 removes 12 and leaves 0.7.
            int originalInfectedCount = Mathf.FloorToInt( Stockpile[StockpileItemType.InfectedPopulation] );
            if ( originalInfectedCount < 0 ) {
                originalInfectedCount = 0;
            }
            if ( numberToCure > originalInfectedCount ) {
                numberToCure = originalInfectedCount;
            }
            Stockpile[StockpileItemType.InfectedPopulation] -= numberToCure;

            // Once fewer than one infected remain, the current disease's end logic runs. This also
            // happens when the cure is zero and the count was already below one.
            if ( Stockpile[StockpileItemType.InfectedPopulation] < 1 ) {
                CurrentDisease.GetData().DoDiseaseEndLogic( this );
            }
        }
        public float GetPercentInfected() {
            int pop = GetTotalPopulation( false );
            // Returns 0 for an empty planet instead of dividing by zero. For example, 25 infected
            // out of 200 gives 0.125.
            if ( pop <= 0 ) return 0;
            return Stockpile[StockpileItemType.InfectedPopulation] / (float)pop;
        }
        public List<DiseaseType> GetEligibleDiseases( bool RequireHasHadDiseasePreviously ) {
            // The same static list is cleared and refilled on every call. A caller that needs the
            // result after another call must copy it first.
            tempStatic_GetEligibleDiseases.Clear();
            for ( DiseaseType i = DiseaseType.MaggotPox; i < DiseaseType.Length; i++ ) {
                // Checks every disease from MaggotPox to the end of the enum. It can also require
                // that the planet has had the disease before.
                if ( !i.GetData().GetIsEligibleFor( this, false ) ) {
                    continue;
                }
                if ( RequireHasHadDiseasePreviously && !HasHadDiseases.Contains( i ) ) {
                    continue;
                }
                tempStatic_GetEligibleDiseases.Add( i );
            }
            return tempStatic_GetEligibleDiseases;
        }
        public DiseaseType InfectWithRandomEligibleDisease() {
            List<DiseaseType> eligibleDiseases = GetEligibleDiseases( false );
            if ( eligibleDiseases.Count > 0 ) {
                // Picks uniformly among the eligible diseases, runs that disease's start logic on
                // this node and returns it. Returns None when nothing is eligible.
                DiseaseType infectWithThis = eligibleDiseases[Configuration.PermanentRandom.Next( 0, eligibleDiseases.Count )];
                infectWithThis.GetData().DoDiseaseStartLogic( this );
                return infectWithThis;
            } else {
                return DiseaseType.None;
            }
        }
        public bool GetHasQuarantineInEffect() {
            bool foundQuarantine = false;
            // The result depends only on whether any current action of the owner has a quarantine
            // effect. Nothing else about this node is checked.
            Owner.State.DoForActions( delegate( RaceAction action ) {
                if ( action.TypeData.HasQuarantineEffect ) {
                    foundQuarantine = true;
                }
            } );
            return foundQuarantine;
        }
        public float GetWellbeingMultiplier() {
            // The multiplier is (400 + the sum of all RCI values) / 800. All-zero values give 0.5,
            // a sum of 400 gives 1.0, and a sum of -400 gives 0.
            int postiveBonusTotal = 400;
            for ( RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++ ) {
                postiveBonusTotal += GetRCIValue( i );
            }
            return ( postiveBonusTotal / 800f );
        }
    }
