/*
 * Runs an automated balance test that pits one full squadron of each eligible ship type against
 * one of every other eligible type in simulated combat, and records who wins each pairing. The
 * constructor builds the list of type pairs once. It also sets up a home fleet and a contract that
 * every fight is attached to. DoStepOfBalanceMatchup is meant to be called repeatedly and advances
 * a resumable state machine held in the current_ fields: it builds a fight, runs a bounded batch
 * of combat steps per call, and scores the round when combat ends or a time cap is hit. Results
 * for each pair are stored in MatchupResults in both directions, and a progress line is appended
 * to a text file for each finished matchup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;
using Zenmevel.HotM.Core;

public class BalanceExport
{
    /// <summary>
    /// Filters for the matchup list. In developer mode these keep their field defaults, which leave
    /// outposts and race-specific flagships out; otherwise the constructor overrides them.
    /// </summary>
    public bool debugIncludeOutposts;
    public bool debugIncludeRaceSpecificFlagships;
    public bool debugIncludeDetailedBattleLog;
    public bool debugIncludeDamageHitsInDetailedBattleLog;

    /// <summary>
    /// Cap on the number of matchups the constructor builds. Zero or below means no cap, because
    /// the value is only counted down while positive. With 3, the third added pair drops it to 0
    /// and stops both loops, leaving three matchups.
    /// </summary>
    public int debugMatchupsAllowed = -1;
    /// <summary>
    /// When set, only pairs that include this type are kept. Setting both this field and the next
    /// keeps only pairs that contain both types.
    /// </summary>
    public ShipType debugOneSquadronTypeMustBe = ShipType.None;
    public ShipType debugOtherSquadronTypeMustBe = ShipType.None;

    /// <summary>
    /// Upper bound on combat steps run in one DoStepOfBalanceMatchup call. The step loop returns
    /// once its counter exceeds this value, so 250 allows 251 steps before control goes back to the
    /// caller.
    /// </summary>
    public int debugCombatFramesPerVisualFrame = 250;

    /// <summary>
    /// Results indexed as [ownType][opponentType]. Each finished matchup is written into both
    /// [left][right] and [right][left], and each entry is scored from the viewpoint of its first
    /// index.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipType<ZenmevelEnumIndexedArray_ShipType<BalanceExportMatchupResult>> MatchupResults = new ZenmevelEnumIndexedArray_ShipType<ZenmevelEnumIndexedArray_ShipType<BalanceExportMatchupResult>>(ShipType.Length);
    /// <summary>
    /// Unordered type pairs, each stored once, with the left type earlier in enum order than the
    /// right.
    /// </summary>
    public List<RefPair<ShipType, ShipType>> matchups = new List<RefPair<ShipType, ShipType>>();
    public List<ShipType> shipTypeColumns = new List<ShipType>();
    public List<ShipType> shipTypeRows = new List<ShipType>();

    /// <summary>
    /// Every type that appears in at least one matchup gets an entry here, starting at zero.
    /// </summary>
    public Dictionary<ShipType, int> winsPerShip = new Dictionary<ShipType, int>();

    public String progressFile;
    public int overallMatchupsToDo;
    public Contract relatedContract;
    /// <summary>
    /// Incremented once per scored round, so with several rounds per matchup it runs ahead of the
    /// matchup index. Progress lines report it against overallMatchupsToDo.
    /// </summary>
    public int totalMatchupsDone = 0;
    /// <summary>
    /// Simulated seconds per combat step. It is also summed into current_totalTimeThisRound, which
    /// is checked against the 600-second cap.
    /// </summary>
    public float delta = 0.05f;

    public int debugNumberOfRoundsPerMatchup = 1;
    public int debugNumberOfRoundsMustWinToWin = 1;
    /// <summary>
    /// Resumable state for the matchup and round in progress. The two HasStarted flags let a call
    /// pick up where the last one left off: a cleared index flag sets up a new matchup, and a
    /// cleared round flag builds a new fight.
    /// </summary>
    public int current_MatchupIndex;
    public int current_MatchupRound;
    bool current_HasStartedThisIndex;
    bool current_HasStartedThisRound;
    /// <summary>
    /// Summed maximum hull of each side at round start, used as the denominators when a round is
    /// decided by remaining health.
    /// </summary>
    public int current_OriginalMaxHealthLeft;
    public int current_OriginalMaxHealthRight;
    public BalanceExportMatchupResult current_matchupResultLeft;
    public BalanceExportMatchupResult current_matchupResultRight;
    float current_totalTimeThisRound;
    int current_StepThisRound;
    public System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
    /// <summary>
    /// Stopwatch reading when the current matchup started; it is subtracted at the end to report
    /// that matchup's wall-clock seconds.
    /// </summary>
    public long current_StartingElapsedMS;

    public long CurrentStepCallNumber = 0;
    public long CurrentLoopNumber = 0;

    public BalanceExport()
    {
        // Outside developer mode, every filter and tuning value is forced to a fixed set. The full
        // list, including outposts and race-specific flagships, is then tested with no cap or type
        // restriction.
        if ( !Game.Instance.IsDeveloperMode)
        {
            this.debugMatchupsAllowed = -1;
            this.debugOneSquadronTypeMustBe = ShipType.None;
            this.debugOtherSquadronTypeMustBe = ShipType.None;
            this.debugIncludeOutposts = true;
            this.debugIncludeRaceSpecificFlagships = true;
            this.debugIncludeDetailedBattleLog = false;
            this.debugIncludeDamageHitsInDetailedBattleLog = false;
            this.debugCombatFramesPerVisualFrame = 250;
            this.delta = 0.05f;
        }
        // A home fleet and one surprise-attack contract are created at the fleet's docked node.
        // Every combat encounter built later is tied to this contract.
        World.Instance.HomeFleet = PlayerShipMetaGameData.Create(ShipType.DropZone);
        MetaMapNode homeNode = World.Instance.GetHomeFleetDockedNode( false, false );
        this.relatedContract = Contract.CreateNewOnServerOnly(homeNode, ContractType.SurpriseAttackFleet, Armada.Create(ShipType.DropZone));
        homeNode.Contracts.Add(this.relatedContract);

        bool stopperTriggered = false;
        // The loop starts at SpyProbe and runs to ShipType.Length, so enum values before SpyProbe
        // are never tested.
        for ( ShipType leftType = ShipType.SpyProbe; leftType < ShipType.Length; leftType++ )
        {
            if ( leftType.GetData().IsExcludedFromStrongAgainstCalculations )
                continue;
            if ( !this.debugIncludeOutposts && leftType.GetData().IsOutpostCategory )
                continue;
            if ( !this.debugIncludeOutposts && leftType.GetData().IsCivilianGoodie )
                continue;
            if ( !this.debugIncludeRaceSpecificFlagships && leftType.GetData().IsFlagshipType && leftType.GetData().RequiresRaceType != RaceType.None )
                continue;
            if ( leftType.GetData().ImmuneToAllDamage )
                continue;
            // Rows and columns get each type that passes the left-side filters, even if that type
            // ends up in no pair. The type's result array is allocated here as well.
            this.shipTypeColumns.Add(leftType);
            this.shipTypeRows.Add(leftType);
            this.MatchupResults[leftType] = new ZenmevelEnumIndexedArray_ShipType<BalanceExportMatchupResult>(ShipType.Length);

            // Starting the inner loop at the left type and skipping equality gives each unordered
            // pair once. For types A < B, only (A, B) is added, never (B, A) or (A, A).
            for ( ShipType rightType = leftType; rightType < ShipType.Length; rightType++ )
            {
                if (leftType == rightType)
                    continue;
                if (rightType.GetData().IsExcludedFromStrongAgainstCalculations)
                    continue;
                // A pair is dropped when neither side can move; a pair with one stationary side is
                // still kept.
                if (leftType.GetData().MaxSpeedMultiplier <= 0f && rightType.GetData().MaxSpeedMultiplier <= 0f)
                    continue;
                if ( !this.debugIncludeOutposts && rightType.GetData().IsOutpostCategory )
                    continue;
                if ( !this.debugIncludeOutposts && rightType.GetData().IsCivilianGoodie )
                    continue;
                if ( !this.debugIncludeRaceSpecificFlagships && rightType.GetData().IsFlagshipType && rightType.GetData().RequiresRaceType != RaceType.None )
                    continue;
                if ( rightType.GetData().ImmuneToAllDamage )
                    continue;
                // Each restriction keeps the pair only if either side matches the chosen type.
                if ( this.debugOneSquadronTypeMustBe != ShipType.None && leftType != this.debugOneSquadronTypeMustBe && rightType != this.debugOneSquadronTypeMustBe )
                    continue;
                if ( this.debugOtherSquadronTypeMustBe != ShipType.None && leftType != this.debugOtherSquadronTypeMustBe && rightType != this.debugOtherSquadronTypeMustBe )
                    continue;

                if (!this.winsPerShip.ContainsKey(leftType))
                {
                    this.winsPerShip.Add(leftType, 0);
                }
                if (!this.winsPerShip.ContainsKey(rightType))
                {
                    this.winsPerShip.Add(rightType, 0);
                }

                this.matchups.Add(RefPair<ShipType, ShipType>.Create(leftType, rightType));

                if ( this.debugMatchupsAllowed > 0 )
                {
                    this.debugMatchupsAllowed--;
                    if ( this.debugMatchupsAllowed <= 0 )
                    {
                        stopperTriggered = true;
                        break;
                    }
                }
            }

            // Carries the cap's break out of the outer loop.
            if (stopperTriggered)
                break;
        }

        this.sw.Start();
        // Total rounds to play. For example, 40 pairs at one round each gives 40, which is the
        // "out of" figure in progress lines.
        overallMatchupsToDo = matchups.Count * this.debugNumberOfRoundsPerMatchup;
        // The count is written first, and the path stored next is used by every later append.
        Configuration.WriteToInfoFile("BalanceExportProgress.txt", "matchups:"+this.overallMatchupsToDo);
        this.progressFile = Configuration.GetLocalApplicationDataFolder() + "BalanceExportProgress.txt";
    }

    public void DoStepOfBalanceMatchup()
    {
        if ( World.Instance.SimulationSpeedRequestedByPlayer == 0 )
            return; //if the sim is paused, do nothing

        MersenneTwister.CanLog = true;
        CurrentStepCallNumber++;

        // Once the index passes the end of the list, every call lands here and calls FinishExport
        // again.
        if ( this.current_MatchupIndex >= this.matchups.Count )
        {
            MersenneTwister.CanLog = false;
            FinishExport();
            return;
        }

        RefPair<ShipType, ShipType> thisMatchup = matchups[this.current_MatchupIndex];
        if ( !this.current_HasStartedThisIndex )
        {
            // A pair whose result slot is already filled is skipped, which uses up one call per
            // skip.
            if ( MatchupResults[thisMatchup.LeftItem][thisMatchup.RightItem] != null )
            {
                this.current_MatchupIndex++;
                return;
            }

            this.current_StartingElapsedMS = this.sw.ElapsedMilliseconds;

            this.current_HasStartedThisIndex = true;

            if ( MatchupResults[thisMatchup.LeftItem] == null )
            {
                MatchupResults[thisMatchup.LeftItem] = new ZenmevelEnumIndexedArray_ShipType<BalanceExportMatchupResult>(ShipType.Length);
            }
            this.current_matchupResultLeft = new BalanceExportMatchupResult();
            this.current_matchupResultRight = new BalanceExportMatchupResult();
            this.current_MatchupRound = 0;
            this.current_HasStartedThisRound = false;
        }

        if ( !this.current_HasStartedThisRound )
        {
            // Fixed seeds are set before the fight is built, so the random draws during setup are
            // the same for every round and matchup.
            World.Instance.CombatRandom.ReinitializeWithSeed(457568);
            Configuration.PermanentRandom.ReinitializeWithSeed(457568);

            CombatEncounter.Create("GreenAsteroids", this.relatedContract, ScenarioType.ExposedConflict, null, CombatLocationType.EmptySpace);
            CombatEncounter enc = World.Instance.CurrentCombat;

            enc.PlayerShip.Squadrons.Clear();
            // The player ship is placed 800 units left of the combat center and the enemy ship 800
            // units right, each with one squadron filled to its maximum count.
            enc.PlayerShip.SetWorldLocation(Configuration.CombatCenter.ToVector2().x - (800f), Configuration.CombatCenter.ToVector2().y);
            Squadron leftSq = Squadron.Create(thisMatchup.LeftItem);
            leftSq.CurrentCount = leftSq.GetMaximumShipsInSquadron();
            enc.PlayerShip.Squadrons.Add(leftSq);
            enc.PlayerShip.DeploySquadrons();

            Ship enemyShip = Helper_GetEnemyShip();
            // If no hostile ship may be a centerpiece, the call returns before the round is marked
            // as started, so the next call rebuilds the fight from scratch.
            if (enemyShip == null)
                return;
            enemyShip.Squadrons.Clear();
            enemyShip.SetWorldLocation(Configuration.CombatCenter.ToVector2().x + (800f), Configuration.CombatCenter.ToVector2().y);
            Squadron rightSq = Squadron.Create(thisMatchup.RightItem);
            rightSq.CurrentCount = rightSq.GetMaximumShipsInSquadron();
            enemyShip.Squadrons.Add(rightSq);
            enemyShip.DeploySquadrons();

            enc.HasCombatStarted = true;

            if (debugIncludeDetailedBattleLog)
            {
                enc.DebugLogWrite = true;
                enc.DebugLogDamageTaken = debugIncludeDamageHitsInDetailedBattleLog;
            }

            // The generators are reseeded again after deployment, and both sides are then set to
            // Attacker flocking behavior.
            World.Instance.CombatRandom.ReinitializeWithSeed(5668678);
            Configuration.PermanentRandom.ReinitializeWithSeed(5668678);
            int playerCount = 0;
            enc.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
            {
                playerCount++;
                ship.Flock.Behavior = FlockBehaviorType.Attacker;
            });
            int enemyCount = 0;
            enc.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
            {
                enemyCount++;
                ship.Flock.Behavior = FlockBehaviorType.Attacker;
            });
            if ( debugIncludeDetailedBattleLog && debugIncludeDetailedBattleLog )
                Configuration.AppendTextToFile(this.progressFile, Environment.NewLine + "Player ships: " + playerCount + " Enemy ships: " + enemyCount);

            this.current_totalTimeThisRound = 0;
            this.current_StepThisRound = 0;
            this.current_HasStartedThisRound = true;

            // The right-side total leaves out ships immune to all damage, matching how remaining
            // health is summed later. The left total includes every friendly ship.
            this.current_OriginalMaxHealthLeft = 0;
            enc.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
            {
                this.current_OriginalMaxHealthLeft += ship.GetMaxHullStrength();
            });
            this.current_OriginalMaxHealthRight = 0;
            enc.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
            {
                if (ship.Design.TypeData.ImmuneToAllDamage)
                    return;
                this.current_OriginalMaxHealthRight += ship.GetMaxHullStrength();
            });

            // The camera is centered and zoomed only once, on the first round of the first
            // matchup.
            if (this.current_MatchupIndex == 0 && this.current_MatchupRound == 0)
            {
                Game.Instance.SetViewportCenter(Configuration.CombatCenter.X, Configuration.CombatCenter.Y);
                Game.Instance.SetZoomWithSpeed(Game.MaxZoom, true, true, 40f);
            }
        }

        CombatEncounter currentCombat = World.Instance.CurrentCombat;
        int loopCount = 0;
        // Runs until the combat concludes or about 600 simulated seconds pass. With delta at 0.05
        // that is roughly 12000 steps, so at 251 steps per call one round spreads over about 48
        // calls.
        while (World.Instance.CurrentCombat.GetCombatConclusion() == ContractConclusionType.NotConcluded && this.current_totalTimeThisRound <= 600f)
        {
            // Reseeding before every combat step makes each step's random draws depend only on the
            // step's position within the round. This keeps a round repeatable
            // even when it is split across several calls.
            World.Instance.CombatRandom.ReinitializeWithSeed(254353 + this.current_StepThisRound);
            Configuration.PermanentRandom.ReinitializeWithSeed(254353 + this.current_StepThisRound);
            this.current_StepThisRound++;
            World.Instance.CurrentCombat.DoCombatStep(this.delta);
            this.current_totalTimeThisRound += this.delta;
            loopCount++;
            CurrentLoopNumber++;
            // Returning here leaves the round flag set, so the next call skips setup and continues
            // the same fight.
            if ( loopCount > debugCombatFramesPerVisualFrame )
                return;
        }

        bool combatTimerExpired = false;
        bool foundPlayerShips = false;
        // Records whether any friendly ship remains; in a concluded fight this decides which side
        // won.
        World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
        {
            foundPlayerShips = true;
        });
        float healthPercentLeft = 0f;
        float healthPercentRight = 0f;
        // If combat is still unconcluded, the 600-second cap ended the loop. Each side's current
        // hull is then compared as a fraction of its starting total.
        if (World.Instance.CurrentCombat.GetCombatConclusion() == ContractConclusionType.NotConcluded)
        {
            combatTimerExpired = true;
            if ( this.debugIncludeDetailedBattleLog )
                Configuration.AppendTextToFile(this.progressFile, Environment.NewLine + "Combat timer expired without declaring a victor!");

            int healthLeft = 0;
            World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
            {
                foundPlayerShips = true;
                healthLeft += ship.GetCurrentHullStrength();
            });
            int healthRight = 0;
            World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
            {
                if (ship.Design.TypeData.ImmuneToAllDamage)
                    return;
                healthRight += ship.GetCurrentHullStrength();
            });

            // For example, 300 of 1000 on the left (0.3) against 200 of 800 on the right (0.25)
            // gives the left side the round.
            healthPercentLeft = ((float)healthLeft) / ((float)this.current_OriginalMaxHealthLeft);
            healthPercentRight = ((float)healthRight) / ((float)this.current_OriginalMaxHealthRight);
        }

        this.totalMatchupsDone++;

        BalanceExportRoundResult roundResultLeft = new BalanceExportRoundResult();
        BalanceExportRoundResult roundResultRight = new BalanceExportRoundResult();

        if ( combatTimerExpired )
        {
            if ( healthPercentLeft > healthPercentRight )
            {
                roundResultLeft.FirstSideWon = true;
                World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
                {
                    roundResultLeft.PortionOfHealthRemaining += ship.GetCurrentHullStrength();
                });
                // Remaining health is divided by the winning squadron's design hull times its
                // maximum ship count. If that product is not positive, -1 is recorded instead.
                int originalHealth = currentCombat.PlayerShip.Squadrons[0].GetDesign().GetMaxHullStrength() * currentCombat.PlayerShip.Squadrons[0].GetMaximumShipsInSquadron();
                if ( originalHealth <= 0 )
                    roundResultLeft.PortionOfHealthRemaining = -1f;
                else
                    roundResultLeft.PortionOfHealthRemaining /= (float)originalHealth;

                roundResultRight.FirstSideWon = false;
                // Both sides' results carry the same number, the winner's remaining fraction, and
                // differ only in FirstSideWon.
                roundResultRight.PortionOfHealthRemaining = roundResultLeft.PortionOfHealthRemaining;
            }
            else if ( healthPercentLeft < healthPercentRight )
            {
                roundResultLeft.FirstSideWon = false;
                World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
                {
                    if (ship.Design.TypeData.ImmuneToAllDamage)
                        return;
                    roundResultLeft.PortionOfHealthRemaining += ship.GetCurrentHullStrength();
                });

                Ship enemyShip = Helper_GetEnemyShip();
                if (enemyShip == null)
                    return;
                int originalHealth = enemyShip.Squadrons[0].GetDesign().GetMaxHullStrength() * enemyShip.Squadrons[0].GetMaximumShipsInSquadron();
                if ( originalHealth <= 0 )
                    roundResultLeft.PortionOfHealthRemaining = -1f;
                else
                    roundResultLeft.PortionOfHealthRemaining /= (float)originalHealth;

                roundResultRight.FirstSideWon = true;
                roundResultRight.PortionOfHealthRemaining = roundResultLeft.PortionOfHealthRemaining;
            }
            else
            {
                // Equal fractions count as a loss for both sides, with 2 stored as the portion
                // value to mark the draw.
                roundResultLeft.FirstSideWon = false;
                roundResultLeft.PortionOfHealthRemaining = 2f;

                roundResultRight.FirstSideWon = false;
                roundResultRight.PortionOfHealthRemaining = roundResultLeft.PortionOfHealthRemaining;
            }
        }
        else if (foundPlayerShips)
        {
            // A concluded fight with a friendly ship left counts as a left win; otherwise the
            // right side is credited.
            roundResultLeft.FirstSideWon = true;
            World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreFriendlyToMe((Ship ship) =>
            {
                roundResultLeft.PortionOfHealthRemaining += ship.GetCurrentHullStrength();
            });
            int originalHealth = currentCombat.PlayerShip.Squadrons[0].GetDesign().GetMaxHullStrength() * currentCombat.PlayerShip.Squadrons[0].GetMaximumShipsInSquadron();
            if ( originalHealth <= 0 )
                roundResultLeft.PortionOfHealthRemaining = -1f;
            else
                roundResultLeft.PortionOfHealthRemaining /= (float)originalHealth;

            roundResultRight.FirstSideWon = false;
            roundResultRight.PortionOfHealthRemaining = roundResultLeft.PortionOfHealthRemaining;
        }
        else
        {
            roundResultLeft.FirstSideWon = false;
            World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
            {
                if (ship.Design.TypeData.ImmuneToAllDamage)
                    return;
                roundResultLeft.PortionOfHealthRemaining += ship.GetCurrentHullStrength();
            });

            // The winning squadron's size is read from the first centerpiece-capable hostile ship,
            // the same lookup that placed the enemy squadron during setup.
            Ship enemyShip = Helper_GetEnemyShip();
            if (enemyShip == null)
                return;
            int originalHealth = enemyShip.Squadrons[0].GetDesign().GetMaxHullStrength() * enemyShip.Squadrons[0].GetMaximumShipsInSquadron();
            if ( originalHealth <= 0 )
                roundResultLeft.PortionOfHealthRemaining = -1f;
            else
                roundResultLeft.PortionOfHealthRemaining /= (float)originalHealth;

            roundResultRight.FirstSideWon = true;
            roundResultRight.PortionOfHealthRemaining = roundResultLeft.PortionOfHealthRemaining;
        }

        this.current_matchupResultLeft.RoundResults.Add( roundResultLeft );
        this.current_matchupResultRight.RoundResults.Add( roundResultRight );

        // Rounds accumulate in the current results. Only after debugNumberOfRoundsPerMatchup of
        // them is the matchup logged and stored.
        this.current_MatchupRound++;
        this.current_HasStartedThisRound = false;
        if ( this.current_MatchupRound >= this.debugNumberOfRoundsPerMatchup )
        {
            // A progress line looks like "5 out of 40 : A v B    12.3s", with the seconds
            // formatted to one decimal.
            Configuration.AppendTextToFile(progressFile,
                                 Environment.NewLine + this.totalMatchupsDone + " out of " + this.overallMatchupsToDo + " : " + thisMatchup.LeftItem + " v " + thisMatchup.RightItem + "    " + ((this.sw.ElapsedMilliseconds - current_StartingElapsedMS) / 1000f).ToString("0.#") + "s");

            // The right type's row may not be allocated yet, for example when the matchup cap
            // stopped the constructor's outer loop before it reached that type. It is therefore
            // created here before the mirrored result is stored.
            if (MatchupResults[thisMatchup.RightItem] == null)
            {
                MatchupResults[thisMatchup.RightItem] = new ZenmevelEnumIndexedArray_ShipType<BalanceExportMatchupResult>(ShipType.Length);
            }
            MatchupResults[thisMatchup.LeftItem][thisMatchup.RightItem] = this.current_matchupResultLeft;
            MatchupResults[thisMatchup.RightItem][thisMatchup.LeftItem] = this.current_matchupResultRight;

            // Clearing the index flag makes the next call set up the following pair.
            this.current_MatchupIndex++;
            this.current_HasStartedThisIndex = false;
        }
    }

    /// <summary>
    /// Returns the first hostile ship whose type may be a centerpiece. Once one is found, later
    /// ships are ignored; null is returned if none qualifies.
    /// </summary>
    private static Ship Helper_GetEnemyShip()
    {
        Ship enemyShip = null;
        World.Instance.CurrentCombat.GetPlayerSide().DoForShipsThatAreHostileToMe((Ship ship) =>
        {
            if (enemyShip != null)
                return;
            if (!ship.Design.TypeData.MayBeCenterpiece)
                return;
            enemyShip = ship;
        });
        return enemyShip;
    }

    public void FinishExport()
    {
    }

    /// <summary>
    /// All rounds of one matchup from one side's viewpoint, in the order they were played.
    /// </summary>
    public class BalanceExportMatchupResult
    {
        public ShipType FirstSideType;
        public ShipType SecondSideType;

        public readonly List<BalanceExportRoundResult> RoundResults = new List<BalanceExportRoundResult>();
    }
    public class BalanceExportRoundResult
    {
        /// <summary>
        /// FirstSideWon is true when the side owning this result won the round, and false for a
        /// loss or a draw. PortionOfHealthRemaining is the winner's remaining hull fraction, 2 for
        /// a draw, or -1 when the design hull product is not positive.
        /// </summary>
        public bool FirstSideWon;
        public float PortionOfHealthRemaining;
    }
}
