using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;

//the group which this rule originally came from
public class AllegianceRule
{
    public readonly AllegianceRuleGroup Source;

    //the group of alliegances which is evaluated by the rule
    public readonly AllegianceRuleGroup Target;

    //what the rule will result in when any entity matching its target group attempts to hit an entity
    public readonly AllegianceRuleResult Result;

    public AllegianceRule(AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result)
    {
        this.Source = Source;
        this.Target = Target;
        this.Result = Result;
    }
}

//an enumindexedarray cast against SideScenarioFlag
public class ZenmevelEnumIndexedArray_SideScenarioFlag<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_SideScenarioFlag(SideScenarioFlag Length)
    {
        // The array holds exactly Length slots, so any key from 0 to Length minus 1 is valid;
        // indexing with Length itself or a negative value throws IndexOutOfRangeException.
        this.internalArray = new T[(int)Length];
    }

    public T this[SideScenarioFlag key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


// a rule determining the changing of scenario flags from privy campaign to normal scenario play
public class SideFlagRule
{
    /// <summary>
    /// If any entities of this type matches the group, this rule applies
    /// </summary>
    public readonly AllegianceRuleGroup Target;

    /// <summary>
    /// the flag applicable to this rule
    /// </summary>
    public readonly SideScenarioFlag Flag;
    
    /// <summary>
    /// the result of the above rule
    /// </summary>
    public readonly bool Result;


    public SideFlagRule(AllegianceRuleGroup Target, SideScenarioFlag Flag, bool Result)
    {
        this.Target = Target;
        this.Flag = Flag;
        this.Result = Result;
    }
}

public static class ScenarioConditionTypeExtensionMethods
{
    public static ScenarioConditionTypeData GetData(this ScenarioConditionType Type)
    {
        // Valid only after Initialize has run; before that every slot is null.
        return ScenarioConditionTypeData.Lookup[(int)Type];
    }
}

public class ZenmevelEnumIndexedArray_ScenarioConditionType<T>
{
    private readonly T[] internalArray;

    /// <summary>
    /// Slots start at default(T), null for reference types, until they are assigned.
    /// </summary>
    public ZenmevelEnumIndexedArray_ScenarioConditionType(ScenarioConditionType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[ScenarioConditionType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}

public class ScenarioConditionTypeData
{
    public readonly ScenarioConditionType Type;

    public ScenarioConditionTypeData(ScenarioConditionType Type)
    {
        this.Type = Type;
        switch (this.Type)
        {
            case ScenarioConditionType.None: break;
            case ScenarioConditionType.Length: break;
        }
    }

    public static ScenarioConditionTypeData[] Lookup = new ScenarioConditionTypeData[10];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // Guards against a second run, which would rebuild Lookup and replace entries that callers
        // may already hold.
        if (HasInitialized)
            return;
        HasInitialized = true;

        // The loop starts at the first real condition type, so slots before it, such as None, stay
        // null and GetData returns null for them.
        for (ScenarioConditionType type = ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral;
            type < ScenarioConditionType.Length; type++)
            Lookup[(int)type] = new ScenarioConditionTypeData(type);
    }

    //nothing further to put in here
    public void PreloadAllImages()
    {
    }
}


public class ScenarioCondition
{
    public ScenarioConditionType Type;
    public ShipType[] RelatedShipTypes;
    private ScenarioCondition()
    {
    }
    /// <summary>
    /// Creating through here leaves RelatedShipTypes unset, so type-based conditions match no ship
    /// until it is filled.
    /// </summary>
    public static ScenarioCondition Create(ScenarioConditionType Type)
    {
        ScenarioCondition condition = new ScenarioCondition();
        condition.Type = Type;
        return condition;
    }

    public bool GetIsFulfilled()
    {
        // Uses this instance's own RelatedShipTypes, which stays null unless the caller assigns it
        // after Create.
        return ScenarioCondition.GetIsFulfilled(this.Type, this.RelatedShipTypes);
    }

    //a lot of scenarios don't have any other ships left to contend with, so they use this condition to trigger combat end
    //note that the scenario must have completely destroyed all fleets and squadrons first, or it won't trigger
    //it's actually not great programming to put logic like this into the condition Type.. but I didn't want to rewrite the mission class
    public static bool GetIsFulfilled(ScenarioConditionType Type, params ShipType[] RelatedShipTypes)
    {
        switch (Type)
        {
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
            case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                CombatSide relatedSide;
                // Set only by the main-ships-only types; it both narrows the ship filter and turns
                // off the spawner check.
                bool onlyMustBeMainRemainingType = false;
                switch (Type)
                {
                    case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral:
                    case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                        relatedSide = World.Instance.CurrentCombat.GetPlayerSide();
                        break;
                    case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral:
                    case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                        relatedSide = World.Instance.CurrentCombat.GetPlayerSide();
                        onlyMustBeMainRemainingType = true;
                        break;
                    case ScenarioConditionType.AbsenceOfEnemiesToFirstShipOfType:
                        // If no ship of the related types exists, relatedSide stays null and the
                        // enemy check is skipped, so this type alone then never reports fulfilled.
                        relatedSide = ScenarioCondition.GetRelatedShip(RelatedShipTypes)?.Side;
                        break;
                    default: relatedSide = null; break;
                }
                // A null side skips the search and falls through to the withdrawal check.
                if (relatedSide != null)
                {
                    bool foundOne = false;
                    // A ship counts as a remaining enemy only if it passes every filter below; any
                    // single match keeps the condition unfulfilled, so each early "return false"
                    // excuses that ship from blocking the win.
                    if (World.Instance.CurrentCombat.GetFirstShipMatching(delegate(Ship ship)
                    {
                        // Ships with a seeding frequency above zero never block the win, however
                        // many of them are alive.
                        if (ship.Design.TypeData.TurretWithSeedingFrequency > 0)
                            return false;
                        if (!ship.Side.GetIsHostileTowards(relatedSide))
                            return false;
                        if (ship.Design.TypeData.PlayerNeverAutoTargets)
                            return false;
                        if (onlyMustBeMainRemainingType && !ship.Design.TypeData.IsConsideredMainEnemyShipForKillAllPurposes)
                            return false;
                        // A ship that can never be destroyed blocks the win only while it still
                        // carries at least one squadron with a count above zero; otherwise the
                        // player could never clear it.
                        if (ship.Design.TypeData.ImmuneToAllDamage)
                        {
                            //if the ship can't die at all, we need extra checks
                            if (ship.Design.TypeData.InstantlyDeploysSquadrons)
                                return false; //don't include levelers
                            //level if it has fighters though
                            bool foundSquadOnThatShip = false;
                            for (int i = 0; i < ship.Squadrons.Count; i++)
                            {
                                Squadron squad = ship.Squadrons[i];
                                if (squad.CurrentCount <= 0)
                                    continue;
                                // One squadron with a count above zero is enough, so the loop
                                // stops at the first one.
                                foundSquadOnThatShip = true;
                                break;
                            }
                            if (!foundSquadOnThatShip)
                                return false; //stops invincible non-squad burnt-out ships (and there are some) from preventing the win
                                              //that the player deserves
                        }
                        // A ship that passes every filter blocks the win.
                        return true;
                    }) != null)
                        foundOne = true;
                    // Spawners are checked only when no blocking ship was found and the condition
                    // is not the main-ships-only kind; main-only conditions ignore hostile
                    // spawners entirely.
                    if (!foundOne && !onlyMustBeMainRemainingType)
                        //gotta check spawners too, otherwise when the player has squads alive but pursues to no effect, things never end
                        relatedSide.DoForSpawnersThatAreHostileToMe(delegate(Ship ship)
                        {
                            // Once one spawner with live fighters has been found, the remaining
                            // spawners are skipped, because the result can no longer change.
                            if (foundOne) return;
                            if (ship.Design.TypeData.InstantlyDeploysSquadrons)
                                return; //don't include levelers
                            //level if it has fighters though
                            for (int i = 0; i < ship.Squadrons.Count; i++)
                            {
                                Squadron squad = ship.Squadrons[i];
                                if (squad.CurrentCount <= 0)
                                    continue;
                                foundOne = true;
                                break;
                            }
                            return;
                        });
                    // Reaching this point with foundOne still false means neither a blocking ship
                    // nor a spawner with fighters exists on the hostile side.
                    if (!foundOne)
                        return true;
                }
                break;
            case ScenarioConditionType.AbsenceOfShipType:
                Ship abs = ScenarioCondition.GetRelatedShip(RelatedShipTypes);
                // Fulfilled when no ship of any listed type is present. An empty or null type list
                // matches no ship, so that also counts as fulfilled.
                if (abs == null)
                    return true;
                break;
            case ScenarioConditionType.FirstShipOfTypeIsCaptured:
                Ship cap = ScenarioCondition.GetRelatedShip(RelatedShipTypes);
                // With no ship of the listed types present, the capture condition stays
                // unfulfilled rather than erroring.
                if (cap == null)
                    break;
                if (cap.IsCaptured)
                    return true;
                break;
            case ScenarioConditionType.DeliveriesMade:
                // A single delivery is enough to fulfil this condition.
                if (World.Instance.CurrentCombat.DeliveriesMade > 0)
                    return true;
                break;
        }

        // This second switch is reached only when the first found nothing fulfilled. The two
        // _OrPlayerWithdrew types therefore succeed on either a cleared field or a finished
        // withdrawal.
        switch (Type)
        {
            case ScenarioConditionType.PlayerWithdrew:
            case ScenarioConditionType.AbsolutelyOnlyShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
            case ScenarioConditionType.OnlyMainShipsRemainingAreAlliedOrNeutral_OrPlayerWithdrew:
                // Starting to withdraw is not enough; the countdown must also have reached zero or
                // below.
                if (World.Instance.CurrentCombat.IsPlayerWithdrawing &&
                    World.Instance.CurrentCombat.SecondsLeftUntilWithdrawSuccessful <= 0)
                    return true;
                break;
        }

        return false;
    }

    private static Ship GetRelatedShip(ShipType[] RelatedShipTypes)
    {
        // Returns the first ship the combat yields whose type is in the list, or null if none
        // matches; which ship is "first" follows the combat's own ordering.
        Ship ship = World.Instance.CurrentCombat.GetFirstShipMatching(delegate(Ship ship2)
        {
            if (ZenmevelArrayMethods.Contains<ShipType>(RelatedShipTypes, ship2.Design.TypeData.Type) == false)
                return false;
            return true;
        });
        return ship;
    }
}

public class ConductTypeData
{
    public ConductType Type;
    public string Name;
    public string Description;
    public Expansion RequiredExpansion
    ; //no conducts require any expansions right now -- freebie conducts!

    public ConductTypeData(ConductType Type)
    {
        this.Type = Type;
        switch (this.Type)
        {
            case ConductType.None: break;
            case ConductType.Length: break;
            case ConductType.GhostMode:
                // Localisation keys are built from the enum name, so renaming an enum member also
                // requires renaming its "Conduct_Name_" and "Conduct_Desc_" keys.
                this.Name = Language.Current.GetValue("Conduct_Name_" + this.Type);
                this.Description = Language.Current.GetValue("Conduct_Desc_" + this.Type);
                break;
            // Every conduct type between GhostMode and Length needs its own case here; any
            // unhandled value throws during Initialize.
            default: throw new Exception("ConductTypeData.ctor: no switch case defined for ConductType '" +
                this.Type.ToString() + "'!");
        }
    }

    public static ConductTypeData[] Lookup = new ConductTypeData[2];
    public static readonly List<ConductTypeData> ListFromInstalledExpansions =
        new List<ConductTypeData>();
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        // Setting the flag before the loop means a throw from the constructor leaves the tables
        // partly filled and never retried.
        HasInitialized = true;

        // Lookup holds every conduct from GhostMode up to Length, but the list receives only those
        // whose required expansion reports Installed.
        for (ConductType type = ConductType.GhostMode;
            type < ConductType.Length; type++)
        {
            ConductTypeData data = Lookup[(int)type] = new ConductTypeData(type);
            if (Game.Instance.GetExpansionStatus(data.RequiredExpansion) == ExpansionsStatus.Installed)
                ConductTypeData.ListFromInstalledExpansions.Add(data);
        }
    }

    //nothing further to put in here
    public void PreloadAllImages()
    {
    }
}

//an enumindexedarray cast against AIShipActionType to eliminate the use of Dictionary
public class ZenmevelEnumIndexedArray_AIShipActionType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_AIShipActionType(AIShipActionType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[AIShipActionType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


public class AIShipActionTemplate
{
    public AIShipActionType ActionType;
    
    /// <summary>
    /// this is only for UseSystem but it's a persistent object, so
    /// there's extra memory use for all the enum indexed array slots
    /// </summary>
    public ShipSystemType SystemType;
    
    /// <summary>
    /// this caller-facing class of the AITemplate is held statically
    /// to conserve reference memory
    /// </summary>
    public static readonly ZenmevelEnumIndexedArray_AIShipActionType<AIShipActionTemplate> Templates;

    /// <summary>
    /// this caller-facing class of the AITemplate is held statically
    /// to conserve reference memory
    /// </summary>
    public static readonly ZenmevelEnumIndexedArray_ShipSystemType<AIShipActionTemplate> SystemTemplates;

    /// <summary>
    /// this execution-facing class should be used ONLY by AIShipMemory instances, and
    /// instances are not allowed to manipulate this class's properties
    /// </summary>
    private AIShipActionTemplate(AIShipActionType ActionType, ShipSystemType SystemType)
    {
        this.ActionType = ActionType;
        this.SystemType = SystemType;
    }

    //should cover allocating all the materials necessary for whole-game use of this class
    static AIShipActionTemplate()
    {
        // Both tables are sized to their enum's Length, so every real member has a slot and no
        // Dictionary is needed.
        Templates = new ZenmevelEnumIndexedArray_AIShipActionType<AIShipActionTemplate>(AIShipActionType.Length);
        SystemTemplates = new ZenmevelEnumIndexedArray_ShipSystemType<AIShipActionTemplate>(ShipSystemType.Length);
        // Only action types with values 0 to 3 get a shared template here; any higher action type
        // reads back null from Templates.
        for (AIShipActionType type = AIShipActionType.DoNothing; (int)type < 4; type++)
            Templates[type] = new AIShipActionTemplate(type, ShipSystemType.None);
        // Every system type from SingleBulletWeak up to Length gets its own UseSystem template, so
        // callers look these up by system type rather than by action type.
        for (ShipSystemType type = ShipSystemType.SingleBulletWeak; type < ShipSystemType.Length; type++) //why not use all of this space?
            SystemTemplates[type] = new AIShipActionTemplate(AIShipActionType.UseSystem, type);
    }
}


//an enumindexedarray cast against MinorityPopulationType
public class ZenmevelEnumIndexedArray_MinorityPopulationType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_MinorityPopulationType(MinorityPopulationType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[MinorityPopulationType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}



//an enumindexedarray cast against PlanetaryBudgetCategory
public class ZenmevelEnumIndexedArray_PlanetaryBudgetCategory<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_PlanetaryBudgetCategory(PlanetaryBudgetCategory Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[PlanetaryBudgetCategory key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


//an enumindexedarray cast against EvuckCouncilMemberDisposition
public class ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_EvuckCouncilMemberDisposition(EvuckCouncilMemberDisposition Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[EvuckCouncilMemberDisposition key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}



//an enumindexedarray cast against AcutianIndustryType
public class ZenmevelEnumIndexedArray_AcutianIndustryType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_AcutianIndustryType(AcutianIndustryType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[AcutianIndustryType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


//an enumindexedarray cast against AndorPartyType
public class ZenmevelEnumIndexedArray_AndorPartyType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_AndorPartyType(AndorPartyType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[AndorPartyType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


//an enumindexedarray cast against BoarineRegentPriority
public class ZenmevelEnumIndexedArray_BoarineRegentPriority<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_BoarineRegentPriority(BoarineRegentPriority Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[BoarineRegentPriority key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


//an enumindexedarray cast against FlockBehaviorType
public class ZenmevelEnumIndexedArray_AIFlockType<T>
{
    private readonly T[] internalArray;

    public ZenmevelEnumIndexedArray_AIFlockType(FlockBehaviorType Length)
    {
        this.internalArray = new T[(int)Length];
    }

    public T this[FlockBehaviorType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}


public static class WeaponRangeExtensionMethods
{
    public static WeaponRangeData GetData(this WeaponRange Type)
    {
        return WeaponRangeData.Lookup[(int)Type];
    }
}
public class WeaponRangeData
{
    public readonly WeaponRange Type;
    public readonly int Range;

    public WeaponRangeData(WeaponRange Type)
    {
        this.Type = Type;
        string TypeString = this.Type.ToString();
        // Only names of the form "_" followed by digits produce a range, for example "_12" gives
        // Range 12. Any other name, or digits that fail to parse, leave Range at 0.
        if (TypeString.StartsWith("_")) //simulate first-digit-is-number naming as if an actual number type exists
            int.TryParse(TypeString.Substring(1), out Range);
    }

    public static WeaponRangeData[] Lookup = new WeaponRangeData[9];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;

        for (WeaponRange type = WeaponRange.None;
            type < WeaponRange.Length; type++)
            Lookup[(int)type] = new WeaponRangeData(type);
    }

    //nothing further to put in here
    public void PreloadAllImages()
    {
    }
}


public static class FiringConeExtensionMethods
{
    public static FiringConeData GetData(this FiringCone Type)
    {
        return FiringConeData.Lookup[(int) Type];
    }
}
public class FiringConeData
{
    public readonly FiringCone Type;

    //the raw angular width as per the enum
    public readonly int AngularWidthDegrees;
    public readonly GameImage Image;

    public FiringConeData(FiringCone Type)
    {
        this.Type = Type;
        string TypeString = this.Type.ToString();
        // Same naming rule as weapon ranges: "_90" would give a width of 90. Names without the
        // underscore, such as Unlimited, keep 0.
        if (TypeString.StartsWith("_")) //simulate first-digit-is-number naming as if an actual number type exists
            int.TryParse(TypeString.Substring(1), out AngularWidthDegrees);

        // An image is loaded only for a positive width, so zero-width cones keep a null Image. A
        // width of 90 would load "Ships/FiringCones/90".
        if (AngularWidthDegrees > 0)
            this.Image = Game.Instance.LoadImage("Ships/FiringCones/" + AngularWidthDegrees, 300,
                CompressionType.OptionalCompressed, TextureWrapMode.Clamp);
    }

    public static FiringConeData[] Lookup = new FiringConeData[5];
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized)
            return;

        HasInitialized = true;

        for (FiringCone type = FiringCone.Unlimited;
            type < FiringCone.Length; type++)
            Lookup[(int) type] = new FiringConeData(type);
    }

    public void PreloadAllImages()
    {
    }
}
