/*
 * Enumerations for adventure mode: the kinds of collectible, the display states of a map node
 * marker (including "_High" variants), level variation types and a clear flag. Each trailing
 * Length member equals the count of the members before it.
 */
using UnityEngine;

public enum AdventureCollectibleType {
    Sheep,
    RubberDuck,
    GoldCoin,
    Jewel,
    TeddyBear,
    Apple,
    Candy,
    Crystal,
    ElvenBoots,
    Feather,
    GnomeStatue,
    LumpOfCoal,
    MysteriousBarrel,
    No2Pencil,
    OldTire,
    Orange,
    OvenMitt,
    PigSqueakToy,
    PocketLint,
    Ring,
    ToyRobot,

    Length
}

public enum AdventureMapNodeMarkerState {
    NOT_REVEALED,
    REVEALED_BUT_NOT_COMPLETED,
    COMPLETED,
    REVEALED_BUT_NOT_COMPLETED_High,
    COMPLETED_High,
    ATTEMPTED_BUT_NOT_COMPLETED,
    ATTEMPTED_BUT_NOT_COMPLETED_High,

    Length
}

public enum AdventureMapNodeLevelVariationType {
    NO_VARIATION,

    Length
}

public enum AdventureClear {
    DontClear,
    Clear
}
