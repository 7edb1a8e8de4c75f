/*
 * Builds the per-level tuning for the action game from a difficulty index: the constructor picks
 * one fixed preset out of eleven (0 to 10), and two getters scale its spawn interval and
 * white-block chance by a GameBoard's handicap multipliers. As the index rises, the presets
 * shorten BlockInterval, raise ChanceForWhiteBlock and the three special/stone chances, lower
 * SpeedUpMode_SkipCount, raise VSRace_ScoreTarget and generally shrink the free rows. LoadAll
 * fills the static AllDifficulties array with one instance per index. AllDifficulties entries stay
 * null until LoadAll has run.
 */
using UnityEngine;
using Zenmevel.Universal;

public class ActionDifficultyData
{
    public const int SpeedUpMode_DefaultSkipCount = 177;

    /// <summary>
    /// The field initializers are what an instance keeps when Difficulty matches no case, for
    /// example -1 or 11, because the switch has no default branch. They mostly match case 5, but
    /// AutoDisappearAfter is 120 rather than 60, AutoDisappearWarning is 115 rather than 55,
    /// SpeedUpMode_SkipCount is 177 rather than 204, and the water level is 1 rather than 2.
    /// </summary>
    public int Difficulty = 0;
    public int StartingFreeRows = 4;
    public int MaxFreeRows = 6;
    public int BlockInterval = 180;
    public int AutoDisappearAfter = 120;
    public int AutoDisappearWarning = 115; // usually AutoDisappearAfter - 5
    public int ChanceForWhiteBlock = 2000;
    public int SunMoonMode_ChanceForStone = 500;
    public int WaterMode_ChanceForSpecial = 500;
    public int EaterMode_ChanceForSpecial = 500;
    public int SpeedUpMode_SkipCount = SpeedUpMode_DefaultSkipCount;
    public int VSRace_ScoreTarget = 1000;

    public int WaterModeOnly_InitialWaterLevel = 1; // higher is worse. Difficulty 0 is 1

    public ActionDifficultyData( int Difficulty )
    {
        this.Difficulty = Difficulty;
        // Every case assigns the same set of fields, so an index from 0 to 10 never leaves an
        // initializer value in place. SpeedUpMode_SkipCount falls by exactly 30 per level, from
        // 354 at level 0 to 54 at level 10.
        switch ( this.Difficulty )
        {
            case 0: //Easiest
                StartingFreeRows = 5; MaxFreeRows = 7;
                BlockInterval = 380;
                // The base value is halved and the warning is set 5 lower, so levels 0 to 5 end
                // with 60 and 55.
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 800;
                WaterModeOnly_InitialWaterLevel = 1;
                SunMoonMode_ChanceForStone = 50;
                WaterMode_ChanceForSpecial = 50;
                EaterMode_ChanceForSpecial = 50;
                SpeedUpMode_SkipCount = 354;
                VSRace_ScoreTarget = 10000;
                break;
            case 1: // Easy
                StartingFreeRows = 5; MaxFreeRows = 7;
                BlockInterval = 340;
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 1200;
                WaterModeOnly_InitialWaterLevel = 1;
                SunMoonMode_ChanceForStone = 100;
                WaterMode_ChanceForSpecial = 100;
                EaterMode_ChanceForSpecial = 100;
                SpeedUpMode_SkipCount = 324;
                VSRace_ScoreTarget = 20000;
                break;
            case 2: // Medium
                StartingFreeRows = 5; MaxFreeRows = 7;
                BlockInterval = 300;
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 1400;
                WaterModeOnly_InitialWaterLevel = 1;
                SunMoonMode_ChanceForStone = 200;
                WaterMode_ChanceForSpecial = 200;
                EaterMode_ChanceForSpecial = 200;
                SpeedUpMode_SkipCount = 294;
                VSRace_ScoreTarget = 40000;
                break;
            case 3: // Medium-Hard
                StartingFreeRows = 5; MaxFreeRows = 7;
                BlockInterval = 260;
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 1600;
                WaterModeOnly_InitialWaterLevel = 1;
                SunMoonMode_ChanceForStone = 300;
                WaterMode_ChanceForSpecial = 300;
                EaterMode_ChanceForSpecial = 300;
                SpeedUpMode_SkipCount = 264;
                VSRace_ScoreTarget = 60000;
                break;
            case 4: // Hard
                StartingFreeRows = 4; MaxFreeRows = 6;
                BlockInterval = 220;
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 1800;
                WaterModeOnly_InitialWaterLevel = 2;
                SunMoonMode_ChanceForStone = 400;
                WaterMode_ChanceForSpecial = 400;
                EaterMode_ChanceForSpecial = 400;
                SpeedUpMode_SkipCount = 234;
                VSRace_ScoreTarget = 80000;
                break;
            case 5: // Normal
                StartingFreeRows = 4; MaxFreeRows = 6;
                BlockInterval = 180;
                AutoDisappearAfter = 120;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 2000;
                WaterModeOnly_InitialWaterLevel = 2;
                SunMoonMode_ChanceForStone = 500;
                WaterMode_ChanceForSpecial = 500;
                EaterMode_ChanceForSpecial = 500;
                SpeedUpMode_SkipCount = 204;
                VSRace_ScoreTarget = 100000;
                break;
            case 6: // Normal-Hard
                StartingFreeRows = 4; MaxFreeRows = 6;
                BlockInterval = 155;
                // From this level on, the base for AutoDisappearAfter grows by 20 per level before
                // halving. Level 6 gives 140 / 2 = 70 with a warning of 65, and level 10 gives 220
                // / 2 = 110 with a warning of 105.
                AutoDisappearAfter = 140;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 2400;
                WaterModeOnly_InitialWaterLevel = 2;
                SunMoonMode_ChanceForStone = 600;
                WaterMode_ChanceForSpecial = 600;
                EaterMode_ChanceForSpecial = 600;
                SpeedUpMode_SkipCount = 174;
                VSRace_ScoreTarget = 150000;
                break;
            case 7: // Hardish
                StartingFreeRows = 4; MaxFreeRows = 5;
                BlockInterval = 130;
                AutoDisappearAfter = 160;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 2800;
                WaterModeOnly_InitialWaterLevel = 2;
                SunMoonMode_ChanceForStone = 650;
                WaterMode_ChanceForSpecial = 650;
                EaterMode_ChanceForSpecial = 650;
                SpeedUpMode_SkipCount = 144;
                VSRace_ScoreTarget = 250000;
                break;
            case 8:
                StartingFreeRows = 3; MaxFreeRows = 5;
                BlockInterval = 105;
                AutoDisappearAfter = 180;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 3800;
                WaterModeOnly_InitialWaterLevel = 3;
                SunMoonMode_ChanceForStone = 700;
                WaterMode_ChanceForSpecial = 700;
                EaterMode_ChanceForSpecial = 700;
                SpeedUpMode_SkipCount = 114;
                VSRace_ScoreTarget = 500000;
                break;
            case 9: // Harder
                StartingFreeRows = 3; MaxFreeRows = 4;
                BlockInterval = 80;
                AutoDisappearAfter = 200;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 5800;
                WaterModeOnly_InitialWaterLevel = 3;
                SunMoonMode_ChanceForStone = 750;
                WaterMode_ChanceForSpecial = 750;
                EaterMode_ChanceForSpecial = 750;
                SpeedUpMode_SkipCount = 84;
                VSRace_ScoreTarget = 1000000;
                break;
            case 10: // Hardest
                StartingFreeRows = 2; MaxFreeRows = 4;
                BlockInterval = 55;
                AutoDisappearAfter = 220;  AutoDisappearAfter /= 2;
                AutoDisappearWarning = AutoDisappearAfter - 5;
                ChanceForWhiteBlock = 8800;
                WaterModeOnly_InitialWaterLevel = 4;
                SunMoonMode_ChanceForStone = 800;
                WaterMode_ChanceForSpecial = 800;
                EaterMode_ChanceForSpecial = 800;
                SpeedUpMode_SkipCount = 54;
                VSRace_ScoreTarget = 4000000;
                break;
        }
    }

