/// <summary>
/// Enumerations for block logic: match strength, how a block is scaled and darkened when drawn,
/// which mechanism cleared it, and special states. Where a trailing Length member appears, it
/// equals the count of the members before it.
/// </summary>
public enum BlockMatchType {
    NoMatch,
    StreamRedirectMatch,
    NonRedirectingMatch,
    FullMatch
}

public enum DrawScaleType {
    CenteredFromLeftWithEffectivePositioning,
    CenteredFromLeftWithoutEffectivePositioning,
    PossiblyScaled
}

public enum DrawDarkType {
    NotDark,
    HalfDark,
    FullDark
}

public enum BlockClearingMethod {
    //generic
    Chain,
    ColorReaction,
    Eater,
    FallThrough,
    LineClearReaction,
    Evaporation,
    AdjacentChain,
    DeCharring,
    BreakFromFall,
    ItemUse,
    Water,
    EaterAteBadThing,
    Crystalliziation,
    AboveBoardInZen,

    Length
}

public enum BlockSpecialState {
    DirectionLocked,
    BoardedUp,

    Length
}
