/// <summary>
/// The effects a squirmy can have when collected by a player. Colored Blocks
/// mean different colored blocks whose totals count towards meter depletion.
/// </summary>
public enum UsableItemType
{
    /// <summary>
    /// Explicit numbering starts at 1, so 0 is not a valid item and Length is 36 with 35 items.
    /// </summary>
    PlaceColorBlock = 1, // This one is actually untied with a squirmy, it just accumulates one point towards meter depletion per block of color cleared, and gives you the choice to use it or not.
    PlaceSpecialBlock = 2, // This one is actually untied with a squirmy, it just accumulates one point per block of special type cleared, and gives the option for use or no.
    CanOBeans, // Clear 10
    Extend, // Clear 10
    Constrain, // Clear 20
    Crystal, // Clear 40
    QuakeHammer, // Clear 15
    Lightning, // Clear 25
    QuestionMark, // Clear 50
    HugeBoulder, // Clear 15
    Rainbow, // Clear 25
    Flood, // Clear 30
    Icer, // Clear 15
    Turnipalooza, // Clear 20
    ColorPopper,
    Fence,
    Hourglass,
    RunningShoes,
    Feather,
    Barbell,
    UTurn,
    SafetyPin,
    WindBurst,
    Scrambler,
    InstaStreams,
    MolassesStreams, // Clear 10
    /// <summary>
    /// CoOp_ variants are separate values from their solo counterparts, so code that handles an
    /// item must treat both.
    /// </summary>
    CoOp_CanOBeans,
    CoOp_Extend,
    CoOp_Rainbow,
    CoOp_Flood,
    CoOp_ColorPopper,
    CoOp_Fence,
    CoOp_Hourglass,
    CoOp_InstaStreams,
    CoOp_Crystal,
    Length
}
