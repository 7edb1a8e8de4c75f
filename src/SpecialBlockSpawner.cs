/// <summary>
/// Two parallel enums describe special blocks: SpecialBlockGroup names broad kinds of block, while
/// SpecialBlockType lists concrete variants and splits some of those kinds into numbered or
/// mirrored forms.
/// </summary>
public enum SpecialBlockGroup
{
    Glass,
    Stone,
    Plastic,
    Tinder,
    Fire,
    Ice,
    Bubble,
    Charred,
    Eater,
    DirectionLocked,
    ColorReactive,
    Sun,
    Moon,
    Metal,
    MetalGrille,
    Turnip,
    MagnetBlue,
    MagnetRed,
    WallPassable,
    WallSolid,
    Apple,
    QuadRepeater,
    Crystalizer,
    FlipperBig,
    FlipperSmall,
    ColorBlocker,
    EmissionStatue,
    PitMonster,
    WaterBalloon,
    WaterFish,
    Sponge,
    AppleGolden,
    Sick,
    Cured,
    EmptyBlock,
    RandomBlock,
    StoneLiving,
    Inverter,
    Energizer,
    BoardedUp,
    /// <summary>
    /// Length is 40, the number of groups, because values run from Glass at 0 to BoardedUp at 39.
    /// </summary>
    Length
}

/// <summary>
/// None takes 0, so same-named members here sit one higher than in SpecialBlockGroup, e.g. Glass is
/// 1 here but 0 there.
/// </summary>
public enum SpecialBlockType
{
    None,
    Glass,
    Stone,
    Plastic,
    Tinder,
    Fire,
    Ice,
    Bubble,
    Charred, // Dead Block Nopes
    Eater,
    /// <summary>
    /// Six numbered Reactive variants stand where SpecialBlockGroup has a single ColorReactive.
    /// </summary>
    Reactive1,
    Reactive2,
    Reactive3,
    Reactive4,
    Reactive5,
    Reactive6,
    Metal,
    MetalGrille,
    Turnip,
    MagnetBlue,
    MagnetRed,
    WallPassable,
    WallSolid,
    Apple,
    QuadRepeater,
    Crystalizer,
    FlipperBig,
    FlipperSmall,
    FlipperSmall_Inverse,
    ColorBlocker1,
    ColorBlocker2,
    ColorBlocker3,
    ColorBlocker4,
    ColorBlocker5,
    ColorBlocker6,
    EmissionStatue,
    EmissionStatue_FlipX,
    PitMonster,
    WaterBalloon,
    WaterFish,
    Sponge,
    AppleGolden,
    Sick,
    Cured, // Cured Block Nopes
    EmptyBlock,
    RandomBlock,
    StoneLiving,
    StoneLiving_FlipX,
    Inverter,
    Energizer,
    /// <summary>
    /// Length is 50, the member count including None.
    /// </summary>
    Length
}