    /// <summary>
    /// A null board, or one whose handicap multipliers are both 0 or less, returns the unscaled
    /// preset value.
    /// </summary>
    public int GetBlockInterval( GameBoard Board )
    {
        if ( Board != null )
        {
            // The positive multiplier is checked first, so it wins when both multipliers are above
            // zero. It scales the interval directly, and IntValue turns the product back into an
            // int.
            if ( Board.HandicapPositiveMultiplier > 0 )
                return (BlockInterval * Board.HandicapPositiveMultiplier).IntValue;

            // The negative multiplier shortens the interval by its scaled share. For example,
            // BlockInterval 180 with a multiplier of 0.5 gives 180 - 90 = 90.
            if ( Board.HandicapNegativeMultiplier > 0 )
            {
                int val = (BlockInterval - ( BlockInterval * Board.HandicapNegativeMultiplier ) ).IntValue;
                // The result never drops below 40. At level 10, BlockInterval 55 with a multiplier
                // of 0.5 gives 28, and 40 is returned instead.
                if ( val < 40 )
                    return 40;
                return val;
            }
        }

        return BlockInterval;
    }
    /// <summary>
    /// The multipliers are checked in the opposite order from GetBlockInterval, so here the
    /// negative multiplier wins when both are set.
    /// </summary>
    public int GetChanceForWhiteBlock( GameBoard Board )
    {
        if ( Board != null )
        {
            if ( Board.HandicapNegativeMultiplier > 0 )
                return ( ChanceForWhiteBlock * Board.HandicapNegativeMultiplier ).IntValue;

            if ( Board.HandicapPositiveMultiplier > 0 )
            {
                // The scaled product is subtracted from the base value twice. For example, 2000
                // with a multiplier of 0.25 gives 2000 - 500 - 500 = 1000.
                int val = ( ChanceForWhiteBlock - (ChanceForWhiteBlock * Board.HandicapPositiveMultiplier) - (ChanceForWhiteBlock * Board.HandicapPositiveMultiplier) ).IntValue;
                // The result never drops below 300. A multiplier of 0.5 or more makes the raw
                // result 0 or less, so 300 is returned.
                if ( val < 300 )
                    return 300;
                return val;
            }
        }

        return ChanceForWhiteBlock;
    }

    //Static section
    public static ActionDifficultyData[] AllDifficulties = new ActionDifficultyData[11];
    /// <summary>
    /// Each array slot i receives the preset for difficulty i, so AllDifficulties[i].Difficulty ==
    /// i. The array has eleven slots, which matches cases 0 to 10 exactly.
    /// </summary>
    public static void LoadAll()
    {
        for ( int i = 0; i < AllDifficulties.Length; i++ )
            AllDifficulties[i] = new ActionDifficultyData( i );
    }
}
