/*
 * Advances one map node by a single month of simulation. Every node that passes the checks
 * schedules combat against hostile fleets docked at it and builds or improves defense armadas, and
 * may bombard the planet it is docked at; a running outsourced contract then counts down. Nodes
 * whose type is a major dockable node also run the planetary economy: tech and building hooks,
 * land reclamation, deaths and births, minority populations, insurgency, public order trends,
 * rulers, construction, AI purchases and resistance takeovers. Each stage reads and writes the
 * node's own counters and its owner's RaceState, so later stages see what earlier stages changed
 * in the same month. Most rates multiply by a budget share divided by 0.2, so a 20% share gives a
 * factor of 1. Events, timed flags and modifiers tick down at the end for every node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class MetaMapNode
{
    /// <summary>
    /// Runs the whole monthly update for this node in a fixed order. Month drives the every-third
    /// and every-ninth month schedules and is passed on to the tech, building, disease and event
    /// hooks. The code reads Owner, Owner.State and TypeData without null checks.
    /// </summary>
    public void DoNodeMonthLogic(int Month)
    {
        // The defense block runs only when the node can build defense ships at all and its owner
        // is spacefaring; otherwise armada timers are left untouched this month.
        if (this.GetDefenseShipConstructionMultiplier() > 0f && this.Owner.State.IsSpacefaring)
        {
            // Hostile fleets are only engaged while this node has at least one defense armada to
            // fight them.
            if (this.DefenseArmadas.Count > 0)
            {
                // The callback sees candidate nodes and filters them. Only attack, pirate and
                // skirmisher fleets go on, and of those only ones not bound to be friendly to this
                // node's owner, not destroyed, not already scheduled against this node and docked
                // here. Each survivor schedules one auto-resolve combat, and the ID check stops a
                // second booking in a later month.
                World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
                {
                    switch (node.TypeData.Type)
                    {
                    case MetaMapNodeType.AttackFleet:
                    case MetaMapNodeType.PirateFleet:
                    case MetaMapNodeType.SkirmisherFleet:
                        break;
                    default:
                        return;
                    }
                    if (node.Owner.State.GetMustBeFriendlyTowards(this.Owner.Type))
                    {
                        return;
                    }
                    if (node.GetHasBeenDestroyed())
                    {
                        return;
                    }
                    if (node.ScheduledAutoResolveCombatWithNodeID == this.PrimaryKeyID)
                    {
                        return;
                    }
                    if (node.GetNodeIsDockedAt(false, false) != this)
                    {
                        return;
                    }
                    node.ScheduleAutoResolveCombatAgainst(this);
                });
            }
            // The flag is cleared first so that it reflects only this month's check.
            this.WasUnderOverwhelmingAttackOnLastCheck = false;
            // Set when more than twice as many armadas attack as defend: two defenders tolerate
            // four attackers, and a fifth attacker sets the flag.
            if (this.GetNumberOfArmadasAttackingMe(true) > this.DefenseArmadas.Count + this.DefenseArmadas.Count)
            {
                this.WasUnderOverwhelmingAttackOnLastCheck = true;
            }
            // Improvement progress per month. For example, a multiplier of 1 with a 30%
            // improvement budget gives 1 × 0.3 / 0.2 = 1.5.
            float armadaRate = this.GetDefenseShipConstructionMultiplier() * (this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.ArmadaImprovement) / 0.2f);
            if (armadaRate > 0f)
            {
                // A zero timer does not grant an improvement here. It is only re-seeded to 10
                // below, so the first improvement comes after a full cycle.
                if (this.ArmadaImprovementMonthsRemaining > 0f)
                {
                    // At 1.5 per month a fresh 10-month timer reaches 1.0 after six months and
                    // goes to -0.5 on the seventh, which triggers the improvement.
                    this.ArmadaImprovementMonthsRemaining -= armadaRate;
                    if (this.ArmadaImprovementMonthsRemaining <= 0f)
                    {
                        this.DoArmadaImprovement();
                    }
                }
                // Re-seeds the timer both after an improvement and when it was zero or negative on
                // entry.
                if (this.ArmadaImprovementMonthsRemaining <= 0f)
                {
                    this.ArmadaImprovementMonthsRemaining = 10f;
                }
            }
            // The same variable is reused for construction progress, now driven by the
            // construction budget instead of the improvement budget.
            armadaRate = this.GetDefenseShipConstructionMultiplier() * (this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.ArmadaConstruction) / 0.2f);
            // The catch-up boosts below apply only when production is not fully blocked. The base
            // rate computed above is still used for the countdown that follows.
            if (!this.GetIsDefenseShipProductionCompletelyBlocked())
            {
                // A node with no defense armada gets at least 1 and then doubles it, and a node
                // with one armada gets at least 0.5 and then × 1.5. A rate of 0.4 at a node with
                // none becomes 1 × 2 = 2.
                if (this.DefenseArmadas.Count < 1)
                {
                    if (armadaRate < 1f)
                    {
                        armadaRate = 1f;
                    }
                    armadaRate *= 2f;
                }
                else if (this.DefenseArmadas.Count < 2)
                {
                    if (armadaRate < 0.5f)
                    {
                        armadaRate = 0.5f;
                    }
                    armadaRate *= 1.5f;
                }
                // A second boost stacks on top, based on the owner's total armada count across all
                // nodes: × 3 (floor 1) at zero, × 2 (floor 0.5) at one, × 1.5 (floor 0.5) at two.
                // Continuing the example with one armada race-wide gives 2 × 2 = 4.
                int totalArmadas = this.Owner.State.GetTotalArmadas();
                if (totalArmadas < 1)
                {
                    if (armadaRate < 1f)
                    {
                        armadaRate = 1f;
                    }
                    armadaRate *= 3f;
                }
                else if (totalArmadas < 2)
                {
                    if (armadaRate < 0.5f)
                    {
                        armadaRate = 0.5f;
                    }
                    armadaRate *= 2f;
                }
                else if (totalArmadas < 3)
                {
                    if (armadaRate < 0.5f)
                    {
                        armadaRate = 0.5f;
                    }
                    armadaRate *= 1.5f;
                }
            }
            // At a rate of 4, a fresh 50-month timer is at 2 after twelve months and completes on
            // the thirteenth.
            if (armadaRate > 0f)
            {
                if (this.ArmadaConstructionMonthsRemaining > 0f)
                {
                    this.ArmadaConstructionMonthsRemaining -= armadaRate;
                    if (this.ArmadaConstructionMonthsRemaining <= 0f)
                    {
                        // When the race is at its armada limit, finishing the countdown yields an
                        // improvement to existing ships instead of a new armada.
                        if (this.Owner.State.GetMayBuildMoreArmadas())
                        {
                            // The new armada is created by the race, attached to this node as a
                            // defender, and then the race's ship priorities are recomputed to take
                            // it into account.
                            Armada newArmada = this.Owner.State.CreateNewRaceArmada();
                            this.AddDefenseArmada(newArmada);
                            this.Owner.State.ReevaluateAllShipPriorities();
                        }
                        else
                        {
                            this.DoArmadaImprovement();
                        }
                    }
                }
                // As with improvement, a zero timer on entry is only seeded to 50, so construction
                // always takes a full cycle before the first armada.
                if (this.ArmadaConstructionMonthsRemaining <= 0f)
                {
                    this.ArmadaConstructionMonthsRemaining = 50f;
                }
            }
        }
        // Only node types flagged to bombard, and only owners explicitly not honorable, attack the
        // planet they sit at each month.
        if (this.TypeData.AutomaticallyBombardsHostilePlanets && this.Owner.IsHonorable == false)
        {
            // The docked-at planet is bombarded only if another race owns it. The population lost
            // is the defense armada count times the owner's bombardment multiplier, so 3 armadas
            // with a multiplier of 2 kill 6.
            MetaMapNode nodeIsDockedAt = this.GetNodeIsDockedAt(true, false);
            if (nodeIsDockedAt != null && nodeIsDockedAt.Owner != this.Owner)
            {
                nodeIsDockedAt.KillPopulation(this.DefenseArmadas.Count * this.Owner.OrbitalBombardmentMultiplier, false, true, true, true);
            }
        }
        // A contract handed off to this node counts down one month at a time. At zero it is
        // concluded as won and the slot is cleared, so a new contract can be assigned.
        if (this.OutsourcedContract != null)
        {
            this.OutsourcedContractRemainingTime--;
            if (this.OutsourcedContractRemainingTime <= 0)
            {
                this.OutsourcedContract.DoCompletionLogic(ContractConclusionType.Won, false, false, ConsequenceType.None);
                this.OutsourcedContract = null;
                this.OutsourcedContractRemainingTime = 0;
            }
        }
        // Everything from here to the end of this block applies only to major dockable nodes,
        // which hold population, buildings, budgets and minorities.
        if (this.TypeData.IsMajorDockableNode)
        {
            // Cached owner state, used by several later steps that loop over the owner's current
            // actions.
            RaceState state = this.Owner.State;
            // Each researched tech gets a monthly hook run against this node before any population
            // or construction changes happen.
            for (int i = 0; i < this.Owner.State.ResearchedTechs.Count; i++)
            {
                this.Owner.State.ResearchedTechs[i].GetData().DoTechMonthLogic(this, Month);
            }
            // Building hooks run once per copy. A node with three buildings of one type calls that
            // type's monthly logic three times.
            for (NodeBuildingType nodeBuildingType = NodeBuildingType.SolarShield; nodeBuildingType < NodeBuildingType.Length; nodeBuildingType += 1)
            {
                for (int j = 0; j < this.Buildings[nodeBuildingType]; j++)
                {
                    nodeBuildingType.GetData().DoBuildingMonthLogic(this, Month);
                }
            }
            if (this.UnusableLandArea > 0)
            {
                // Reclamation progress starts at 0.3 units per month. It is then scaled by the
                // owner's compatibility with this planet and by the land-expansion budget.
                float landProgress = 0.3f;
                float compatibilityFor = this.Owner.State.GetCompatibilityFor(this);
                // High compatibility raises the rate by compatibility / 3, but never by less than
                // 1.2. A compatibility of 6 gives 0.3 × 2 = 0.6, and 1.5 gives 0.3 × 1.2 = 0.36.
                if (compatibilityFor > 1f)
                {
                    float compatibilityBonus = compatibilityFor / 3f;
                    if (compatibilityBonus < 1.2f)
                    {
                        compatibilityBonus = 1.2f;
                    }
                    landProgress *= compatibilityBonus;
                }
                // Low compatibility cuts the rate to compatibility × 2, capped at 0.95. A
                // compatibility of 0.3 gives 0.3 × 0.6 = 0.18, and 0.49 or more gives the 0.95
                // cap. Exactly 1 leaves 0.3 unchanged.
                if (compatibilityFor < 1f)
                {
                    float compatibilityPenalty = compatibilityFor * 2f;
                    if (compatibilityPenalty > 0.95f)
                    {
                        compatibilityPenalty = 0.95f;
                    }
                    landProgress *= compatibilityPenalty;
                }
                landProgress *= this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.UsableLandAreaExpansion) / 0.2f;
                this.ProgressTowardsNextUnitOfUsableLand += landProgress;
                // Whole units move from unusable to usable land. Progress 0.9 plus 0.36 gives
                // 1.26, which converts one unit and keeps 0.26. When unusable land runs out, the
                // leftover progress stays stored.
                while (this.ProgressTowardsNextUnitOfUsableLand >= 1f && this.UnusableLandArea > 0)
                {
                    this.ProgressTowardsNextUnitOfUsableLand -= 1f;
                    this.UnusableLandArea--;
                    this.UsableLandArea++;
                }
            }
            // Owner-race deaths are drawn inclusively between the race's minimum and maximum death
            // rates at this node.
            int deaths = Configuration.PermanentRandom.NextInclus(this.GetMinimumDeathRate(this.Owner.Type), this.GetMaximumDeathRate(this.Owner.Type));
            // -1 marks that no action changed the rate. If several current actions carry a non-1
            // multiplier, the last one visited wins. Six deaths under a 0.5 multiplier become 3.
            float actionDeathRateMultiplier = -1f;
            this.Owner.State.DoForActions(delegate(RaceAction action)
            {
                if (action.TypeData.DeathRateMultiplier != 1f)
                {
                    actionDeathRateMultiplier = action.TypeData.DeathRateMultiplier;
                }
            });
            if (actionDeathRateMultiplier >= 0f)
            {
                deaths = Mathf.RoundToInt((float)deaths * actionDeathRateMultiplier);
            }
            this.KillPopulation(deaths, false, true, false, false);
            // Each race with a minority here loses people from a single draw of that race's death
            // rate. Expatriates take the full draw, and the other three groups each take half of
            // it.
            for (RaceType raceType = RaceType.Acutian; raceType < RaceType.Length; raceType += 1)
            {
                if (this.GetTotalMinorityPopulation(raceType) > 0)
                {
                    int minorityDeaths = Configuration.PermanentRandom.NextInclus(this.GetMinimumDeathRate(raceType), this.GetMaximumDeathRate(raceType));
                    if (minorityDeaths > 0)
                    {
                        // Each group's loss is capped at what it holds, so no count goes negative.
                        // With 5 deaths, expatriates lose up to 5 and refugees, prisoners and
                        // resistance fighters lose up to 2 each.
                        int expatriateDeaths = minorityDeaths;
                        if (expatriateDeaths > this.MinorityPopulation[raceType][MinorityPopulationType.Expatriate])
                        {
                            expatriateDeaths = this.MinorityPopulation[raceType][MinorityPopulationType.Expatriate];
                        }
                        this.MinorityPopulation[raceType][MinorityPopulationType.Expatriate] -= expatriateDeaths;
                        // The floor of 1 means a draw of 1, whose half would be 0, still removes
                        // one refugee, one prisoner and one fighter if each group has any.
                        int refugeeDeaths = minorityDeaths / 2;
                        if (refugeeDeaths < 1)
                        {
                            refugeeDeaths = 1;
                        }
                        if (refugeeDeaths > this.MinorityPopulation[raceType][MinorityPopulationType.Refugee])
                        {
                            refugeeDeaths = this.MinorityPopulation[raceType][MinorityPopulationType.Refugee];
                        }
                        this.MinorityPopulation[raceType][MinorityPopulationType.Refugee] -= refugeeDeaths;
                        int prisonerDeaths = minorityDeaths / 2;
                        if (prisonerDeaths < 1)
                        {
                            prisonerDeaths = 1;
                        }
                        if (prisonerDeaths > this.MinorityPopulation[raceType][MinorityPopulationType.Prisoner])
                        {
                            prisonerDeaths = this.MinorityPopulation[raceType][MinorityPopulationType.Prisoner];
                        }
                        this.MinorityPopulation[raceType][MinorityPopulationType.Prisoner] -= prisonerDeaths;
                        int resistanceDeaths = minorityDeaths / 2;
                        if (resistanceDeaths < 1)
                        {
                            resistanceDeaths = 1;
                        }
                        if (resistanceDeaths > this.MinorityPopulation[raceType][MinorityPopulationType.ResistanceFighter])
                        {
                            resistanceDeaths = this.MinorityPopulation[raceType][MinorityPopulationType.ResistanceFighter];
                        }
                        this.MinorityPopulation[raceType][MinorityPopulationType.ResistanceFighter] -= resistanceDeaths;
                    }
                }
            }
            // All children present after deaths grow up now. Children born later this month wait
            // until next month's call, except for clones, which mature at once.
            this.MatureThisManyChildren(this.Population[ProfessionType.Children]);
            // Per-race minority housekeeping. Within a Federation-to-Federation relationship,
            // captives become refugees. Then one refugee per race per month settles as an
            // expatriate.
            for (RaceType raceType2 = RaceType.Acutian; raceType2 < RaceType.Length; raceType2 += 1)
            {
                if (this.GetTotalMinorityPopulation(raceType2) > 0)
                {
                    // Both the minority's race and the owner must belong to the Federation. The
                    // prisoners and fighters are then all added to the refugees and their counts
                    // zeroed.
                    if (raceType2.GetData().State.CurrentAlliance == AllianceType.Federation && this.Owner.State.CurrentAlliance == AllianceType.Federation && (this.MinorityPopulation[raceType2][MinorityPopulationType.Prisoner] > 0 || this.MinorityPopulation[raceType2][MinorityPopulationType.ResistanceFighter] > 0))
                    {
                        this.MinorityPopulation[raceType2][MinorityPopulationType.Refugee] += this.MinorityPopulation[raceType2][MinorityPopulationType.Prisoner];
                        this.MinorityPopulation[raceType2][MinorityPopulationType.Prisoner] = 0;
                        this.MinorityPopulation[raceType2][MinorityPopulationType.Refugee] += this.MinorityPopulation[raceType2][MinorityPopulationType.ResistanceFighter];
                        this.MinorityPopulation[raceType2][MinorityPopulationType.ResistanceFighter] = 0;
                    }
                    if (this.MinorityPopulation[raceType2][MinorityPopulationType.Refugee] > 0)
                    {
                        this.MinorityPopulation[raceType2][MinorityPopulationType.Refugee] -= 1;
                        this.MinorityPopulation[raceType2][MinorityPopulationType.Expatriate] += 1;
                    }
                }
            }
            // Every third month a Federation owner with more than 10 adults, not Thoraxian, sends
            // one expatriate to each qualifying major node of another Federation race.
            if (Month % 3 == 0 && this.Owner.State.CurrentAlliance == AllianceType.Federation && this.GetTotalAdultPopulation() > 10 && this.Owner.Type != RaceType.Thoraxian)
            {
                for (int k = 0; k < World.Instance.AllMetaMapNodes.Count; k++)
                {
                    MetaMapNode metaMapNode = World.Instance.AllMetaMapNodes[k];
                    // A target must be at or below its equilibrium population, at most 10%
                    // minorities, compatible with the sender (1 or more) and not Thoraxian, and
                    // the two races' attitudes toward each other must both be positive. A node of
                    // 100 with 10 minorities still qualifies, and one with 11 does not.
                    if (metaMapNode.TypeData.IsMajorDockableNode && metaMapNode.Owner != this.Owner && metaMapNode.Owner.State.CurrentAlliance == AllianceType.Federation && metaMapNode.GetTotalMinorityPopulation() * 10 <= metaMapNode.GetTotalPopulation(true) && metaMapNode.Owner.State.GetAttitude(this.Owner.Type) > 0 && this.Owner.State.GetAttitude(metaMapNode.Owner.Type) > 0 && metaMapNode.GetTotalPopulation(true) <= metaMapNode.GetEquilibriumPopulation() && this.Owner.State.GetCompatibilityFor(metaMapNode) >= 1f && metaMapNode.Owner.Type != RaceType.Thoraxian)
                    {
                        // The emigrant is taken from civilians first and from ground soldiers only
                        // when there are no civilians.
                        if (this.Population[ProfessionType.Civilians] > 0)
                        {
                            this.Population[ProfessionType.Civilians] -= 1;
                        }
                        else if (this.Population[ProfessionType.GroundSoldiers] > 0)
                        {
                            this.Population[ProfessionType.GroundSoldiers] -= 1;
                        }
                        metaMapNode.AddMinorityPopulation(this.Owner.Type, MinorityPopulationType.Expatriate, 1);
                    }
                }
            }
            // Natural births are suspended while a hive queen replacement is pending. That
            // countdown is handled later in this month, so births resume the month after it
            // reaches zero.
            if (this.MonthsUntilNextHiveQueen <= 0)
            {
                // Births are drawn as an integer and kept as a float so that action multipliers
                // can scale them. Each current action with a positive delta multiplies by 1 +
                // delta, so a delta of 1 doubles births.
                float births = (float)Configuration.PermanentRandom.NextInclus(this.GetMinimumBirthRate(this.Owner.Type), this.GetMaximumBirthRate(this.Owner.Type));
                for (int l = 0; l < state.CurrentActions.Count; l++)
                {
                    RaceAction raceAction = state.CurrentActions[l];
                    if (raceAction.TypeData.BirthRateMultiplierDelta > 0)
                    {
                        births *= (float)(1 + raceAction.TypeData.BirthRateMultiplierDelta);
                    }
                }
                // When the race is holding at equilibrium, births are capped by the room left. At
                // an equilibrium of 100 with 97 people, at most 3 are born, and with more than 100
                // people none are.
                if (state.EqulibriumConsequenceState == RaceStatus.StayingAtEquilibrium)
                {
                    int roomToEquilibrium = this.GetEquilibriumPopulation() - this.GetTotalPopulation(true);
                    if (roomToEquilibrium < 0)
                    {
                        roomToEquilibrium = 0;
                    }
                    if (births > (float)roomToEquilibrium)
                    {
                        births = (float)roomToEquilibrium;
                    }
                }
                if (births > 0f)
                {
                    // Rounded to the nearest whole child. Births are only ever added here, never
                    // subtracted.
                    this.Population[ProfessionType.Children] += Mathf.RoundToInt(births);
                }
                // Minority births happen only while minorities are under a tenth of the population
                // and the node is below equilibrium. Only expatriates and refugees reproduce.
                if (this.GetTotalMinorityPopulation() * 10 < this.GetTotalPopulation(true) && this.GetTotalPopulation(true) < this.GetEquilibriumPopulation())
                {
                    for (RaceType raceType3 = RaceType.Acutian; raceType3 < RaceType.Length; raceType3 += 1)
                    {
                        if (this.GetTotalMinorityPopulation(raceType3) > 0)
                        {
                            // One draw per minority race. Expatriates, if any exist, gain the full
                            // amount and refugees, if any exist, gain half. A draw of 5 adds 5
                            // expatriates and 2 refugees.
                            int minorityBirths = Configuration.PermanentRandom.NextInclus(this.GetMinimumBirthRate(raceType3), this.GetMaximumBirthRate(raceType3));
                            if (minorityBirths > 0)
                            {
                                if (this.MinorityPopulation[raceType3][MinorityPopulationType.Expatriate] > 0)
                                {
                                    int expatriateBirths = minorityBirths;
                                    if (expatriateBirths > 0)
                                    {
                                        this.MinorityPopulation[raceType3][MinorityPopulationType.Expatriate] += expatriateBirths;
                                    }
                                }
                                if (this.MinorityPopulation[raceType3][MinorityPopulationType.Refugee] > 0)
                                {
                                    int refugeeBirths = minorityBirths / 2;
                                    if (refugeeBirths > 0)
                                    {
                                        this.MinorityPopulation[raceType3][MinorityPopulationType.Refugee] += refugeeBirths;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            for (PlanetRawResourceType planetRawResourceType = PlanetRawResourceType.Cesium; planetRawResourceType < PlanetRawResourceType.Length; planetRawResourceType += 1)
            {
                this.ResourceStores[planetRawResourceType] += this.GetMonthlyDirectResourceIncome(planetRawResourceType);
            }
            // Cloning actions produce extra owner-race population. A cloning rate of 0.5 with a
            // birth-rate draw of 7 gives (int)3.5 = 3 clones. The result obeys the same
            // equilibrium cap as births.
            for (int m = 0; m < state.CurrentActions.Count; m++)
            {
                RaceAction raceAction2 = state.CurrentActions[m];
                if (raceAction2.TypeData.CloningRate > 0)
                {
                    int clones = (int)(raceAction2.TypeData.CloningRate * Configuration.PermanentRandom.NextInclus(this.GetMinimumBirthRate(this.Owner.Type), this.GetMaximumBirthRate(this.Owner.Type)));
                    if (state.EqulibriumConsequenceState == RaceStatus.StayingAtEquilibrium)
                    {
                        int roomForClones = this.GetEquilibriumPopulation() - this.GetTotalPopulation(true);
                        if (roomForClones < 0)
                        {
                            roomForClones = 0;
                        }
                        if (clones > roomForClones)
                        {
                            clones = roomForClones;
                        }
                    }
                    // Clones are added as children and matured in the same step, so they enter the
                    // working population this month.
                    if (clones > 0)
                    {
                        this.Population[ProfessionType.Children] += clones;
                        this.MatureThisManyChildren(clones);
                    }
                }
            }
            // Robotic owners have their whole population reassigned each month. Everyone is pooled
            // into children and then dealt out to each profession by its desired portion.
            if (this.Owner.IsRobotic)
            {
                int totalPopulation = this.GetTotalPopulation(false);
                for (ProfessionType professionType = ProfessionType.Children; professionType < ProfessionType.Length; professionType += 1)
                {
                    this.Population[professionType] = 0;
                }
                this.Population[ProfessionType.Children] = totalPopulation;
                for (ProfessionType professionType2 = ProfessionType.Children; professionType2 < ProfessionType.Length; professionType2 += 1)
                {
                    float desiredPortion = this.GetDesiredPortion(professionType2);
                    // Each profession gets the floor of total × portion, limited by what is left
                    // in the pool. With 10 people and portions of 0.55 and 0.35, the allocation is
                    // 5, then 3. The Children slot is visited too, but moving children into
                    // children changes nothing.
                    int assigned = Mathf.FloorToInt((float)totalPopulation * desiredPortion);
                    if (assigned > this.Population[ProfessionType.Children])
                    {
                        assigned = this.Population[ProfessionType.Children];
                    }
                    this.Population[ProfessionType.Children] -= assigned;
                    this.Population[professionType2] += assigned;
                }
                // People left in the pool after flooring, 2 in the example above, are matured
                // through the normal path rather than staying children.
                this.MatureThisManyChildren(this.Population[ProfessionType.Children]);
            }
            // Troop transports are stockpiled only while the owner is warlike or attacking someone
            // and wants ground soldiers. The base 10 per month is scaled by the race's
            // construction speed and the transport budget, so a 30% budget gives 15 at speed 1.
            if (this.Owner.State.CurrentState == RaceStatus.Warlike || this.Owner.State.GetIsAttackingAny())
            {
                if (this.Owner.DesiredGroundSoldierPercentage > 0f)
                {
                    float transports = 10f * state.TypeData.ConstructionSpeedMultiplier * (this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.PersonnelTransportConstruction) / 0.2f);
                    this.Stockpile[StockpileItemType.GroundSoldierTransports] += transports;
                }
            }
            // Actions that turn population into goods add adults × ratio × construction speed to
            // the produced item each month. 40 adults at a ratio of 0.05 and speed 1 add 2.
            for (int n = 0; n < state.CurrentActions.Count; n++)
            {
                RaceAction raceAction3 = state.CurrentActions[n];
                if (raceAction3.TypeData.UsesPopulationToProduce && raceAction3.TypeData.ProducesThis != StockpileItemType.None)
                {
                    float produced = (float)this.GetTotalAdultPopulation() * raceAction3.TypeData.ProducerToProductRatio * state.TypeData.ConstructionSpeedMultiplier;
                    this.Stockpile[raceAction3.TypeData.ProducesThis] += produced;
                }
            }
            // An informant is removed once the owner is outside the Federation and either in
            // internal war or warlike. The kill is recorded as a passive action against this node,
            // and the flag is cleared so it is logged only once.
            if (this._hasPlayerInformant && state.CurrentAlliance != AllianceType.Federation)
            {
                RaceStatus currentState = state.CurrentState;
                if (currentState == RaceStatus.InternalWar || currentState == RaceStatus.Warlike)
                {
                    RaceAction raceAction4 = RaceAction.Create(this.Owner.State, RaceActionType.KillInformant);
                    raceAction4.TargetNode = this;
                    raceAction4.RelatedRaceType = raceAction4.TargetNode.Owner.Type;
                    this.Owner.State.PassiveLogAction(raceAction4);
                    this._hasPlayerInformant = false;
                }
            }
            // Anti-Federation insurgents accrue only after the Federation has formed and for
            // owners not immune to it. The owner must also have no alliance, belong to an alliance
            // hostile to the player, or no pirate empire may exist.
            if (World.Instance.HasFederationFormed && !this.Owner.ImmuneToAFA && (this.Owner.State.CurrentAlliance == AllianceType.None || this.Owner.State.CurrentAlliance.GetData().IsHostileToPlayer || !World.Instance.PirateEmpireExists))
            {
                int insurgents = 0;
                if (this.Owner.State.Influence < 0)
                {
                    // Negative influence contributes |influence| / 10 and negative public order
                    // contributes |order| / 20, both by integer division. Influence -25 and order
                    // -45 give 2 + 2 = 4.
                    insurgents = this.Owner.State.Influence / -10;
                }
                if (this.GetRCIValue(RCIBarType.PublicOrder) < 0)
                {
                    insurgents += Mathf.FloorToInt((float)(this.GetRCIValue(RCIBarType.PublicOrder) / -20));
                }
                // A running event scales the total by its enrollment multiplier, rounded to
                // nearest. 4 under a 1.5 multiplier becomes 6.
                if (this.CurrentEvent != null)
                {
                    insurgents = Mathf.RoundToInt((float)insurgents * this.CurrentEvent.Type.GetData().AFAEnrollmentMultiplier);
                }
                // Every full ten demonstrators recruit one insurgent, and 25 demonstrators recruit
                // 2. Only the recruited count, 2 and not 20, is removed from demonstrators, and
                // only if any insurgents end up added.
                int demonstratorsRecruited = Mathf.FloorToInt(this.Stockpile[StockpileItemType.AntiFederationDemonstrators] / 10f);
                insurgents += demonstratorsRecruited;
                // The cap keeps the insurgent and demonstrator stockpiles at least one below the
                // population. A population of 50 with 5 demonstrators and 10 insurgents allows at
                // most 34 more.
                int maxInsurgents = Mathf.FloorToInt((float)this.GetTotalPopulation(false) - 1f - this.Stockpile[StockpileItemType.AntiFederationDemonstrators] - this.Stockpile[StockpileItemType.AntiFederationInsurgents]);
                if (maxInsurgents < 0)
                {
                    maxInsurgents = 0;
                }
                if (insurgents > maxInsurgents)
                {
                    insurgents = maxInsurgents;
                }
                if (insurgents > 0)
                {
                    this.Stockpile[StockpileItemType.AntiFederationInsurgents] += insurgents;
                    this.Stockpile[StockpileItemType.AntiFederationDemonstrators] -= demonstratorsRecruited;
                }
            }
            // Negative public order can cost a non-player ship in orbit one flotilla. The percent
            // chance is |order| / 4, so -40 gives 10% and -3 gives 0%.
            if (this.GetRCIValue(RCIBarType.PublicOrder) < 0)
            {
                int lossChance = this.GetRCIValue(RCIBarType.PublicOrder) / -4;
                if (Configuration.PermanentRandom.Next(0, 100) < lossChance)
                {
                    Armada randomNonPlayerShipInOrbit = this.GetRandomNonPlayerShipInOrbit();
                    if (randomNonPlayerShipInOrbit != null)
                    {
                        randomNonPlayerShipInOrbit.LoseFlotillas(1);
                    }
                }
            }
            // Below -50 public order, every other race's attitude toward the owner shifts by
            // (order + 50) / -15, floored. -80 gives 2. Orders from -51 to -64 give 0, which the
            // check below skips.
            if (this.GetRCIValue(RCIBarType.PublicOrder) < -50)
            {
                int attitudeShift = Mathf.FloorToInt((float)(this.GetRCIValue(RCIBarType.PublicOrder) + 50) / -15f);
                if (attitudeShift > 0)
                {
                    for (int raceIndex = 0; raceIndex < World.Instance.Races.Count; raceIndex++)
                    {
                        RaceState raceState = World.Instance.Races[raceIndex];
                        if (!(raceState.TypeData == this.Owner))
                        {
                            raceState.ShiftAttitude(this.Owner.Type, AttitudeFactorType.PoorPublicOrder, attitudeShift, false);
                        }
                    }
                }
            }
            // A trend stopper cancels any running trend and prevents a new one being picked this
            // month.
            if (this.GetHasTrendStopper())
            {
                this.TrendingRCIValue = RCIBarType.None;
                this.TrendingPositive = false;
                this.TrendRemainingMonths = 0;
            }
            else
            {
                if (this.TrendingRCIValue != RCIBarType.None)
                {
                    // The monthly step depends on how far the trending value already is from zero:
                    // under 5 → 1, under 25 → 3, under 50 → 5, under 75 → 7, otherwise 10.
                    int currentValue = Math.Abs(this.GetRCIValue(this.TrendingRCIValue));
                    int trendStep;
                    if (currentValue < 5)
                    {
                        trendStep = 1;
                    }
                    else if (currentValue < 25)
                    {
                        trendStep = 3;
                    }
                    else if (currentValue < 50)
                    {
                        trendStep = 5;
                    }
                    else if (currentValue < 75)
                    {
                        trendStep = 7;
                    }
                    else
                    {
                        trendStep = 10;
                    }
                    if (this.TrendingPositive)
                    {
                        // A positive trend doubles at most once, on the first researched tech that
                        // doubles this bar.
                        for (int techIndex = 0; techIndex < this.Owner.State.ResearchedTechs.Count; techIndex++)
                        {
                            TechType techType = this.Owner.State.ResearchedTechs[techIndex];
                            if (techType.GetData().DoublesPositiveTrends == this.TrendingRCIValue)
                            {
                                trendStep *= 2;
                                break;
                            }
                        }
                    }
                    if (!this.TrendingPositive)
                    {
                        // A negative trend can be halved once by a tech and once by a building,
                        // never below 1. A value of 30 gives step 5, a tech halves it to 2 and a
                        // building halves that to 1.
                        for (int techIndex2 = 0; techIndex2 < this.Owner.State.ResearchedTechs.Count; techIndex2++)
                        {
                            TechType techType2 = this.Owner.State.ResearchedTechs[techIndex2];
                            if (techType2.GetData().HalvesNegativeTrendsOfThis[this.TrendingRCIValue])
                            {
                                trendStep /= 2;
                                if (trendStep < 1)
                                {
                                    trendStep = 1;
                                }
                                break;
                            }
                        }
                        for (NodeBuildingType nodeBuildingType2 = NodeBuildingType.SolarShield; nodeBuildingType2 < NodeBuildingType.Length; nodeBuildingType2 += 1)
                        {
                            if (this.Buildings[nodeBuildingType2] > 0 && nodeBuildingType2.GetData().HalvesNegativeTrendsOfThis == this.TrendingRCIValue)
                            {
                                trendStep /= 2;
                                if (trendStep < 1)
                                {
                                    trendStep = 1;
                                }
                                break;
                            }
                        }
                    }
                    // Negative trends are applied as a negative shift of the same size.
                    if (!this.TrendingPositive)
                    {
                        trendStep = -trendStep;
                    }
                    this.ShiftRCIValue(this.TrendingRCIValue, trendStep, false);
                    bool trendEnded = false;
                    // A trend ends early when its bar reaches ±100. Otherwise it ends when its
                    // month counter runs out, and that month's step is still applied.
                    if (this.GetRCIValue(this.TrendingRCIValue) <= -100 || this.GetRCIValue(this.TrendingRCIValue) >= 100)
                    {
                        trendEnded = true;
                    }
                    else
                    {
                        this.TrendRemainingMonths--;
                        if (this.TrendRemainingMonths <= 0)
                        {
                            trendEnded = true;
                        }
                    }
                    if (trendEnded)
                    {
                        this.TrendingRCIValue = RCIBarType.None;
                        this.TrendingPositive = false;
                        this.TrendRemainingMonths = 0;
                    }
                }
                // When no trend is running, including one that just ended above, a new one is
                // picked this month from bars that are not immune in both directions. With no
                // eligible bar, none starts.
                if (this.TrendingRCIValue == RCIBarType.None)
                {
                    List<RCIBarType> list = new List<RCIBarType>();
                    for (RCIBarType rcibarType = RCIBarType.Economic; rcibarType < RCIBarType.Length; rcibarType += 1)
                    {
                        if (this.GetImmuneToRCINegative(rcibarType) && this.GetImmuneToRCIPositive(rcibarType))
                        {
                            continue;
                        }
                        list.Add(rcibarType);
                    }
                    if (list.Count > 0)
                    {
                        RCIBarType rcibarType2 = list[Configuration.PermanentRandom.Next(0, list.Count)];
                        // The direction is forced when the bar is immune to one direction and is a
                        // coin flip when it is immune to neither.
                        bool bNegative;
                        if (this.GetImmuneToRCINegative(rcibarType2))
                        {
                            bNegative = true;
                        }
                        else if (this.GetImmuneToRCIPositive(rcibarType2))
                        {
                            bNegative = false;
                        }
                        else
                        {
                            bNegative = Configuration.PermanentRandom.NextBool();
                        }
                        this.ImmediatelyChangeRCITrend(rcibarType2, bNegative, false);
                    }
                }
            }
            // An active disease runs its own monthly logic against this node.
            if (this.CurrentDisease != DiseaseType.None)
            {
                this.CurrentDisease.GetData().DoDiseaseMonthLogic(this, Month);
            }
            // While a hive queen reigns, her mood-swing counter ticks down, and the mood-swing
            // logic runs when it reaches zero.
            if (this.HiveQueen != null)
            {
                this.HiveQueenMonthsUntilNextMoodSwing--;
                if (this.HiveQueenMonthsUntilNextMoodSwing <= 0)
                {
                    this.DoHiveQueenMoodSwingLogic(false);
                }
            }
            // During a hive queen interregnum the owner's attitude toward every other race shifts
            // by 2 each month. The countdown then decrements, and the new queen is installed on
            // the month it reaches zero.
            if (this.MonthsUntilNextHiveQueen > 0)
            {
                World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
                {
                    if (race == this.Owner.State)
                    {
                        return;
                    }
                    this.Owner.State.ShiftAttitude(race.TypeData.Type, AttitudeFactorType.TheQueenIsDead, 2, false);
                });
                this.MonthsUntilNextHiveQueen--;
                if (this.MonthsUntilNextHiveQueen <= 0)
                {
                    this.DoHiveQueenInstallationLogic();
                }
            }
            // Peltian nodes bank a third of positive influence as voting proxies each month, with
            // fractions kept. Influence 10 adds about 3.33, and zero or negative adds nothing.
            if (this.Owner.Type == RaceType.Peltian)
            {
                int influence = this.Owner.State.Influence;
                if (influence > 0)
                {
                    this.PeltianVotingProxies += influence / 3f;
                }
            }
            // A spokespeltian whose death month has arrived dies and is replaced in the same
            // month, so the office is not left empty.
            if (this.Spokespeltian != null && this.Spokespeltian.SolarMonthWillDieOn <= World.Instance.SolarMonths)
            {
                this.DoSpokespeltianDeathLogic();
                this.DoSpokespeltianInstallationLogic();
            }
            // A regent past the death month is logged as dying of old age, then removed and
            // replaced immediately, as with the spokespeltian.
            if (this.BoarineRegent != null && this.BoarineRegent.SolarMonthWillDieOn <= World.Instance.SolarMonths)
            {
                RaceAction raceAction5 = RaceAction.Create(this.Owner.State, RaceActionType.BoarineRegentDiesFromOldAge);
                raceAction5.TargetNode = this;
                raceAction5.RelatedRaceType = raceAction5.TargetNode.Owner.Type;
                this.Owner.State.PassiveLogAction(raceAction5);
                this.DoBoarineRegentDeathLogic(false, false);
                this.DoBoarineRegentInstallationLogic();
            }
            // Warlords are checked every ninth month. The death chance is 1%, or 30% during
            // internal war. A death hits the prime warlord 10% of the time, and otherwise the
            // first or second non-prime with equal odds.
            if (this.BurlustWarlords.Count > 0 && Month % 9 == 0)
            {
                int deathChance = 1;
                if (this.Owner.State.CurrentState == RaceStatus.InternalWar)
                {
                    deathChance = 30;
                }
                if (Configuration.PermanentRandom.Next(0, 100) < deathChance)
                {
                    if (Configuration.PermanentRandom.Next(0, 100) < 10)
                    {
                        this.DoBurlustWarlordDeathLogic(this.GetPrimeBurlustWarlord(), false, false, false);
                    }
                    else if (Configuration.PermanentRandom.NextBool())
                    {
                        this.DoBurlustWarlordDeathLogic(this.GetFirstNonPrimeBurlustWarlord(), false, false, false);
                    }
                    else
                    {
                        this.DoBurlustWarlordDeathLogic(this.GetSecondNonPrimeBurlustWarlord(), false, false, false);
                    }
                }
            }
            // A pending industry quorum counts down and fires on the month it reaches zero. A
            // counter already at zero stays idle.
            if (this.MonthsUntilNextAcutianIndustryQuorum > 0)
            {
                this.MonthsUntilNextAcutianIndustryQuorum--;
                if (this.MonthsUntilNextAcutianIndustryQuorum <= 0)
                {
                    this.DoAcutianIndustryQuorum();
                }
            }
            // Construction progress combines the race's manufacturing multiplier, a compatibility
            // factor and the building budget. For example, 1.2 × 0.5 × (0.3 / 0.2) = 0.9 months of
            // progress per month.
            float buildingConstructionRate = World.Instance.GetManufacturingMultiplier(this.Owner.State.ResearchedTechs, this.Owner.Type) * this.Owner.State.GetQuarterCompatibilityFor(this) * (this.GetEffectiveBudgetPercentage(PlanetaryBudgetCategory.BuildingConstruction) / 0.2f);
            if (buildingConstructionRate > 0f)
            {
                // Normal and extra projects count down from the same rate. A finished building is
                // granted only if it is still valid for this node when completed, and otherwise
                // the work is lost.
                if (this.NormalConstructionProjectMonthsRemaining > 0f)
                {
                    this.NormalConstructionProjectMonthsRemaining -= buildingConstructionRate;
                    if (this.NormalConstructionProjectMonthsRemaining <= 0f && this.NormalConstructionProjectType.GetData().GetIsValidFor(this, true, false))
                    {
                        this.Buildings[this.NormalConstructionProjectType]++;
                        RacialBleat racialBleat = RacialBleat.Create(BleatType.ConstructionCompleteOnPlanet, this.Owner.Type, this);
                        racialBleat.RelatedBuildingType = this.NormalConstructionProjectType;
                        World.Instance.AddNewBleat(racialBleat);
                    }
                }
                // Normal construction keeps going: once done, or when idle, a new random buildable
                // project is chosen with its AI build time. When nothing is buildable the type
                // stays None and the timer stays at zero until a later month.
                if (this.NormalConstructionProjectMonthsRemaining <= 0f)
                {
                    this.NormalConstructionProjectType = this.GetRandomBuildableBuilding(true);
                    if (this.NormalConstructionProjectType != NodeBuildingType.None)
                    {
                        this.NormalConstructionProjectMonthsRemaining = (float)this.NormalConstructionProjectType.GetData().MonthsToBuild_AI;
                    }
                }
                if (this.ExtraConstructionProjectMonthsRemaining > 0f)
                {
                    this.ExtraConstructionProjectMonthsRemaining -= buildingConstructionRate;
                    if (this.ExtraConstructionProjectMonthsRemaining <= 0f && this.ExtraConstructionProjectType.GetData().GetIsValidFor(this, true, false))
                    {
                        this.Buildings[this.ExtraConstructionProjectType]++;
                        RacialBleat racialBleat2 = RacialBleat.Create(BleatType.ConstructionCompleteOnPlanet, this.Owner.Type, this);
                        racialBleat2.RelatedBuildingType = this.ExtraConstructionProjectType;
                        World.Instance.AddNewBleat(racialBleat2);
                    }
                }
                // Extra projects are not replaced; once finished, the slot is simply cleared.
                if (this.ExtraConstructionProjectMonthsRemaining <= 0f)
                {
                    this.ExtraConstructionProjectType = NodeBuildingType.None;
                }
            }
            // For each resource, stored amounts buy a building if one is affordable. Failing that,
            // they buy the lowest-level related tech. Either purchase deducts its cost, clamped so
            // stores never drop below zero.
            for (PlanetRawResourceType planetRawResourceType2 = PlanetRawResourceType.Cesium; planetRawResourceType2 < PlanetRawResourceType.Length; planetRawResourceType2 += 1)
            {
                NodeBuildingType randomBuyableBuildingForAI = this.GetRandomBuyableBuildingForAI(planetRawResourceType2);
                if (randomBuyableBuildingForAI != NodeBuildingType.None)
                {
                    this.Buildings[randomBuyableBuildingForAI]++;
                    this.ResourceStores[planetRawResourceType2] -= randomBuyableBuildingForAI.GetData().ResourceCountRequiredForPaidConstruction_AI;
                    if (this.ResourceStores[planetRawResourceType2] < 0f)
                    {
                        this.ResourceStores[planetRawResourceType2] = 0;
                    }
                    RacialBleat racialBleat3 = RacialBleat.Create(BleatType.ConstructionCompleteOnPlanet, this.Owner.Type, this);
                    racialBleat3.RelatedBuildingType = randomBuyableBuildingForAI;
                    World.Instance.AddNewBleat(racialBleat3);
                }
                else
                {
                    int techCost;
                    // techCost is filled by the lookup and charged only when a tech is actually
                    // returned. The unlock is logged as a passive research action before it is
                    // applied.
                    TechType randomBuyableLowestLevelBuildingRelatedTechForAI = this.GetRandomBuyableLowestLevelBuildingRelatedTechForAI(planetRawResourceType2, out techCost);
                    if (randomBuyableLowestLevelBuildingRelatedTechForAI != TechType.None)
                    {
                        RaceAction raceAction6 = RaceAction.Create(this.Owner.State, RaceActionType.TechnologyHasBeenResearched);
                        raceAction6.RelatedTechType = randomBuyableLowestLevelBuildingRelatedTechForAI;
                        this.Owner.State.PassiveLogAction(raceAction6);
                        this.Owner.State.UnlockTech(randomBuyableLowestLevelBuildingRelatedTechForAI);
                        this.ResourceStores[planetRawResourceType2] -= techCost;
                        if (this.ResourceStores[planetRawResourceType2] < 0f)
                        {
                            this.ResourceStores[planetRawResourceType2] = 0;
                        }
                    }
                }
            }
            // Acutian nodes run a separate industrial build queue. Its rate omits the budget
            // factor, so it progresses even with no construction budget.
            if (this.Owner.Type == RaceType.Acutian)
            {
                float acutianConstructionRate = World.Instance.GetManufacturingMultiplier(this.Owner.State.ResearchedTechs, this.Owner.Type) * this.Owner.State.GetQuarterCompatibilityFor(this);
                if (acutianConstructionRate > 0f)
                {
                    if (this.NormalAcutianIndustrialBuildingMonthsRemaining > 0f)
                    {
                        this.NormalAcutianIndustrialBuildingMonthsRemaining -= acutianConstructionRate;
                        if (this.NormalAcutianIndustrialBuildingMonthsRemaining <= 0f)
                        {
                            this.Buildings[this.NormalAcutianIndustrialBuildingUnderConstruction]++;
                            RacialBleat racialBleat4 = RacialBleat.Create(BleatType.ConstructionCompleteOnPlanet, this.Owner.Type, this);
                            racialBleat4.RelatedBuildingType = this.NormalAcutianIndustrialBuildingUnderConstruction;
                            World.Instance.AddNewBleat(racialBleat4);
                        }
                    }
                    if (this.NormalAcutianIndustrialBuildingMonthsRemaining <= 0f)
                    {
                        // A new industrial building takes 1 + industry value / 3 months, so a
                        // related industry value of 6 means 3 months at a rate of 1. A None choice
                        // leaves the queue idle.
                        this.NormalAcutianIndustrialBuildingUnderConstruction = this.GetAcutianIndustryBuildingToBuild();
                        if (this.NormalAcutianIndustrialBuildingUnderConstruction != NodeBuildingType.None)
                        {
                            this.NormalAcutianIndustrialBuildingMonthsRemaining = 1f + this.GetAcutianIndustryValue(this.NormalAcutianIndustrialBuildingUnderConstruction.GetData().RelatedAcutianIndustry) / 3f;
                        }
                    }
                    if (this.ExtraAcutianIndustrialBuildingMonthsRemaining > 0f)
                    {
                        this.ExtraAcutianIndustrialBuildingMonthsRemaining -= acutianConstructionRate;
                        if (this.ExtraAcutianIndustrialBuildingMonthsRemaining <= 0f)
                        {
                            this.Buildings[this.ExtraAcutianIndustrialBuildingUnderConstruction]++;
                            RacialBleat racialBleat5 = RacialBleat.Create(BleatType.ConstructionCompleteOnPlanet, this.Owner.Type, this);
                            racialBleat5.RelatedBuildingType = this.ExtraAcutianIndustrialBuildingUnderConstruction;
                            World.Instance.AddNewBleat(racialBleat5);
                        }
                    }
                    if (this.ExtraAcutianIndustrialBuildingMonthsRemaining <= 0f)
                    {
                        this.ExtraAcutianIndustrialBuildingUnderConstruction = NodeBuildingType.None;
                    }
                }
            }
            // Probes from any race that can no longer legally spy on this node are cleared. Each
            // one is re-sent by its owning race to a random valid target, so the probe count is
            // kept.
            for (RaceType raceType4 = RaceType.Acutian; raceType4 < RaceType.Length; raceType4 += 1)
            {
                int probes = this.SpyProbesByRace[raceType4];
                if (probes > 0 && !this.GetIsValidSpyTarget(raceType4))
                {
                    this.SpyProbesByRace[raceType4] = 0;
                    for (int probeIndex = 0; probeIndex < probes; probeIndex++)
                    {
                        raceType4.GetData().State.SendSpyProbeToRandomValidTarget();
                    }
                }
            }
            if (!this.Owner.IsNotPiratical)
            {
                int publicOrder = this.RCIValues[RCIBarType.PublicOrder];
                if (publicOrder < 0)
                {
                    // Negative order yields smugglers: order -300 with multiplier 1 gives 0.1 per
                    // month.
                    this.Stockpile[StockpileItemType.PrecursorArtifact] += (float)(-publicOrder) * this.Owner.SmugglerProductionMultiplier / 3000f;
                }
            }
            // The budget is re-planned only after every budget-scaled rate has used this month's
            // shares, so the new shares first take effect next month.
            this.ReevaluateBudget(Month);
            // The regent's priority is the first match in order: low wellbeing → Defense; negative
            // medical, or population under half of equilibrium → Population; negative economy →
            // Economy; negative public order → Infighting; otherwise SolarUnity.
            if (this.BoarineRegent != null)
            {
                if (this.GetWellbeingMultiplier() < 0.5f)
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Defense;
                }
                else if (this.GetRCIValue(RCIBarType.Medical) < 0)
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Population;
                }
                else if (this.GetTotalPopulation(true) * 2 < this.GetEquilibriumPopulation())
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Population;
                }
                else if (this.GetRCIValue(RCIBarType.Economic) < 0)
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Economy;
                }
                else if (this.GetRCIValue(RCIBarType.PublicOrder) < 0)
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.Infighting;
                }
                else
                {
                    this.BoarineRegent.BoarinePriority = BoarineRegentPriority.SolarUnity;
                }
            }
            // Prisoners and resistance fighters of a race are all released into that race's
            // refugees once the owner and that race both hold non-negative attitudes toward each
            // other.
            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData == this.Owner)
                {
                    return;
                }
                int captives = this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] + this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter];
                if (captives <= 0)
                {
                    return;
                }
                if (this.Owner.State.GetAttitude(race.TypeData.Type) < 0)
                {
                    return;
                }
                if (race.GetAttitude(this.Owner.Type) < 0)
                {
                    return;
                }
                this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] = 0;
                this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter] = 0;
                this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] += captives;
            });
            // Radicalization: a refugee, or an expatriate if no refugees remain, becomes a
            // resistance fighter with a percent chance equal to how negative that race's attitude
            // toward the owner is. Attitude -30 gives 30%. Andor minorities never radicalize.
            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData == this.Owner)
                {
                    return;
                }
                if (race.TypeData.Type == RaceType.Andor)
                {
                    return;
                }
                if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] <= 0 && this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate] <= 0)
                {
                    return;
                }
                int attitude = race.GetAttitude(this.Owner.Type);
                if (attitude >= 0)
                {
                    return;
                }
                if (Configuration.PermanentRandom.Next(0, 100) >= -attitude)
                {
                    return;
                }
                if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] > 0)
                {
                    this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] -= 1;
                }
                else
                {
                    this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate] -= 1;
                }
                this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter] += 1;
            });
            // An owner that is not Andor imprisons one minority member per race with a percent
            // chance equal to its own negative attitude toward that race, taking refugees before
            // expatriates.
            if (this.Owner.Type != RaceType.Andor)
            {
                World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
                {
                    if (race.TypeData == this.Owner)
                    {
                        return;
                    }
                    if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] <= 0 && this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate] <= 0)
                    {
                        return;
                    }
                    int attitude = this.Owner.State.GetAttitude(race.TypeData.Type);
                    if (attitude >= 0)
                    {
                        return;
                    }
                    if (Configuration.PermanentRandom.Next(0, 100) >= -attitude)
                    {
                        return;
                    }
                    if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] > 0)
                    {
                        this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Refugee] -= 1;
                    }
                    else
                    {
                        this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Expatriate] -= 1;
                    }
                    this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] += 1;
                });
            }
            // Each race with prisoners here gets one escape roll and then, if prisoners remain,
            // one death roll, both out of 1000 and using that race's own chances.
            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData == this.Owner)
                {
                    return;
                }
                if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] <= 0)
                {
                    return;
                }
                if (Configuration.PermanentRandom.Next(0, 1000) < race.TypeData.ChanceOutOf1000OfPOWEscape)
                {
                    this.DoOnePOWEscape(race.TypeData.Type);
                }
                if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.Prisoner] <= 0)
                {
                    return;
                }
                if (Configuration.PermanentRandom.Next(0, 1000) < race.TypeData.ChanceOutOf1000OfPOWDying)
                {
                    this.DoOnePOWDeath(race.TypeData.Type);
                }
            });
            // Suppression removes at most one fighter per race per month. The chance is 1%,
            // doubled to 2% for Acutian or Burlust owners and quadrupled to 4% for Thoraxian
            // owners.
            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData == this.Owner)
                {
                    return;
                }
                if (this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter] <= 0)
                {
                    return;
                }
                int suppressionChance = 1;
                RaceType type = this.Owner.Type;
                if (type == RaceType.Acutian || type == RaceType.Burlust)
                {
                    suppressionChance *= 2;
                }
                else if (type == RaceType.Thoraxian)
                {
                    suppressionChance *= 4;
                }
                if (Configuration.PermanentRandom.Next(0, 100) >= suppressionChance)
                {
                    return;
                }
                this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter] -= 1;
            });
            // The fighter strength of all races is summed with the same owner-based weights as
            // suppression. The race with the highest weighted strength among those with at least
            // 30 raw fighters is the one that would take the planet.
            int counter = 0;
            RaceType largestResistanceRace = RaceType.None;
            int largestResistanceRacePower = 0;
            World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
            {
                if (race.TypeData == this.Owner)
                {
                    return;
                }
                int fighters = this.MinorityPopulation[race.TypeData.Type][MinorityPopulationType.ResistanceFighter];
                if (fighters <= 0)
                {
                    return;
                }
                int fighterPower = fighters;
                RaceType type = this.Owner.Type;
                if (type == RaceType.Acutian || type == RaceType.Burlust)
                {
                    fighterPower *= 2;
                }
                else if (type == RaceType.Thoraxian)
                {
                    fighterPower *= 4;
                }
                counter += fighterPower;
                if (fighters >= 30 && fighterPower > largestResistanceRacePower)
                {
                    largestResistanceRacePower = fighterPower;
                    largestResistanceRace = race.TypeData.Type;
                }
            });
            if (counter > 0)
            {
                int remainingPopulation = this.GetTotalPopulation(false);
                bool resistanceTooWeak = false;
                // These rows forbid a kill when weak resistance faces a tiny population. Strength
                // 12 against 3 people is blocked. With 1 person or fewer, the kill proceeds only
                // when strength reaches 30 and some race has 30 or more fighters, so the new owner
                // below is a real race.
                if (counter < 5 && remainingPopulation <= 10)
                {
                    resistanceTooWeak = true;
                }
                else if (counter < 10 && remainingPopulation <= 5)
                {
                    resistanceTooWeak = true;
                }
                else if (counter < 15 && remainingPopulation <= 3)
                {
                    resistanceTooWeak = true;
                }
                else if (counter < 20 && remainingPopulation <= 2)
                {
                    resistanceTooWeak = true;
                }
                else if ((counter < 30 || largestResistanceRace == RaceType.None) && remainingPopulation <= 1)
                {
                    resistanceTooWeak = true;
                }
                // Otherwise a kill happens with a percent chance equal to the strength, which is
                // certain from 100 upward.
                if (!resistanceTooWeak && Configuration.PermanentRandom.Next(0, 100) < counter)
                {
                    this.KillPopulation(1, true, true, false, false);
                    // When the kill empties the planet, the loss is logged for the owner and the
                    // recapture for the largest resistance race, and the planet switches to that
                    // race.
                    if (this.GetTotalPopulation(false) <= 0)
                    {
                        RaceAction raceAction7 = RaceAction.Create(this.Owner.State, RaceActionType.LostPlanetToResistanceFighters);
                        raceAction7.TargetNode = this;
                        raceAction7.RelatedRaceType = largestResistanceRace;
                        this.Owner.State.PassiveLogAction(raceAction7);
                        raceAction7 = RaceAction.Create(largestResistanceRace.GetData().State, RaceActionType.RecapturedPlanetViaResistanceFighters);
                        raceAction7.TargetNode = this;
                        raceAction7.RelatedRaceType = this.Owner.Type;
                        largestResistanceRace.GetData().State.PassiveLogAction(raceAction7);
                        this.SwitchOwnerTo(largestResistanceRace);
                    }
                }
            }
            // Nine solar months after the last ground invasion, captives belonging to the owning
            // race are all released.
            if (World.Instance.SolarMonths - this.SolarDateOfLastGroundInvasion >= 9.0)
            {
                this.FreeAllPrisonersAndResistanceFightersOfTheOwningRace();
            }
        }
        // Events run for every node type. The remaining duration decrements after the event's own
        // monthly logic, and the event ends in the month it reaches zero.
        if (this.CurrentEvent != null)
        {
            this.CurrentEvent.DoEventMonthLogic(this, Month);
            this.CurrentEvent.CurrentEventRemainingDuration--;
            if (this.CurrentEvent.CurrentEventRemainingDuration <= 0)
            {
                this.EndCurrentEvent(true);
            }
        }
        // Each timed effect loses one month and stops at zero rather than going negative.
        if (this.HasDoubledShipConstructionRateForXMonths > 0)
        {
            this.HasDoubledShipConstructionRateForXMonths--;
        }
        if (this.ShipConstructionSpeedQuarteredForXMonths > 0)
        {
            this.ShipConstructionSpeedQuarteredForXMonths--;
        }
        if (this.AllShipProductionShutDownForXMonths > 0)
        {
            this.AllShipProductionShutDownForXMonths--;
        }
        if (this.BirthRateDoubledForXMonths > 0)
        {
            this.BirthRateDoubledForXMonths--;
        }
        // Expired modifiers are removed in place. The index steps back after each removal so the
        // element that shifts into that slot is checked too.
        for (int modifierIndex = 0; modifierIndex < this.Modifiers.Count; modifierIndex++)
        {
            this.Modifiers[modifierIndex].RemainingMonths--;
            if (this.Modifiers[modifierIndex].RemainingMonths <= 0)
            {
                this.Modifiers.RemoveAt(modifierIndex--);
            }
        }
    }
}
