/*
 * Simulates one tile-sized piece on a GameBoard: its position in sim units (display units are sim
 * divided by 1000), color, direction, special type, movement, tile claim, chain membership, death
 * and drawing. Each Move call advances one tick: it runs animations, applies water and gravity,
 * lands on or is eaten by blocks in its column, pushes blocks above through ShiftUpwards, claims a
 * tile once grid-aligned, and on a hard landing starts a stream via EmitStream. EmitStream creates
 * or merges Chain objects and spawns streams through Game.Instance.AddStream. KillBlock starts the
 * dying countdown, scores, and spreads effects to neighbors, queuing fire, ice and crystal effects
 * for ProcessFireOnClearBehavior. Blocks are recycled through a static pool.
 */
using UnityEngine;

public class Block
{
    //data from the mod

    /// <summary>
    /// The board we're on
    /// </summary>
    public GameBoard Board;
    /// <summary>
    /// How fast we are currently falling
    /// </summary>
    public int CurrentFallRate = 0;
    /// <summary>
    /// This is how fast a block will jump at the start
    /// </summary>
    public int CurrentJumpRate = 0;
    /// <summary>
    /// How much of the jump is still left to travel upwards
    /// </summary>
    public int CurrentJumpRemaining = 0;
    /// <summary>
    /// Locked blocks keep their direction
    /// </summary>
    public bool IsDirectionLocked = false;
    /// <summary>
    /// Boarded up blocks draw a boarded-up overlay
    /// </summary>
    public bool IsBoardedUp = false;
    /// <summary>
    /// Is this something you can click to start a chain?
    /// </summary>
    public bool IsClickable = false;
    /// <summary>
    /// Have we moved ever?
    /// </summary>
    public bool HasMovedYet = false;
    /// <summary>
    /// Last second we tried to describe ourselves
    /// </summary>
    private int LastGameSecondDescSet = 0;
    /// <summary>
    /// Null on a colorless block
    /// </summary>
    private BlockColor blockColor = null;
    /// <summary>
    /// This says what kind of special block we are
    /// </summary>
    private SpecialBlockType special = SpecialBlockType.None;
    /// <summary>
    /// This is the handling group, for speed of various checks
    /// </summary>
    public SpecialBlockGroupData SpecialGroupData = null;
    /// <summary>
    /// Looked up from Game.Instance.SpecialBlocks by SetBlockDesc and null when the special type
    /// has no entry there, including plain blocks. Most behavior flags checked elsewhere in this
    /// class (IsImmobile, CanBeEaten, IndestructibleFromSpecials, KillsEaterUponEating,
    /// LandsOnDyingBlocks) are read through it, so a null here means none of those rules apply.
    /// </summary>
    private SpecialBlock specialData = null;
    /// <summary>
    /// Indicates whether we should change into a special at the start of our next cycle, which lets us reach out to our neighbors
    /// </summary>
    public SpecialBlockType WillBecomeSpecial = SpecialBlockType.None;
    /// <summary>
    /// Used for charing
    /// </summary>
    public BlockColor ColorBeforeBecomingSpecial = null;
    /// <summary>
    /// Used for charing
    /// </summary>
    public BlockDirection? DirectionBeforeBecomingSpecial = null;
    /// <summary>
    /// How we were cleared, if we were
    /// </summary>
    public BlockClearingMethod? MethodByWhichIWasCleared = null;
    /// <summary>
    /// If this block is cleared from a chain burst, that will increment this for neighboring fish/pops
    /// </summary>
    public int CountAdjacentToSingleChain = 0;
    /// <summary>
    /// What our y-sim was at the end of the last block Move() call
    /// </summary>
    public int YSimAtEndOfLastMove = -999;
    /// <summary>
    /// True if we were actually forceably 'moved upwards' between our last two blocks territories.  If so, we won't count this against us for falling chains, etc.
    /// </summary>
    public bool MovedUpwardsDuringLastMove = false;
    /// <summary>
    /// Will we be counted as a dropping block for the purposes of score and block score add visual
    /// </summary>
    public bool ShouldBeCountedForBlockDropping = false;
    /// <summary>
    /// Will we be counted as a thing that got added to the board, for the purposes of scoring
    /// </summary>
    public bool ShouldBeCountedForBlockAddedScoring = false;
    /// <summary>
    /// Optional: a mark to go on top.  -1 for none.
    /// </summary>
    public int Mark = -1;
    
    //game data

    /// <summary>
    /// X is the left edge, in background-image sims
    /// </summary>
    public int XSim = 0;
    /// <summary>
    /// The side of a block, in sims.
    /// </summary>
    public static int SIZE_SIM { get { return Configuration.TileDimensionsSim; } }
    /// <summary>
    /// Y is the top edge, in background-image sims
    /// </summary>
    public int YSim = 0;
    /// <summary>
    /// X is the left edge, in background-image sims
    /// </summary>
    public int LastXSim = 0;
    /// <summary>
    /// Y is the top edge, in background-image sims
    /// </summary>
    public int LastYSim = 0;
    /// <summary>
    /// X is the left edge, in background-image units
    /// </summary>
    public int XDisp = 0;
    /// <summary>
    /// Y is the top edge, in background-image units
    /// </summary>
    public int YDisp = 0;
    /// <summary>
    /// The bottom edge
    /// </summary>
    public int BottomSim = 0;
    /// <summary>
    /// The right edge
    /// </summary>
    public int RightSim = 0;

    /// <summary>
    /// If something got eaten by something else, this will be set.
    /// </summary>
    private UsableItemDefinition embeddedItem = null;
    /// <summary>
    /// The tile we're currently claiming for occupation/collision purposes, null if we're supposed to be between tiles
    /// </summary>
    public GameBoardTile ClaimedTile = null;
    /// <summary>
    /// The row we're on, for convenience
    /// </summary>
    public int Row 
    {
        get
        {
            // Integer division truncates toward zero, so a top edge anywhere from just under one
            // tile above the board down to just under one tile below the top reports row 0.
            // TryToClaimTile computes the row the same way but first requires grid alignment.
            return this.YSim / Configuration.TileDimensionsSim;
        }
    }
    /// <summary>
    /// The col we're on, for convenience
    /// </summary>
    public int Column 
    {
        get
        {
            // Same truncating division as Row. Render does not use this; it derives its own column
            // index from XDisp.
            return this.XSim / Configuration.TileDimensionsSim;
        }
    }
    /// <summary>
    /// The direction we're moving
    /// </summary>
    private BlockDirection direction = BlockDirection.Down;
    /// <summary>
    /// The added block count a chain started by us will begin with
    /// </summary>
    public int NextChainAddedBlockCount = 0;
    /// <summary>
    /// The chain number a chain started by us will begin with
    /// </summary>
    public int NextChainNumber = 1;
    /// <summary>
    /// The chain number without bonuses a chain started by us will begin with
    /// </summary>
    public int NextChainNumberWithoutBonuses = 1;
    /// <summary>
    /// The chain we're in, if any
    /// </summary>
    public Chain CurrentChain = null; 
    /// <summary>
    /// How many cycles till we stop dying
    /// </summary>
    public int DyingCountRemaining = -1;
    /// <summary>
    /// Time till we can make a sound effect
    /// </summary>
    public int NumberCyclesBeforeNextSoundEffect = 0;
    /// <summary>
    /// If we're currently dying, this will be set
    /// </summary>
    public GameImageAnimator CurrentDyingAnimation = null;
    /// <summary>
    /// If we're currently forming, this will be set
    /// </summary>
    public GameImageAnimator CurrentFormationAnimation = null;
    /// <summary>
    /// If we're currently doing an activation animation, this will be set, just for a reference
    /// </summary>
    public GameImageAnimator CurrentActivationAnimationNonUniqueReference = null;
    /// <summary>
    /// How many frames before we should stop the current activation animation
    /// </summary>
    public int CurrentActivationAnimationCountRemaining = 0;
    /// <summary>
    /// Used for things like the tinder spark ball
    /// </summary>
    public bool SkipsFormation = false;
    /// <summary>
    /// Have we landed and been counted against the chain
    /// </summary>
    public bool HasSettled = false;
    /// <summary>
    /// Have we landed on a live block we've never counted against a chain before
    /// </summary>
    public bool WillHaveHardLanding = false;
    /// <summary>
    /// On the previous frame, did we have this bool true
    /// </summary>
    public bool LastWillHaveHardLanding = false;
    /// <summary>
    /// Used for debugging, sometimes?
    /// </summary>
    public string DebugText = "";
    /// <summary>
    /// A shaker when things are created
    /// </summary>
    public Shaker WholeBlockShaker = null;
    /// <summary>
    /// A shaker for the queue/lockdown states
    /// </summary>
    public Shaker OverlayShaker = null;
    /// <summary>
    /// If true, don't draw the overlay
    /// </summary>
    public bool SkipOverlay = false;
    /// <summary>
    /// Is the palette block empty?  or a wall?
    /// </summary>
    public bool IsPaletteEmpty = false;
    public bool IsPaletteWall = false;
    /// <summary>
    /// The image to draw, if we're in the palette area
    /// </summary>
    public GameImage PaletteImage = null;
    /// <summary>
    /// The X and Y offsets for the palette image
    /// </summary>
    public ZenmevelPoint PaletteImageOffsets;

    /// <summary>
    /// A cache for the drawing
    /// </summary>
    private DrawDarkType drawDarkType = DrawDarkType.NotDark;
    /// <summary>
    /// Used for minor adjustments
    /// </summary>
    private int arrowXOffset = 0;
    /// <summary>
    /// Used for minor adjustments
    /// </summary>
    private int arrowYOffset = 0;
    /// <summary>
    /// What was the last image we drew, if any
    /// </summary>
    private GameImage LastBlockDrawnImage = null;

    /// <summary>
    /// When sick or iced, blocks will STOP DRAWING if their timer runs too low
    /// </summary>
    private bool IsToBeSkipped = false;
    /// <summary>
    /// In tutorials, we will quasi-lock the blocks that can be touched, so that people can see the block that'll move if they take action
    /// </summary>
    public bool IsSmartDragQuasiLocked = false;

    /// <summary>
    /// Used to set what our starting block count is (starting point in score) when we are processing a chain that somehow fell into another one
    /// </summary>
    public int StartingBlockCountForChainTriggeredByBlockFallingIntoThisOnesPlace = 0;

    /// <summary>
    /// We access this over and over, so just cache it
    /// </summary>
    public System.Collections.Generic.List<Block> workingBlocks = new System.Collections.Generic.List<Block>();
    /// <summary>
    /// The last game board block ID we've taken
    /// </summary>
    public int GameBoardBlockID;

    /// <summary>
    /// Used in ProcessFireOnClearBehavior but remembered from KillBlock
    /// </summary>
    private int SavedFor_ProcessFireOnClearBehavior_KillingChainNumber = -1;

    /// <summary>
    /// The game cycle on which we last emitted
    /// </summary>
    private int LastEmit_GameCycle = -1;
    /// <summary>
    /// The stream that led to our last emission
    /// </summary>
    private BoardStream LastEmit_Stream = null;

    //methods

    public void SetX(int XSim, bool SetLastXSim)
    {
        // XDisp is the sim value divided by 1000 with truncation, e.g. XSim 96500 gives XDisp 96.
        // RightSim is kept in step here, so every horizontal move must go through SetX or the
        // collision checks that read RightSim drift out of date.
        this.XSim = XSim;
        this.XDisp = this.XSim / 1000;
        this.RightSim = this.XSim + Configuration.TileDimensionsSim;

        if (SetLastXSim)
            this.LastXSim = this.XSim;
    }
    /// <summary>
    /// Mirrors SetX for the vertical axis; BottomSim is derived from YSim here and is what the
    /// landing, water and floor checks in Move compare against. Passing true also overwrites
    /// LastYSim, which makes Render treat the block as not having moved since the last Move
    /// snapshot.
    /// </summary>
    public void SetY(int YSim, bool SetLastYSim)
    {
        this.YSim = YSim;
        this.YDisp = this.YSim / 1000;
        this.BottomSim = this.YSim + Configuration.TileDimensionsSim;

        if (SetLastYSim)
            this.LastYSim = this.YSim;
    }

    /// <summary>
    /// The pseudo-getter to handle block color
    /// </summary>
    public BlockColor BlockColor
    {
        get
        {
            // Read-only from outside; the color changes only through SetBlockDesc, Reset, and the
            // Reactive case in EmitStream, which writes the backing field directly.
            return this.blockColor;
        }
    }
    /// <summary>
    /// The pseudo-getter to handle special types
    /// </summary>
    public SpecialBlockType Special
    {
        get
        {
            // Read-only so that the special type cannot change without SetBlockDesc also updating
            // SpecialGroupData, specialData and IsClickable to match.
            return this.special;
        }
    }
    /// <summary>
    /// The pseudo-getter to handle special data
    /// </summary>
    public SpecialBlock SpecialData
    {
        get
        {
            return this.specialData;
        }
    }
    /// <summary>
    /// The pseudo-getter to handle embedded items
    /// </summary>
    public UsableItemDefinition EmbeddedItem
    {
        get
        {
            return this.embeddedItem;
        }
        // Unlike color and special, the embedded item may be set directly; Render draws it over
        // the block and Reset clears it.
        set
        {
            this.embeddedItem = value;
        }
    }

    /// <summary>
    /// Handles setting the type and color
    /// </summary>
    public void SetBlockDesc( SpecialBlockType SpecialType, 
                              BlockColor BlockColor )
    {
        // Stamps the game second of this change. Move and Render measure Fire and Ice blocks' age
        // against it, so re-describing a block restarts its evaporation and blinking timers.
        if (this.Board != null)
            this.LastGameSecondDescSet = this.Board.GameSecond;
        this.special = SpecialType;
        // Plain blocks carry no group data; code that reads SpecialGroupData checks it for null
        // first.
        if (this.special == SpecialBlockType.None)
            this.SpecialGroupData = null;
        else
            this.SpecialGroupData = SpecialBlockGroupData.GetGroupDataForType(this.special);
        // A special type missing from Game.Instance.SpecialBlocks ends up with null specialData
        // even though SpecialGroupData may still be set.
        if (Game.Instance.SpecialBlocks.ContainsKey(SpecialType))
            this.specialData = Game.Instance.SpecialBlocks[SpecialType];
        else
            this.specialData = null;
        this.blockColor = BlockColor;

        // Specials take clickability from their data. A plain block is clickable only if it has a
        // color and that color does not match all colors; e.g. a MatchesAll block and a colorless
        // block both end up false.
        if (this.specialData != null)
            this.IsClickable = this.specialData.IsClickable;
        else
        {
            this.IsClickable = true;
            if (this.BlockColor == null || this.BlockColor.MatchesAll)
                this.IsClickable = false;
        }
    }

    /// <summary>
    /// Handles setting the direction
    /// </summary>
    public BlockDirection Direction
    {
        get
        {
            return this.direction;
        }
    }
    /// <summary>
    /// Two modes. When the change must be synced, nothing changes locally; a BlockChangedDirection
    /// command carrying the new direction and this block's GameBoardBlockID is sent to the board
    /// host, and no command is sent at all when the block has no board. Otherwise the direction is
    /// set at once.
    /// </summary>
    public void SetDirection(BlockDirection NewDirection, bool ShouldBeSyncedOverNetwork = false)
    {
        //no change? do nothing
        if (this.direction == NewDirection)
            return;

        //should we sync this change immediately, or at some other time?
        if (ShouldBeSyncedOverNetwork)
        {
            if (this.Board == null)
                return;

            // The int payload order is direction first, then block ID; whoever applies the command
            // must read it in that order.
            GameCommand command = GameCommand.Create(GameCommandType.BlockChangedDirection, -1, this.Board.BoardIndex, this.Board.GameSessionIndex);
            command.FillInt(new int[] { (int)NewDirection, this.GameBoardBlockID });

            NetworkHandling.Instance.SendGameCommandToBoardHost(command);
        }
        else //actually change the direction
        {
            // The rotation statistic is only recorded for boards flagged as eligible for
            // achievements.
            if (this.direction != NewDirection && this.Board != null &&
                this.Board.IsEligibleForAchievementsNonSim)
                StatisticSet.RecordBlockRotation();

            this.direction = NewDirection;
        }
    }

    /// <summary>
    /// Returns the block to a blank state for the pool. The order matters: the board's
    /// LastSwitchedColorChangeBlock reference and the board lists are cleared while Board is still
    /// set, and Board is nulled only afterwards.
    /// </summary>
    public void Reset(int GameBoardBlockID)
    {
        if (this.Board != null && this.Board.LastSwitchedColorChangeBlock == this)
            this.Board.LastSwitchedColorChangeBlock = null;

        this.workingBlocks.Clear();
        // Remove(false) unclaims the tile, leaves any chain, destroys animations and detaches from
        // the board's Blocks, Magnets and BlocksByID; passing false keeps it from calling Release,
        // which itself calls Reset.
        this.Remove(false);

        // Passing true also resets LastXSim and LastYSim, so the recycled block does not look as
        // if it had moved.
        this.SetX(0, true);
        this.SetY(0, true);
        this.CurrentFallRate = 0;
        this.CurrentJumpRate = 0;
        this.CurrentJumpRemaining = 0;
        this.Board = null;
        this.IsDirectionLocked = false;
        this.IsBoardedUp = false;
        this.IsClickable = false;
        this.HasMovedYet = false;
        this.LastGameSecondDescSet = 0;
        this.Mark = -1;
        this.blockColor = null;
        this.special = SpecialBlockType.None;
        this.SpecialGroupData = null;
        this.specialData = null;
        this.WillBecomeSpecial = SpecialBlockType.None;
        this.EmbeddedItem = null;
        this.direction = BlockDirection.Down;
        this.NextChainAddedBlockCount = 0;
        this.NextChainNumber = 1;
        this.NextChainNumberWithoutBonuses = 1;
        this.DyingCountRemaining = -1;
        this.NumberCyclesBeforeNextSoundEffect = 0;
        // ClearDying and ClearFormation destroy any animator copies, and ClearFormation also
        // resets SkipsFormation.
        this.ClearDying();
        this.ClearFormation();
        this.CurrentActivationAnimationNonUniqueReference = null;
        this.CurrentActivationAnimationCountRemaining = 0;
        this.HasSettled = false;
        this.WillHaveHardLanding = false;
        this.LastWillHaveHardLanding = false;
        this.DebugText = "";
        this.SkipOverlay = false;
        this.OverlayShaker = null;
        this.WholeBlockShaker = null;
        this.IsPaletteEmpty = false;
        this.PaletteImage = null;
        this.PaletteImageOffsets = ZenmevelPoint.Create(0, 0);
        this.arrowXOffset = 0;
        this.arrowYOffset = 0;
        this.drawDarkType = DrawDarkType.NotDark;
        this.LastBlockDrawnImage = null;
        this.IsToBeSkipped = false;
        // Release passes -1 here; GetNextFree assigns a real ID when the block is handed out
        // again.
        this.GameBoardBlockID = GameBoardBlockID;
        this.StartingBlockCountForChainTriggeredByBlockFallingIntoThisOnesPlace = 0;
        this.ColorBeforeBecomingSpecial = null;
        this.DirectionBeforeBecomingSpecial = null;
        this.MethodByWhichIWasCleared = null;
        this.LastEmit_GameCycle = -1;
        this.LastEmit_Stream = null;
        this.MovedUpwardsDuringLastMove = false;
        this.YSimAtEndOfLastMove = -999;
        this.ShouldBeCountedForBlockDropping = false;
        this.ShouldBeCountedForBlockAddedScoring = false;
        this.SavedFor_ProcessFireOnClearBehavior_KillingChainNumber = -1;
    }
    /// <summary>
    /// Tries to kill this block, usually by playing animation and setting the timer
    /// </summary>
    public void KillBlock(bool IsKilledFromChain, bool IsKilledFromSpecial, int KillingChainNumber, bool ShowExplosion, BlockClearingMethod ClearingMethod)
    {
        // Blocks whose special data is indestructible from specials ignore kills flagged as coming
        // from a special, such as crystallization, but can still die by other means.
        if (IsKilledFromSpecial)
        {
            if (specialData != null && specialData.IndestructibleFromSpecials)
                return;
        }
        // A DyingCountRemaining of -1 means alive; any value of 0 or more, or a running dying
        // animation, means the block is already dying, so repeated kills from several neighbors in
        // one cycle do not score or play sounds twice.
        if (this.CurrentDyingAnimation != null || this.DyingCountRemaining >= 0)
            return;

        // Recorded before any branch returns; CauseBlocksAboveToHardFall reads it later to skip
        // Eater and Evaporation clears.
        this.MethodByWhichIWasCleared = ClearingMethod;

        // A block that has fallen past the board's bottom, or one being eaten, dies immediately
        // with a count of 0 and no dying animation, and skips scoring and neighbor effects.
        if (this.YSim > this.Board.SimPixelHeight ||
            ClearingMethod == BlockClearingMethod.Eater)
        {
            this.DyingCountRemaining = 0;
            this.ClearDying();
            if (ShowExplosion)
                this.Explode();
        }
        else
        {
            switch (this.Special)
            {
                // Charred blocks are not killed but restored: the count stays -1, a color and
                // direction are chosen, and SetBlockDesc turns the block plain again. The early
                // return skips scoring, sounds and neighbor effects below.
                case SpecialBlockType.Charred:
                    this.DyingCountRemaining = -1;
                    BlockColor color = this.ColorBeforeBecomingSpecial;
                    if (color == null)
                    {
                        if (this.Board.ColorFrequencies == null)
                        {
                            // With no frequency table, SunAndMoon boards draw from the color range
                            // 7 to 9 passed to Next; other boards draw from 0 to one more than
                            // NumberOfDistinctColors.
                            if ( this.Board.GameStyles.Contains(GameStyle.SunAndMoon))
                                color = BlockColor.AllColors[this.Board.Random.Next(7, 9)];
                            else
                                color = BlockColor.AllColors[this.Board.Random.Next(0, 1 + this.Board.NumberOfDistinctColors)];
                        }
                        else
                        {
                            // Weighted pick over nine color slots, so ColorFrequencies needs at
                            // least nine entries. Example: frequencies 2, 0, 3 and the rest 0 give
                            // a total of 5; a randomSpot of 3 fails at tallies 2 and 2 and
                            // succeeds at tally 5, choosing color index 2.
                            int totalFrequency = 0;
                            for(int i=0;i<9;i++)
                                totalFrequency += this.Board.ColorFrequencies[i];

                            // If every frequency is zero, no slot satisfies randomSpot < tallySpot
                            // and the color stays null, so the block becomes plain but colorless.
                            int randomSpot = this.Board.Random.Next(0, totalFrequency);

                            int tallySpot = 0;
                            for (int i = 0; i < 9; i++)
                            {
                                tallySpot += this.Board.ColorFrequencies[i];
                                if (randomSpot < tallySpot)
                                {
                                    color = BlockColor.AllColors[i];
                                    break;
                                }
                            }
                        }
                    }

                    // Falls back to a random direction among the enum values from Up through
                    // LeftRight, the +1 covering LeftRight itself.
                    if (this.DirectionBeforeBecomingSpecial != null)
                        this.SetDirection(this.DirectionBeforeBecomingSpecial.Value, false);
                    else
                        this.SetDirection((BlockDirection)this.Board.Random.Next((int)BlockDirection.Up, (int)BlockDirection.LeftRight + 1), false);

                    // Uncharring is counted on the board even when this kill came from a chain.
                    this.Board.TotalBlocksUncharred++;

                    this.SetBlockDesc(SpecialBlockType.None, color);
                    Game.Instance.PlaySound("CharredBreak");
                    return;
                // The water line is a y coordinate and y grows downward, so a line greater than
                // BottomSim means the block is out of the water. An out-of-water fish or sponge
                // dies instantly; a submerged one absorbs water and then dies normally.
                case SpecialBlockType.WaterFish:
                case SpecialBlockType.Sponge:
                    if (this.Board.GetWaterLevel() > this.BottomSim)
                    {
                        this.DyingCountRemaining = 0;
                        this.ClearDying();
                        if (ShowExplosion)
                            this.Explode();
                        return;
                    }
                    // Lowers the board's WaterLevel counter by one for each fish or sponge that
                    // absorbs.
                    if (this.Board != null)
                        this.Board.WaterLevel -= 1;
                    Game.Instance.PlaySound("FishAbsorb");
                    break;
            }

            // The normal death lasts at most 60 ticks; ProcessDyingCountRemaining decrements it
            // per Move and forces it to 0 as soon as the dying animation reaches its end.
            this.DyingCountRemaining = 60;

            // Each dying block gets its own animator copy, which ClearDying destroys. The
            // special's own animator wins over the shared StandardDyingAnimator.
            if (this.specialData != null && this.specialData.DyingAnimator != null)
                this.CurrentDyingAnimation = this.specialData.DyingAnimator.GetCopy(false);
            else if (Block.StandardDyingAnimator != null)
                this.CurrentDyingAnimation = Block.StandardDyingAnimator.GetCopy(false);

            // Type-specific dying side effects: sounds for most, and a WaterBalloon raises the
            // board's WaterLevel counter by one, the opposite of an absorbing fish or sponge.
            switch (this.Special)
            {
                case SpecialBlockType.Tinder:
                    //the skip formation happens in the parent routine
                    Game.Instance.PlaySound("Tinder");
                    break;
                case SpecialBlockType.Bubble:
                    //the skip formation happens in the parent routine
                    Game.Instance.PlaySound("Bubble");
                    break;
                case SpecialBlockType.Turnip:
                    Game.Instance.PlaySound("Turnip");
                    break;
                case SpecialBlockType.WaterBalloon:
                    if (this.Board != null)
                        this.Board.WaterLevel += 1;
                    Game.Instance.PlaySound("WaterBalloon");
                    break;
                // Only neighbors cleared by an adjacent chain are queued. The chain number is
                // saved now because ProcessFireOnClearBehavior runs later without arguments and
                // needs it for the kills it causes.
                case SpecialBlockType.Fire:
                case SpecialBlockType.Ice:
                case SpecialBlockType.Crystalizer:
                    //for fireballs and ice storms and crystalizers, we actually want to wait until everyone has finished dying before we INFECT their neighbors
                    if (ClearingMethod == BlockClearingMethod.AdjacentChain)
                    {
                        if (this.Board != null)
                        {
                            this.Board.blocksToFireClearBehavior.Add(this);
                            this.SavedFor_ProcessFireOnClearBehavior_KillingChainNumber = KillingChainNumber;
                        }
                    }
                    break;
            }

            // Only plain blocks score here, KillingChainNumber times 100; e.g. a third chain link
            // scores 300 per block. LineClear and LightUp boards skip this scoring, and callers
            // that pass 0 add nothing.
            if (!this.Board.GameStyles.Contains(GameStyle.LineClear) && 
                !this.Board.GameStyles.Contains(GameStyle.LightUp))
            {
                switch (this.Special)
                {
                    case SpecialBlockType.None:
                        this.Board.BoardScore += KillingChainNumber * 100;
                        break;
                }
            }

            // A chain kill reaches only the four side neighbors that are alive and not in a chain.
            // The neighbors are killed with IsKilledFromChain false, so this spreading stops after
            // one step. Each block has its own workingBlocks list, so these nested calls never
            // disturb the list being iterated.
            if (IsKilledFromChain)
            {
                this.FillWorkingBlocksWithLimitedAdjacentNonDying(true);
                foreach (Block worker in this.workingBlocks)
                {
                    switch (worker.Special)
                    {
                        // Tinder and Turnip neighbors react only when this block's color index
                        // equals the index their special data matches.
                        case SpecialBlockType.Tinder:
                            if (this.BlockColor != null && this.BlockColor.ColorIndex == worker.SpecialData.MatchesColorIndex)
                                worker.KillBlock(false, false, KillingChainNumber, false, BlockClearingMethod.AdjacentChain);
                            break;
                        case SpecialBlockType.Fire:
                        case SpecialBlockType.Ice:
                        case SpecialBlockType.Crystalizer:
                        case SpecialBlockType.Bubble:
                        case SpecialBlockType.WaterFish:
                            worker.KillBlock(false, false, KillingChainNumber, false, BlockClearingMethod.AdjacentChain);
                            break;
                        // Passing DeCharring sends a Charred neighbor into the restore branch
                        // above instead of killing it.
                        case SpecialBlockType.Charred:
                            worker.KillBlock(false, false, KillingChainNumber, false, BlockClearingMethod.DeCharring);
                            break;
                        case SpecialBlockType.Turnip:
                            if (this.BlockColor != null && this.BlockColor.ColorIndex == worker.SpecialData.MatchesColorIndex)
                                worker.KillBlock(false, false, KillingChainNumber, false, BlockClearingMethod.AdjacentChain);
                            break;
                        // Sick and Cured neighbors are not killed; they only count how many
                        // chain-cleared blocks touched them.
                        case SpecialBlockType.Sick:
                        case SpecialBlockType.Cured:
                            worker.CountAdjacentToSingleChain++;
                            break;
                    }
                }
            }

            // The particle burst is independent of the death path, so an instant death can still
            // show it.
            if (ShowExplosion)
                Explode();
        }
    }

    /// <summary>
    /// Called after a chain a single chain reaction is complete, but before any new blocks are added or any cascade effects happen
    /// </summary>
    public void ProcessFireOnClearBehavior()
    {
        // Runs the delayed effect of a Fire, Ice or Crystalizer block that KillBlock queued, using
        // the chain number saved there; other types do nothing. Every branch skips neighbors that
        // are themselves queued, so their own effect still runs later from their original state.
        switch (this.Special)
        {
            // Crystalizer uses the four side neighbors, chain members included. Each eligible
            // neighbor is turned into a usable item for the board and then killed as a special
            // kill.
            case SpecialBlockType.Crystalizer:
                this.FillWorkingBlocksWithLimitedAdjacentNonDying(false);
                foreach (Block worker in this.workingBlocks)
                {
                    if (this.Board != null && this.Board.blocksToFireClearBehavior.Contains(worker))
                    {
                        continue;
                    }
                    // Do NOT turn into other special blocks.
                    if(worker.SpecialData != null) {
                        if(!worker.SpecialData.CanBeCrystalized){
                            continue;
                        }
                        if(!UsableItemTypeData.SpecialBlockDictionary.ContainsKey(worker.Special)){
                            continue;
                        }
                        this.Board.AddUsableItem(UsableItemTypeData.SpecialBlockDictionary[worker.Special]);
                    }
                    else if (worker.BlockColor != null)
                    {
                        if (worker.Direction == BlockDirection.UpDown || worker.Direction == BlockDirection.LeftRight)
                        {
                            if(!UsableItemTypeData.BidirectionalBlockColorDictionary.ContainsKey(worker.BlockColor)) {
                                continue;
                            }
                            this.Board.AddUsableItem(UsableItemTypeData.BidirectionalBlockColorDictionary[worker.BlockColor]);
                        }
                        else
                        {
                            if(!UsableItemTypeData.BlockColorDictionary.ContainsKey(worker.BlockColor)) {
                                continue;
                            }
                            this.Board.AddUsableItem(UsableItemTypeData.BlockColorDictionary[worker.BlockColor]);
                        }
                    } else {
                        continue;
                    }
                    // Flagged as killed by a special, so blocks indestructible from specials
                    // survive, and with ShowExplosion true for the particle burst.
                    worker.KillBlock(false, true, this.SavedFor_ProcessFireOnClearBehavior_KillingChainNumber, true, BlockClearingMethod.Crystalliziation);
                }
                // The sound plays once per crystalizer even if no neighbor was converted.
                Game.Instance.PlaySound("CrystalBreak");
                break;
            // Ice reaches all eight surrounding blocks, chain members included. Plain blocks get
            // their direction locked and Cured blocks turn Sick at the start of their next cycle
            // through WillBecomeSpecial.
            case SpecialBlockType.Ice:
                this.FillWorkingBlocksWithAllAdjacentNonDying(false);
                foreach (Block worker in this.workingBlocks)
                {
                    if (this.Board != null && this.Board.blocksToFireClearBehavior.Contains(worker))
                    {
                        continue;
                    }
                    if (worker.Special == SpecialBlockType.None)
                        worker.IsDirectionLocked = true;
                    if (worker.Special == SpecialBlockType.Cured)
                        worker.WillBecomeSpecial = SpecialBlockType.Sick;
                }
                Game.Instance.PlaySound("Ice");
                break;
            // Fire reaches all eight surrounding blocks outside chains. Tinder burns at once;
            // every other neighbor, special or plain, is marked to turn Charred on its next cycle.
            case SpecialBlockType.Fire:
                this.FillWorkingBlocksWithAllAdjacentNonDying(true);
                foreach (Block worker in this.workingBlocks)
                {
                    if (this.Board != null && this.Board.blocksToFireClearBehavior.Contains(worker))
                    {
                        continue;
                    }
                    if (worker.Special == SpecialBlockType.Tinder)
                        worker.KillBlock(false, false, this.SavedFor_ProcessFireOnClearBehavior_KillingChainNumber, false, BlockClearingMethod.AdjacentChain);
                    else
                        worker.WillBecomeSpecial = SpecialBlockType.Charred;
                }
                Game.Instance.PlaySound("Fireball");
                break;
        }
    }

    /// <summary>
    /// Fills our working blocks list with all non-dying blocks that are adjacent to us
    /// </summary>
    public void FillWorkingBlocksWithAllAdjacentNonDying(bool NonChainOnly)
    {
        // The list is cleared first, so a block with no board returns an empty list. Dying blocks
        // and this block are never included.
        this.workingBlocks.Clear();
        if (this.Board == null)
            return;

        // With T as the tile size the window spans 1.5 T on each side of this block's left and top
        // edges. Grid neighbors at plus or minus T fall inside and blocks two tiles away do not,
        // so the result is the surrounding 3 by 3 ring, including partly fallen blocks within half
        // a tile of those spots.
        int x1 = this.XSim - Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 2);
        int y1 = this.YSim - Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 2);
        int x2 = this.RightSim + (Configuration.TileDimensionsSim / 2);
        int y2 = this.BottomSim + (Configuration.TileDimensionsSim / 2);

        foreach (Block otherBlock in this.Board.Blocks)
        {
            // Any count of 0 or more counts as dying, including blocks whose count has already
            // reached 0.
            if (otherBlock.DyingCountRemaining >= 0 || otherBlock == this)
                continue;
            if (NonChainOnly &&
                otherBlock.CurrentChain != null)
                continue;

            // Only top-left corners are tested, so the window alone decides adjacency regardless
            // of the other block's size.
            if (otherBlock.XSim >= x1 && otherBlock.XSim <= x2 &&
                otherBlock.YSim >= y1 && otherBlock.YSim <= y2)
                this.workingBlocks.Add(otherBlock);
        }
    }

    /// <summary>
    /// Fills our working blocks list with only the directly adjacent blocks that are not dying.
    /// </summary>
    public void FillWorkingBlocksWithLimitedAdjacentNonDying(bool NonChainOnly)
    {
        // Same outer window as FillWorkingBlocksWithAllAdjacentNonDying, trimmed to the four side
        // neighbors.
        this.workingBlocks.Clear();
        if (this.Board == null)
            return;

        int x1 = this.XSim - Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 2);
        int y1 = this.YSim - Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 2);
        int x2 = this.RightSim + (Configuration.TileDimensionsSim / 2);
        int y2 = this.BottomSim + (Configuration.TileDimensionsSim / 2);
        // With T as the tile size these inner bounds are this block's left and top edges minus
        // 0.75 T and its edges plus 1.25 T, computed with integer division of T by 4.
        int innerX1 = x1 + Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 4);
        int innerY1 = y1 + Configuration.TileDimensionsSim - (Configuration.TileDimensionsSim / 4);
        int innerX2 = x2 - (Configuration.TileDimensionsSim / 4);
        int innerY2 = y2 - (Configuration.TileDimensionsSim / 4);

        foreach (Block otherBlock in this.Board.Blocks)
        {
            if (otherBlock.DyingCountRemaining >= 0 || otherBlock == this)
                continue;
            if (NonChainOnly &&
                otherBlock.CurrentChain != null)
                continue;

            if (otherBlock.XSim >= x1 && otherBlock.XSim <= x2 &&
                otherBlock.YSim >= y1 && otherBlock.YSim <= y2)
            {
                //Check that it's in the inner section.
                if (otherBlock.XSim < innerX1)
                {
                    if (otherBlock.YSim < innerY1 || otherBlock.BottomSim > innerY2)
                    {
                        continue;
                    }
                }
                else if (otherBlock.RightSim > innerX2)
                {
                    if (otherBlock.YSim < innerY1 || otherBlock.BottomSim > innerY2)
                    {
                        continue;
                    }
                }
                this.workingBlocks.Add(otherBlock);
            }
        }
    }

    /// <summary>
    /// Blocks above will be forced to hard fall
    /// </summary>
    public void CauseBlocksAboveToHardFall(Chain FromChain)
    {
        // Nothing happens for a block without a board or one already below the board's bottom.
        if (this.Board == null)
            return;
        if (this.YSim > this.Board.SimPixelHeight)
            return;

        switch (this.MethodByWhichIWasCleared)
        {
            //not a big deal if we don't block it from falling -- and this can cause the chain to try to go on infinitely
            case BlockClearingMethod.Eater:
            case BlockClearingMethod.Evaporation:
                return;
        }

        Block closestBlockAbove = null;

        // Finds blocks entirely above this one that overlap its column horizontally.
        foreach (Block aboveBlock in this.Board.Blocks)
        {
            if (aboveBlock.YSim >= this.YSim ||
                aboveBlock == this)
                continue;

            //isn't in our column
            if (aboveBlock.XSim + Configuration.TileDimensionsSim <= this.XSim || 
                aboveBlock.XSim >= this.XSim + Configuration.TileDimensionsSim)
                continue;

            if (aboveBlock.BottomSim > this.YSim)
                continue;

            // Every such block loses its tile claim, so on its next Move it is free and starts to
            // fall into the gap.
            aboveBlock.UnclaimTile();

            // Only blocks whose bottom is within 5000 sims of this block's top become the
            // candidate; when several qualify, a later one in Board.Blocks replaces an earlier
            // one.
            if (aboveBlock.BottomSim < this.YSim - 5000)
                continue;

            closestBlockAbove = aboveBlock;
        }

        // A block that claims the tile directly above takes precedence over the scan's candidate.
        if (this.ClaimedTile != null &&
            this.ClaimedTile.TileAbove != null &&
            this.ClaimedTile.TileAbove.ClaimedBlock != null)
        {
            closestBlockAbove = this.ClaimedTile.TileAbove.ClaimedBlock;
        }

        // Immobile blocks never get a hard landing.
        if (closestBlockAbove != null && closestBlockAbove.specialData != null && closestBlockAbove.specialData.IsImmobile)
            closestBlockAbove = null;

        if (closestBlockAbove != null)
        {
            // Move snapshots this flag into LastWillHaveHardLanding; when the block then lands
            // outside a chain it emits a stream on its own.
            closestBlockAbove.WillHaveHardLanding = true;

            if (Game.Instance.GameSettings.DeveloperDebugLogging)
            {
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.StartRecord(DebugLogToDisk.GetBlockDescription(this));
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord(DebugLogToDisk.GetBlockDescription(closestBlockAbove));
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord(closestBlockAbove.NextChainAddedBlockCount.ToString());
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord(this.CurrentChain.BlocksInChainCount.ToString());
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord(this.CurrentChain.AddedBlockCount.ToString());
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord(closestBlockAbove.NextChainNumber.ToString());
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.AddToRecord((FromChain.ChainNumber + 1).ToString());
                DebugLogToDisk.DebugLog_RemovingBlockFromChain.CommitRecord();
            }
            
            // The candidate inherits the chain's progress so a stream it starts continues the
            // count. Example: chain number 2 with 5 blocks and 3 added gives the candidate added
            // count 8 and next chain number 3, unless an override start count is set on this
            // block.
            if (FromChain != null)
            {
                if (this.StartingBlockCountForChainTriggeredByBlockFallingIntoThisOnesPlace != 0)
                    closestBlockAbove.NextChainAddedBlockCount = this.StartingBlockCountForChainTriggeredByBlockFallingIntoThisOnesPlace;
                else
                    closestBlockAbove.NextChainAddedBlockCount = FromChain.BlocksInChainCount + FromChain.AddedBlockCount;
                // Move resets these Next values to 1, 1 and 0 unless the block is still waiting
                // for a hard landing outside a chain, so they survive only until that landing.
                closestBlockAbove.NextChainNumber = FromChain.ChainNumber + 1;
                closestBlockAbove.NextChainNumberWithoutBonuses = FromChain.ChainNumberWithoutBonuses + 1;
            }
        }
    }

    /// <summary>
    /// Handles turning us landing, into the popping animation
    /// </summary>
    public void Explode()
    {
        // Six particles: two fast and two slower ones heading up and outward, and two fast
        // sideways ones drifting down. A negative Y change goes upward because y grows downward.
        this.DropStreamExplosion(-Configuration.StreamExplosionFullSpeedSim, -Configuration.StreamExplosionFullSpeedSim);
        this.DropStreamExplosion(Configuration.StreamExplosionFullSpeedSim, -Configuration.StreamExplosionFullSpeedSim);
        this.DropStreamExplosion(-Configuration.StreamExplosionPartSpeedSim, -Configuration.StreamExplosionPartSpeedSim);
        this.DropStreamExplosion(Configuration.StreamExplosionPartSpeedSim, -Configuration.StreamExplosionPartSpeedSim);
        this.DropStreamExplosion(-Configuration.StreamExplosionFullSpeedSim, Configuration.StreamExplosionPartSpeedSim);
        this.DropStreamExplosion(Configuration.StreamExplosionFullSpeedSim, Configuration.StreamExplosionPartSpeedSim);
    }

    /// <summary>
    /// Handles the destruction like nukes
    /// </summary>
    public void DestroyAdjacentBlocksOfSameColor()
    {
        // A colorless block cannot seed the spread.
        if (this.BlockColor == null)
            return;

        // Flood fill through the eight surrounding blocks outside chains. Each same-colored plain
        // neighbor is killed and then spreads from itself; killed blocks have a count of 0 or
        // more, so later fills exclude them and the recursion ends.
        this.FillWorkingBlocksWithAllAdjacentNonDying(true);
        foreach (Block worker in this.workingBlocks)
        {
            if (worker.Special != SpecialBlockType.None)
                continue;

            // Colors are compared by index, not by reference.
            if (worker.BlockColor != null && worker.BlockColor.ColorIndex == this.BlockColor.ColorIndex)
            {
                // Killed with chain number 0, so these blocks add no score, and with
                // IsKilledFromChain false, so they trigger no special neighbor effects.
                worker.KillBlock(false, false, 0, false, BlockClearingMethod.ColorReaction);
                worker.DestroyAdjacentBlocksOfSameColor();
            }
        }
    }
    /// <summary>
    /// Handles checking to see if we let a stream of a certain color to emit from us 
    /// (note that this bool doesn't take into account weird special types that have direction locks, etc, 
    /// so check other things as well when testing EmitStream)
    /// </summary>
    public BlockMatchType GetBlockMatchesColor(BlockColor Color)
    {
        // The checks run in priority order. QuadRepeater, Inverter and Energizer match any stream,
        // even a colorless or all-matching one, before the color guard below.
        switch (this.special)
        {
            case SpecialBlockType.QuadRepeater:
                return BlockMatchType.FullMatch;
            case SpecialBlockType.Inverter:
            case SpecialBlockType.Energizer:
                return BlockMatchType.NonRedirectingMatch;
        }

        // Colorless and all-matching streams match nothing else.
        if (Color == null || Color.MatchesAll)
            return BlockMatchType.NoMatch;

        switch (this.special)
        {
            // Reactive blocks match only the single color index their special data names.
            case SpecialBlockType.Reactive1:
            case SpecialBlockType.Reactive2:
            case SpecialBlockType.Reactive3:
            case SpecialBlockType.Reactive4:
            case SpecialBlockType.Reactive5:
            case SpecialBlockType.Reactive6:
                if (this.SpecialData != null && Color.ColorIndex == this.SpecialData.MatchesColorIndex)
                    return BlockMatchType.FullMatch;
                break;
        }

        // Full match on the same color object, or on any color when the block itself matches all
        // colors.
        if (this.BlockColor != null)
        {
            if (Color == this.BlockColor || this.BlockColor.MatchesAll)
                return BlockMatchType.FullMatch;
        }

        // On Bumpers boards a plain block of another color redirects the stream instead of ending
        // it; on other boards the same hit is NoMatch.
        if (this.special == SpecialBlockType.None &&
            this.Board != null &&
            this.Board.GameStyles.Contains(GameStyle.Bumpers))
            return BlockMatchType.StreamRedirectMatch;

        return BlockMatchType.NoMatch;
    }
    /// <summary>
    /// Handles checking to see if we let a stream of a certain color to END at us
    /// </summary>
    public bool GetBlockAbsorbsColor(BlockColor Color)
    {
        // Colorless and all-matching streams never end here.
        if (Color == null || Color.MatchesAll)
            return false;

        // These specials stop any real color; other specials stop only the color index their data
        // blocks.
        switch (this.Special)
        {
            case SpecialBlockType.Stone:
            case SpecialBlockType.Tinder:
            case SpecialBlockType.Metal:
            case SpecialBlockType.Turnip:
            case SpecialBlockType.WallSolid:
            case SpecialBlockType.Apple:
            case SpecialBlockType.AppleGolden:
            case SpecialBlockType.StoneLiving:
            case SpecialBlockType.StoneLiving_FlipX:
                return true;
        }
        if (this.specialData != null && 
            this.specialData.BlocksColorIndex == Color.ColorIndex)
            return true;
        return false;
    }
    /// <summary>
    /// Handles checking to see if we let a stream of a certain color to EXPLODE at us, killing us and propagating chains
    /// </summary>
    public bool GetBlockReactsWithAndAbsorbsColor(BlockColor Color)
    {
        if (Color == null || Color.MatchesAll)
            return false;
        // Only blocks in the ColorReactive group whose matched color index equals the stream's
        // explode and absorb it.
        if (this.specialData != null && this.SpecialGroupData != null && this.SpecialGroupData.Type == SpecialBlockGroup.ColorReactive && this.specialData.MatchesColorIndex == Color.ColorIndex)
            return true;

        return false;
    }
#region MOVING
    /// <summary>
    /// Updates me my one tick closer to being on the screen and ready for clicks
    /// </summary>
    public void Move(bool AllowEmission, bool IsForInitialSetup)
    {
        // On the first Move only, a special with a formation animator starts a copy of it unless
        // the block skips formation.
        if (!this.HasMovedYet)
        {
            if (this.specialData != null && this.specialData.FormationAnimator != null && !this.SkipsFormation)
                this.CurrentFormationAnimation = this.specialData.FormationAnimator.GetCopy(false);

            this.HasMovedYet = true;
        }

        // Shakers advance once per Move and are dropped when their count runs out.
        if (this.OverlayShaker != null)
        {
            this.OverlayShaker.Update();
            if (this.OverlayShaker.ShakeCount <= 0)
                this.OverlayShaker = null;
        }

        if (this.WholeBlockShaker != null)
        {
            this.WholeBlockShaker.Update();
            if (this.WholeBlockShaker.ShakeCount <= 0)
                this.WholeBlockShaker = null;
        }

        // A forming block does not move at all. Dying cancels formation; during initial setup the
        // animation is not advanced, otherwise it advances one frame and the method returns, even
        // on the frame that finishes it.
        if (this.CurrentFormationAnimation != null)
        {
            if (this.DyingCountRemaining >= 0 || this.CurrentDyingAnimation != null || this.SkipsFormation)
                this.ClearFormation();
            else
            {
                if (IsForInitialSetup)
                    return; //haven't gotten our formation animation yet, so we can't move until we advance a tick
                else
                {
                    this.CurrentFormationAnimation.SetAnimation();
                    if (CurrentFormationAnimation.HasReachedEnd)
                        this.ClearFormation();
                    return;//don't move until the formation done
                }
            }
        }

        // A dying Bubble counts down in place without falling or any other processing.
        if (this.DyingCountRemaining >= 0 && this.Special == SpecialBlockType.Bubble)
        {
            this.ProcessDyingCountRemaining(IsForInitialSetup);
            return;//Bubble dies without dropping
        }

        // Specials whose group cannot move during initial setup stay where they were placed.
        if (IsForInitialSetup)
        {
            if (this.SpecialGroupData != null &&
                this.SpecialGroupData.CanMoveDuringInitialSetup == false)
                return; //this can't move during initial setup
        }

        // Eaters and pit monsters set this count to 2 on each eating tick, so the activation image
        // lingers for two more ticks after eating stops.
        if (this.CurrentActivationAnimationCountRemaining > 0)
            this.CurrentActivationAnimationCountRemaining--;
        else
        {
            if (this.CurrentActivationAnimationNonUniqueReference != null)
                this.CurrentActivationAnimationNonUniqueReference = null;
        }

        // Counted once, when the top edge has come 1000 sims past one tile above the board; e.g.
        // YSim equal to -T + 1000 puts BottomSim at 1000, just inside the board.
        if (this.ShouldBeCountedForBlockDropping && this.YSim >= -Configuration.TileDimensionsSim + 1000 && this.Board != null)
        {
            this.Board.TotalBlocksDropped++;
            this.ShouldBeCountedForBlockDropping = false;
        }

        // Same threshold as the dropping count, adding one point per newly added block.
        if (this.ShouldBeCountedForBlockAddedScoring && this.YSim >= -Configuration.TileDimensionsSim + 1000 && this.Board != null)
        {
            this.Board.BoardScore += 1;
            this.ShouldBeCountedForBlockAddedScoring = false;
        }

        // Snapshot before any movement: Render compares the positions to detect a resting block,
        // and the landing logic below reads the hard-landing flag from the previous tick.
        this.LastXSim = this.XSim;
        this.LastYSim = this.YSim;
        this.LastWillHaveHardLanding = this.WillHaveHardLanding;

        // Immobile blocks never fall or get a hard landing; they only claim their tile once
        // aligned and return before the dying countdown.
        if (this.specialData != null &&
            this.specialData.IsImmobile)
        {
            this.WillHaveHardLanding = false;
            if (this.ClaimedTile == null)
                this.TryToClaimTile(true);
            return; //immobile
        }

        switch (this.Special)
        {
            case SpecialBlockType.Fire:
            case SpecialBlockType.Ice:
                if (this.Board != null)
                {
                    if (this.Board.GameStyles.Contains(GameStyle.Puzzle))
                    {
                    }
                    else
                    {
                        // Outside Puzzle boards, Fire and Ice evaporate once older than
                        // AutoDisappearAfter seconds. Example: described at second 10 with a limit
                        // of 8, the block evaporates at second 19. The count of 0 ends it at once,
                        // and Evaporation keeps CauseBlocksAboveToHardFall from starting hard
                        // landings.
                        if (this.Board.GameSecond - this.LastGameSecondDescSet > this.Board.ActionDifficultyData.AutoDisappearAfter)
                        {
                            this.DyingCountRemaining = 0;
                            this.MethodByWhichIWasCleared = BlockClearingMethod.Evaporation;
                            return;
                        }
                    }
                }
                break;
            // Eaters and pit monsters release their tile every tick so they keep sinking into what
            // they eat.
            case SpecialBlockType.Eater:
            case SpecialBlockType.PitMonster:
                this.UnclaimTile();
                break;
            case SpecialBlockType.Bubble:
                break;
            case SpecialBlockType.Charred:
                break;
        }

        switch (this.Special)
        {
            case SpecialBlockType.EmissionStatue:
            case SpecialBlockType.EmissionStatue_FlipX:
                // Statues act on the first cycle of every 15th game second, never at second 0. A
                // plain color, EmissionStatue, faces right and the FlipX form faces left.
                if (this.ClaimedTile != null &&
                    this.Board != null &&
                    this.Board.GameSecondCycleCount == 0 && 
                    this.Board.GameSecond > 0 &&
                    this.Board.GameSecond % 15 == 0)
                {
                    BlockColor colorPushedToDebug = null;
                    //these emit in the direction they're immobile into, UNLESS there's nothing there, which causes them to flip around and will fail to do so if there's another statue
                    if (this.Special == SpecialBlockType.EmissionStatue)
                    {
                        // With no tile on the facing side the statue flips on its next cycle
                        // instead of emitting. A neighbor tile that is empty or holds a special
                        // produces no emission.
                        if (this.ClaimedTile.TileToRight == null)
                        {
                            this.WillBecomeSpecial = SpecialBlockType.EmissionStatue_FlipX;
                            return;
                        }
                        else if (this.ClaimedTile.TileToRight.ClaimedBlock != null &&
                                 this.ClaimedTile.TileToRight.ClaimedBlock.SpecialData == null)
                        {
                            colorPushedToDebug = this.ClaimedTile.TileToRight.ClaimedBlock.BlockColor;
                        }
                    }
                    else
                    {
                        if (this.ClaimedTile.TileToLeft == null)
                        {
                            this.WillBecomeSpecial = SpecialBlockType.EmissionStatue;
                            return;
                        }
                        else if (this.ClaimedTile.TileToLeft.ClaimedBlock != null &&
                                 this.ClaimedTile.TileToLeft.ClaimedBlock.SpecialData == null)
                        {
                            colorPushedToDebug = this.ClaimedTile.TileToLeft.ClaimedBlock.BlockColor;
                        }
                    }
                    // EmitStream on a statue builds a fresh chain in the neighbor's color and
                    // sends a horizontal stream from the statue.
                    if (colorPushedToDebug != null)
                        this.EmitStream(null, colorPushedToDebug, false, false, false, UsableItemType.Length, BlockMatchType.FullMatch, null);
                }
                break;
            case SpecialBlockType.StoneLiving:
            case SpecialBlockType.StoneLiving_FlipX:
                // Living stones act every 10th game second: they swap with the block on the facing
                // side, or flip direction when that side is the board edge or an empty tile.
                if (this.ClaimedTile != null &&
                    this.Board != null &&
                    this.Board.GameSecondCycleCount == 0 &&
                    this.Board.GameSecond > 0 &&
                    this.Board.GameSecond % 10 == 0)
                {
                    Block swapBlock = null;
                    //these emit in the direction they're immobile into, UNLESS there's nothing there, which causes them to flip around and will fail to do so if there's another statue
                    if (this.Special == SpecialBlockType.StoneLiving)
                    {
                        if (this.ClaimedTile.TileToRight == null ||
                            this.ClaimedTile.TileToRight.ClaimedBlock == null)
                        {
                            this.WillBecomeSpecial = SpecialBlockType.StoneLiving_FlipX;
                            Game.Instance.PlaySound("Living");
                            return;
                        }
                        else
                            swapBlock = this.ClaimedTile.TileToRight.ClaimedBlock;

                    }
                    else
                    {
                        if (this.ClaimedTile.TileToLeft == null ||
                            this.ClaimedTile.TileToLeft.ClaimedBlock == null)
                        {
                            this.WillBecomeSpecial = SpecialBlockType.StoneLiving;
                            Game.Instance.PlaySound("Living");
                            return;
                        }
                        else
                            swapBlock = this.ClaimedTile.TileToLeft.ClaimedBlock;

                    }
                    // SwapWithBlock clears both tile claims, so both blocks resettle on later
                    // ticks.
                    if (swapBlock != null)
                    {
                        this.SwapWithBlock(swapBlock);
                        Game.Instance.PlaySound("Living");
                    }
                }
                break;
        }

        // The floor defaults to the board's bottom; blocks whose group floats rest on the water
        // line instead while there is water.
        int waterFloorSim = this.Board.SimPixelHeight;
        int waterLineSim = this.Board.GetWaterLevel();
        bool claimeTileIfSet = false;
        bool cancelFallDueToWater = false;
        
        // Floaters and fish both ignore normal gravity while there is water, but only floaters
        // move their floor up to the line.
        if (this.Board.WaterLevel > 0)
        {
            if (this.SpecialGroupData != null && this.SpecialGroupData.FloatsInWater)
            {
                waterFloorSim = waterLineSim;
                cancelFallDueToWater = true;
            }
            switch (this.Special)
            {
                case SpecialBlockType.WaterFish:
                    cancelFallDueToWater = true;
                    break;
            }
        }

        // The block's bottom is at or below the water line, so it is submerged. Fire is doused
        // into Charred on its next cycle, a sponge dies from water, and floaters are told to claim
        // a tile rather than move.
        if (waterLineSim <= this.BottomSim)
        {
            switch (this.Special)
            {
                case SpecialBlockType.Fire:
                    this.WillBecomeSpecial = SpecialBlockType.Charred;
                    Game.Instance.PlaySound("FireHiss");
                    return;
                case SpecialBlockType.Sponge:
                    this.KillBlock(false, false, 0, true, BlockClearingMethod.Water);
                    break;
            }
            if (this.SpecialGroupData != null && this.SpecialGroupData.FloatsInWater)
                claimeTileIfSet = true;
        }
        else if (waterLineSim > this.BottomSim)
        {
            switch (this.Special)
            {
                case SpecialBlockType.WaterFish:
                    this.KillBlock(false, false, 0, true, BlockClearingMethod.Water);
                    return;
            }
        }

        // A fish that reaches below the floor claims a tile rather than moving further.
        if (waterFloorSim < this.BottomSim)
        {
            switch (this.Special)
            {
                case SpecialBlockType.WaterFish:
                    claimeTileIfSet = true;
                    break;
            }
        }
        // A block below its floor cannot keep a tile claim.
        if (this.BottomSim > waterFloorSim)
            this.UnclaimTile();

        // A jumping block never keeps a tile and does not fall this tick; the jump code below
        // moves it.
        if (this.CurrentJumpRate != 0)
        {
            claimeTileIfSet = true;
            this.UnclaimTile();
        }

        // Free blocks, those with no claimed tile, fall, jump, land and may emit; blocks holding a
        // tile go to the else branch at the end.
        if (this.ClaimedTile == null)
        {
            // Submerged blocks accelerate by the underwater step up to the underwater cap.
            if (waterLineSim < this.BottomSim)
            {
                this.CurrentFallRate += Configuration.BlockFallUnderwaterAccelerationSim;
                if (this.CurrentFallRate > Configuration.BlockFallUnderwaterMaxRateSim)
                    this.CurrentFallRate = Configuration.BlockFallUnderwaterMaxRateSim;
            }
            else
            {
                // The splash plays when the water line is between 5000 sims above and 1000 sims
                // below the point one tile under the block's bottom, and only if the block is
                // falling faster than the underwater cap plus three times the underwater
                // acceleration.
                if (waterLineSim < this.BottomSim + Configuration.TileDimensionsSim + 1000)
                {
                    if (waterLineSim >= this.BottomSim + Configuration.TileDimensionsSim - 5000)
                    {
                        if (this.CurrentFallRate > Configuration.BlockFallUnderwaterMaxRateSim + Configuration.BlockFallUnderwaterAccelerationSim3X)
                            Game.Instance.PlaySoundIfNotPlaying("Splash");
                    }
                }
                // Graviton boards and the Barbell item add twice the normal acceleration with no
                // cap, Featherweight and Feather use their own smaller step and cap, and all other
                // cases accelerate normally up to BlockFallMaxRateSim.
                if (Board.GameStyles.Contains(GameStyle.Graviton) ||
                    Board.CurrentGlobalItemMode == UsableItemType.Barbell)
                    this.CurrentFallRate += Configuration.BlockFallAccelerationSim + Configuration.BlockFallAccelerationSim;
                else if (Board.GameStyles.Contains(GameStyle.Featherweight) ||
                         Board.CurrentGlobalItemMode == UsableItemType.Feather)
                {
                    this.CurrentFallRate += Configuration.BlockFallFeatherweightAccelerationSim;
                    if (this.CurrentFallRate > Configuration.BlockFallFeatherweightMaxRateSim)
                        this.CurrentFallRate = Configuration.BlockFallFeatherweightMaxRateSim;
                }
                else
                {
                    if (this.CurrentFallRate < Configuration.BlockFallMaxRateSim)
                    {
                        this.CurrentFallRate += Configuration.BlockFallAccelerationSim;
                        if (this.CurrentFallRate > Configuration.BlockFallMaxRateSim)
                            this.CurrentFallRate = Configuration.BlockFallMaxRateSim;
                    }
                }
            }

            //If we just landed, try to claim that spot!
            if (claimeTileIfSet)
                this.TryToClaimTile(true);
            else
            {
                // The fall is applied here. A floating block that ends up below its floor is
                // pulled back one tile above it and claims a tile there.
                this.SetY(this.YSim + this.CurrentFallRate, false);

                if (cancelFallDueToWater && this.BottomSim > waterFloorSim)
                {
                    this.ShiftUpwards(waterFloorSim - Configuration.TileDimensionsSim);
                    this.TryToClaimTile(true);
                }
            }

            // Landing state for the rest of this tick. blockedAbove is set by any landing on a
            // block, wall or floor; areaAboveIsSolid2 stays true only for floor and wall landings;
            // BlockedHardFallAbove3 means the block landed on one that is still falling;
            // areaAboveIsTotallyStationary5 means that block falls more slowly.
            bool blockedAbove = false;
            bool areaAboveIsSolid2 = true;
            bool BlockedHardFallAbove3 = false;
            bool areaAboveIsTotallyStationary5 = false;
            int totalSuccessfullyClaimedFalls = 0;
            int loopcount = 0;

            // Each jump tick the rate grows by the jump acceleration up to its cap and the block
            // moves up by it. The last step moves only what remains: with 10000 remaining and a
            // rate of 6000, one tick moves 6000, and the next moves the final 4000 and ends the
            // jump.
            if (this.CurrentJumpRate != 0)
            {
                this.CurrentJumpRate += Configuration.BlockJumpAccelerationSim;
                if (this.CurrentJumpRate > Configuration.BlockJumpMaxRateSim)
                    this.CurrentJumpRate = Configuration.BlockJumpMaxRateSim;
                if (this.CurrentJumpRate < this.CurrentJumpRemaining)
                {
                    this.CurrentJumpRemaining -= this.CurrentJumpRate;
                    this.ShiftUpwards(this.YSim - this.CurrentJumpRate);
                }
                else
                {
                    // The final shift moves the block by the remaining height, which is then
                    // set to zero.
                    this.ShiftUpwards(this.YSim - this.CurrentJumpRemaining);
                    this.CurrentJumpRemaining = 0;
                    this.CurrentJumpRate = 0;
                }
            }

            // These specials are not stopped by the floor; once their top passes the board's
            // bottom they are destroyed, silently during setup and otherwise with a fall-through
            // kill and a metal or stone sound.
            switch (this.Special)
            {
                case SpecialBlockType.Stone:
                case SpecialBlockType.MetalGrille:
                case SpecialBlockType.MagnetBlue:
                case SpecialBlockType.MagnetRed:
                case SpecialBlockType.QuadRepeater:
                case SpecialBlockType.FlipperBig:
                case SpecialBlockType.FlipperSmall:
                case SpecialBlockType.FlipperSmall_Inverse:
                case SpecialBlockType.ColorBlocker1:
                case SpecialBlockType.ColorBlocker2:
                case SpecialBlockType.ColorBlocker3:
                case SpecialBlockType.ColorBlocker4:
                case SpecialBlockType.ColorBlocker5:
                case SpecialBlockType.ColorBlocker6:
                case SpecialBlockType.Sick:
                case SpecialBlockType.Cured:
                case SpecialBlockType.StoneLiving:
                case SpecialBlockType.StoneLiving_FlipX:
                case SpecialBlockType.Inverter:
                case SpecialBlockType.Energizer:
                    if (this.YSim > this.Board.SimPixelHeight)
                    {
                        if (IsForInitialSetup)
                            this.DyingCountRemaining = 0;
                        else
                        {
                            this.KillBlock(false, false, this.NextChainNumber, false, BlockClearingMethod.FallThrough);
                            switch(this.Special) {
                            case SpecialBlockType.MetalGrille:
                            case SpecialBlockType.MagnetBlue:
                            case SpecialBlockType.MagnetRed:
                            case SpecialBlockType.QuadRepeater:
                            case SpecialBlockType.FlipperBig:
                            case SpecialBlockType.FlipperSmall:
                            case SpecialBlockType.FlipperSmall_Inverse:
                            case SpecialBlockType.Inverter:
                            case SpecialBlockType.Energizer:
                                Game.Instance.PlaySound("MetalDeath");
                                break;
                            default:
                                Game.Instance.PlaySound("StoneBreak");
                                break;
                            }
                        }
                        return;//not supposed to go through bottom
                    }
                    break;
                // Eaters and pit monsters are also destroyed on falling through, scoring with
                // chain number 0.
                case SpecialBlockType.Eater:
                case SpecialBlockType.PitMonster:
                    if (this.YSim > this.Board.SimPixelHeight)
                    {
                        if (IsForInitialSetup)
                            this.DyingCountRemaining = 0;
                        else
                            this.KillBlock(false, false, 0, false, BlockClearingMethod.FallThrough);
                        return;//not supposed to go through bottom
                    }
                    break;
                // Glass breaks as soon as its bottom edge passes the board's bottom, earlier than
                // the specials above, and does not return, so the landing code below still runs.
                case SpecialBlockType.Glass:
                    if (this.BottomSim > this.Board.SimPixelHeight)
                    {
                        if (IsForInitialSetup)
                            this.DyingCountRemaining = 0;
                        else
                        {
                            this.KillBlock(false, false, this.NextChainNumber, false, BlockClearingMethod.BreakFromFall);
                            Game.Instance.PlaySound("GlassBreak");
                        }
                    }
                    break;
                default:
                    // For other types a bottom past the floor counts as landing.
                    if (this.BottomSim > waterFloorSim)
                    {
                        blockedAbove = true;

                        // Without water support the block is snapped to the bottom row, then
                        // placed on top of any block whose top lies inside its span or shares its
                        // top.
                        if (!cancelFallDueToWater)
                        {
                            this.ShiftUpwards(this.Board.SimPixelHeight - Configuration.TileDimensionsSim);
                            foreach (Block otherBlock in this.Board.Blocks)
                            {
                                loopcount++;
                                if (otherBlock == this)
                                    continue;

                                // Edible blocks ignore pit monsters here so they can sink into
                                // them.
                                if (otherBlock.Special == SpecialBlockType.PitMonster &&
                                    (this.specialData == null || this.specialData.CanBeEaten))
                                    continue;

                                //isn't in our column
                                if (otherBlock.XSim + Configuration.TileDimensionsSim <= this.XSim ||
                                    otherBlock.XSim >= this.XSim + Configuration.TileDimensionsSim)
                                    continue;

                                if (otherBlock.YSim > this.YSim && otherBlock.YSim < this.BottomSim ||
                                    this.YSim == otherBlock.YSim)
                                {
                                    totalSuccessfullyClaimedFalls++;
                                    // The landed block keeps the slower fall rate of a block below
                                    // that is still falling, otherwise stops.
                                    if (otherBlock.CurrentFallRate > 0 && otherBlock.CurrentFallRate < this.CurrentFallRate)
                                        this.CurrentFallRate = otherBlock.CurrentFallRate;
                                    else
                                        this.CurrentFallRate = 0;
                                    areaAboveIsSolid2 = false;
                                    this.ShiftUpwards(otherBlock.YSim - Configuration.TileDimensionsSim);
                                    this.TryToClaimTile(true);
                                    blockedAbove = true;
                                }
                            }
                        }
                        else if (cancelFallDueToWater)
                        {
                            // A floating block moves by BlockRiseInWaterRate; if that would put
                            // its bottom above the water line, it is placed with its bottom on the
                            // line and claims a tile.
                            int desiredMove = this.YSim + Configuration.BlockRiseInWaterRate;
                            if (desiredMove + Configuration.TileDimensionsSim < waterLineSim)
                            {
                                desiredMove = waterLineSim - Configuration.TileDimensionsSim;
                                this.ShiftUpwards(desiredMove);
                                this.TryToClaimTile(true);
                            }
                            else
                                this.ShiftUpwards(desiredMove);
                        }
                    }
                    break;
            }

            // When not already stopped by the floor, scans blocks in this column whose top lies
            // inside this block's span. Pit monsters and eaters may eat instead of being landed
            // on.
            if (!blockedAbove)
            {
                // Specials that land on dying blocks, while a hard landing is pending, are stopped
                // by a dying block without taking part in the hard-fall bookkeeping.
                bool isSpecialInLiveMatch3 = (this.SpecialData != null && this.SpecialData.LandsOnDyingBlocks && this.LastWillHaveHardLanding);
                bool blockAboveToggle4 = false;

                //now do things like remove us instantly from the board because we're eaten, or move us downwards because our neighbors are eating
                foreach (Block otherBlock in this.Board.Blocks)
                {
                    loopcount++;
                    if (otherBlock == this)
                        continue;

                    //isn't in our column
                    if (otherBlock.XSim + Configuration.TileDimensionsSim <= this.XSim ||
                        otherBlock.XSim >= this.XSim + Configuration.TileDimensionsSim)
                        continue;

                    if (otherBlock.YSim > this.YSim && otherBlock.YSim < this.BottomSim ||
                        this.YSim == otherBlock.YSim)
                    {
                        totalSuccessfullyClaimedFalls++;
                        blockAboveToggle4 = false;

                        switch (otherBlock.Special)
                        {
                            // A pit monster below eats the block, except during setup, for
                            // inedible blocks, and for other eaters and pit monsters.
                            case SpecialBlockType.PitMonster:
                                if (IsForInitialSetup)
                                    break;
                                if (this.specialData != null &&
                                    (
                                     (this.specialData.IndestructibleFromSpecials &&
                                      this.specialData.CanBeEaten == false) ||
                                     this.specialData.CanBeEaten == false))
                                    break;
                                switch (this.Special)
                                {
                                    case SpecialBlockType.PitMonster:
                                    case SpecialBlockType.Eater:
                                        break;
                                    default:
                                        // Once this block's bottom has sunk more than 35250 sims
                                        // past the monster's top, it is eaten. A Charred block is
                                        // queued at the monster's position carrying this block's
                                        // color and, for plain blocks, its direction, which
                                        // KillBlock's Charred branch restores later.
                                        if (otherBlock.YSim < this.BottomSim - 35250)
                                        {
                                            if (this.specialData != null &&
                                                this.specialData.KillsEaterUponEating)
                                                otherBlock.KillBlock(false, false, 0, true, BlockClearingMethod.EaterAteBadThing);
                                            Block replacement = otherBlock.Board.CreateSpecialBlock(otherBlock.XSim, otherBlock.YSim, otherBlock.Column,
                                                                                                    SpecialBlockGroup.Charred);
                                            if (this.Special == SpecialBlockType.None)
                                                replacement.DirectionBeforeBecomingSpecial = this.Direction;
                                            replacement.ColorBeforeBecomingSpecial = this.BlockColor;
                                            this.KillBlock(false, false, 0, true, BlockClearingMethod.Eater);
                                            this.NumberCyclesBeforeNextSoundEffect = 0;
                                            otherBlock.Board.blocksToBeAdded.Add(replacement);
                                            // The monster's YSim is changed directly here, so its
                                            // BottomSim and display values are not recomputed by
                                            // this line; if this block is above it, the two then
                                            // trade positions through SetY.
                                            otherBlock.YSim -= 1000;
                                            if (this.YSim < otherBlock.YSim)
                                            {
                                                int swapSpot = this.YSim;
                                                this.SetY(otherBlock.YSim, true);
                                                otherBlock.SetY(swapSpot, true);
                                            }
                                            blockAboveToggle4 = true;
                                            return;
                                        }

                                        // While not yet eaten, the block sinks at the pit monster
                                        // eating rate plus the monster's own fall rate, and the
                                        // monster shows its activation image.
                                        this.CurrentFallRate = Configuration.PitMonsterEatingFallRate;
                                        if (otherBlock.CurrentFallRate > 0)
                                            this.CurrentFallRate += otherBlock.CurrentFallRate;

                                        if (otherBlock.specialData != null)
                                        {
                                            otherBlock.CurrentActivationAnimationNonUniqueReference = otherBlock.specialData.ActivationAnimator;
                                            otherBlock.CurrentActivationAnimationCountRemaining = 2;
                                        }

                                        // The sound is throttled by a per-block countdown, here at
                                        // most once every 18 ticks.
                                        if (this.NumberCyclesBeforeNextSoundEffect <= 0)
                                        {
                                            Game.Instance.PlaySound("PitMonster");
                                            this.NumberCyclesBeforeNextSoundEffect = 17;
                                        }
                                        else
                                            this.NumberCyclesBeforeNextSoundEffect--;
                                        blockAboveToggle4 = true;
                                        break;
                                }
                                break;
                        }

                        // Ordinary landing logic; an Eater on top may eat the block below instead.
                        if (!blockAboveToggle4)
                        {
                            bool landsOnOtherBlock = true;
                            switch (this.Special)
                            {
                                case SpecialBlockType.Eater:
                                    // An Eater cannot eat blocks whose special data forbids
                                    // eating, and lands on them like any other block.
                                    if (otherBlock.specialData != null &&
                                     (
                                      (otherBlock.specialData.IndestructibleFromSpecials &&
                                       otherBlock.specialData.CanBeEaten == false) ||
                                      otherBlock.specialData.CanBeEaten == false))
                                        break;
                                    landsOnOtherBlock = false;
                                    // Once this Eater's bottom has sunk more than 41125 sims past
                                    // the other block's top, the other block is eaten; a block
                                    // flagged to kill eaters takes the Eater with it.
                                    if (otherBlock.YSim < this.BottomSim - 41125)
                                    {
                                        if (otherBlock.specialData != null &&
                                            otherBlock.specialData.KillsEaterUponEating)
                                            this.KillBlock(false, false, 0, true, BlockClearingMethod.EaterAteBadThing);
                                        otherBlock.KillBlock(false, false, 0, true, BlockClearingMethod.Eater);
                                        this.NumberCyclesBeforeNextSoundEffect = 0;
                                    }
                                    else
                                    {
                                        // Until then the Eater sinks at the eating rate, shows its
                                        // activation image, and chomps at most once every 16
                                        // ticks.
                                        this.CurrentFallRate = Configuration.EaterEatingFallRate;
                                        if (this.specialData != null)
                                        {
                                            this.CurrentActivationAnimationNonUniqueReference = this.specialData.ActivationAnimator;
                                            this.CurrentActivationAnimationCountRemaining = 2;
                                        }

                                        if (this.NumberCyclesBeforeNextSoundEffect <= 0)
                                        {
                                            Game.Instance.PlaySound("Chomp");
                                            this.NumberCyclesBeforeNextSoundEffect = 15;
                                        }
                                        else
                                            this.NumberCyclesBeforeNextSoundEffect--;
                                    }
                                    break;
                            }

                            // Landing places this block on top of the other and takes the other's
                            // fall rate if it is falling more slowly, otherwise stops it.
                            if (landsOnOtherBlock)
                            {
                                // A special that lands on dying blocks, resting on one, is stopped
                                // without recording a hard-fall block below.
                                if (isSpecialInLiveMatch3 && otherBlock.DyingCountRemaining >= 0)
                                {
                                    blockedAbove = true;
                                }
                                else
                                {
                                    blockedAbove = true;
                                    BlockedHardFallAbove3 = otherBlock.CurrentFallRate > 0;

                                    areaAboveIsTotallyStationary5 = BlockedHardFallAbove3 && otherBlock.CurrentFallRate > 0 && otherBlock.CurrentFallRate < this.CurrentFallRate;
                                }
                                if (otherBlock.CurrentFallRate > 0 && otherBlock.CurrentFallRate < this.CurrentFallRate)
                                    this.CurrentFallRate = otherBlock.CurrentFallRate;
                                else
                                    this.CurrentFallRate = 0;
                                areaAboveIsSolid2 = false;
                                this.ShiftUpwards(otherBlock.YSim - Configuration.TileDimensionsSim);
                                totalSuccessfullyClaimedFalls++;
                            }

                            switch (otherBlock.Special)
                            {
                                // A water balloon below pops when this block lands hard for real:
                                // emission allowed and the block below not still falling.
                                case SpecialBlockType.WaterBalloon:
                                    if (this.LastWillHaveHardLanding &&
                                        AllowEmission //only pops if we are really landing after this
                                        && !BlockedHardFallAbove3)
                                    {
                                        otherBlock.KillBlock(false, false, this.NextChainNumber, false, BlockClearingMethod.BreakFromFall);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            // Wall tiles in this column whose top lies inside this block's span stop it too,
            // placing it one tile above the wall.
            if (!blockedAbove)
            {
                GameBoardTile[,] tiles = this.Board.Tiles;
                int row2 = tiles.GetUpperBound(0);
                int col2 = tiles.GetUpperBound(1);
                for (int cycleRow = tiles.GetLowerBound(0); cycleRow <= row2; cycleRow++)
                {
                    for (int cycleCol = tiles.GetLowerBound(1); cycleCol <= col2; cycleCol++)
                    {
                        GameBoardTile tile = tiles[cycleRow, cycleCol];
                        if (tile.IsWall == false)
                            continue;

                        if (tile.Col != this.Column)
                            continue;


                        if (tile.YSim > this.YSim && tile.YSim < this.BottomSim)
                        {
                            blockedAbove = true;
                            this.ShiftUpwards(tile.YSim - Configuration.TileDimensionsSim);
                        }
                    }
                }
            }

            // The landing outcome: either the block ended above the board and may cause a game
            // over, or it settles, claims a tile and may break, pop or emit.
            if (blockedAbove || this.MovedUpwardsDuringLastMove)
            {
                if (areaAboveIsSolid2)
                    this.CurrentFallRate = 0;
                // Overflow is considered only for a block still partly or wholly above the board,
                // and only if it did not land on a moving block, or it was pushed up last move
                // without a pending hard landing.
                if (this.YSim < 0 &&
                    (BlockedHardFallAbove3 == false ||
                    (this.MovedUpwardsDuringLastMove && this.LastWillHaveHardLanding == false)))
                {
                    if (this.MovedUpwardsDuringLastMove &&
                        (this.YSim < -23500 && this.YSim >= -41125))
                    {
                        //because the chain didn't truly fail -- as in, the column would have been happy waiting up there and finished the chain WITH everything else!
                        //this can happen with boats.  we don't want it to fail, because we don't want the chain's final count to be one short
                    }
                    else
                    {
                        // On Zen and LightUp boards a block entirely above the board vanishes with
                        // a burst once nothing in its column is dying, instead of ending the game.
                        if (this.Board.GameStyles.Contains(GameStyle.Zen) ||
                            this.Board.GameStyles.Contains(GameStyle.LightUp))
                        {
                            if (this.BottomSim <= 0 && 
                                this.Board.GetBlockDyingCountInColumn(this.Column) == 0)
                            {
                                this.Explode();
                                this.DyingCountRemaining = 0;
                                this.MethodByWhichIWasCleared = BlockClearingMethod.AboveBoardInZen;
                            }
                        }
                        else if (this.Board.GameStyles.Contains(GameStyle.Puzzle) ||
                                 this.Board.IsGameOver)
                        {
                        }
                        else
                        {
                            // On other boards a block straddling the top edge ends the game only
                            // when nothing in its column is dying, the column holds more blocks
                            // than the board's height, and no unclaimed block below it is still
                            // falling. Example: height 8, nine settled blocks in the column and
                            // none dying causes a game over.
                            if (this.BottomSim >= 0)
                            {
                                bool anyBlocked = this.Board.GetBlockDyingCountInColumn(this.Column) == 0;
                                if (anyBlocked)
                                {
                                    if (this.Board.GetBlockCountInColumn(this.Column, false) <= this.Board.Height) //we wouldn't fail just for being in the top row
                                    {
                                        anyBlocked = false;
                                    }
                                }

                                if (anyBlocked)
                                {
                                    foreach (Block otherBlock in this.Board.Blocks)
                                    {
                                        if (otherBlock.XSim + Configuration.TileDimensionsSim <= this.XSim ||
                                            otherBlock.XSim >= this.XSim + Configuration.TileDimensionsSim)
                                            continue;

                                        if (otherBlock.YSim > this.BottomSim)
                                        {
                                            if (otherBlock.ClaimedTile == null &&
                                                otherBlock.MovedUpwardsDuringLastMove == false)
                                            {
                                                anyBlocked = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (anyBlocked)
                                {
                                    this.Board.SetGameOver(false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Normal settling claims the tile when grid-aligned, clearing the hard-landing
                    // flag.
                    TryToClaimTile(true);
                    switch (this.Special)
                    {
                        // Glass landing hard for real shatters; a soft landing just stops it.
                        case SpecialBlockType.Glass:
                            if (this.LastWillHaveHardLanding &&
                                AllowEmission //only pops if we are really landing after this
                                && !BlockedHardFallAbove3)
                            {
                                this.KillBlock(false, false, this.NextChainNumber, false, BlockClearingMethod.BreakFromFall);
                                Game.Instance.PlaySound("GlassBreak");
                            }
                            //otherwise, we just stop and there's no special sound effect!
                            break;
                        case SpecialBlockType.WaterBalloon:
                            if (this.LastWillHaveHardLanding &&
                                AllowEmission //only pops if we are really landing after this
                                && !BlockedHardFallAbove3)
                            {
                                this.KillBlock(false, false, this.NextChainNumber, false, BlockClearingMethod.BreakFromFall);
                            }
                            //otherwise, we just stop and there's no special sound effect!
                            break;
                        // A hard landing emits a stream from the block on its own, unless it is
                        // already in a chain, continuing the chain numbers inherited through
                        // CauseBlocksAboveToHardFall. Landing on a slower-falling block still
                        // counts.
                        default:
                            if (this.LastWillHaveHardLanding &&
                                AllowEmission //only lights if we are really landing after this
                                && (BlockedHardFallAbove3 == false || areaAboveIsTotallyStationary5))
                            {
                                this.WillHaveHardLanding = false;
                                if (this.CurrentChain == null)
                                    this.EmitStream(null, null, true, true, false, UsableItemType.Length, BlockMatchType.FullMatch, null);
                            }
                            break;
                    }
                }
            }
        }
        else
        {
            // A block that holds a tile stays put; it lets go only when the tile below is free,
            // not a wall, and the block is not resting on the water floor, so it falls on the next
            // tick.
            this.CurrentFallRate = 0;
            if (this.ClaimedTile.TileBelow != null && 
                this.ClaimedTile.TileBelow.ClaimedBlock == null && 
                this.ClaimedTile.TileBelow.IsWall == false &&
                this.BottomSim != waterFloorSim )
            {
                this.UnclaimTile();
            }
        }

        // Repeated after all movement so a block pushed below its floor this tick cannot keep a
        // tile.
        if (this.BottomSim > waterFloorSim)
            this.UnclaimTile();

        // The dying countdown runs for every mobile block that gets this far, including ones that
        // did not move.
        this.ProcessDyingCountRemaining(IsForInitialSetup);

        // The inherited chain values are kept only while a hard landing is pending outside a
        // chain; otherwise a later emission starts from chain number 1.
        if (this.CurrentChain != null || //we're in a chain, in which case we don't SETTLE yet
            this.WillHaveHardLanding == false) //we don't bump, in which case we aren't in a chain
        {
            this.NextChainNumber = 1;
            this.NextChainNumberWithoutBonuses = 1;
            this.NextChainAddedBlockCount = 0;
        }
    }
    
    private void ProcessDyingCountRemaining(bool IsForInitialSetup)
    {
        // During initial setup a dying block finishes at once, its animation destroyed and its
        // count set to 0.
        if (IsForInitialSetup)
        {
            if (this.DyingCountRemaining > 0)
                this.DyingCountRemaining = 0;
            if (this.CurrentDyingAnimation != null)
            {
                this.ClearDying();
                this.DyingCountRemaining = 0;
            }
        }
        else
        {
            // During play the count drops by one per tick, and the animation advances and forces
            // the count to 0 when it ends.
            if (this.DyingCountRemaining > 0)
                this.DyingCountRemaining--;
            if (this.CurrentDyingAnimation != null)
            {
                this.CurrentDyingAnimation.SetAnimation();
                if (this.CurrentDyingAnimation.HasReachedEnd)
                    this.DyingCountRemaining = 0;
            }
        }
    }

    /// <summary>
    /// Despite its name, handles both directions. Moving down is a plain SetY; moving up also
    /// pushes overlapping blocks above and breaks walls in the way.
    /// </summary>
    public void ShiftUpwards(int NewYSim)
    {
        // No movement, nothing to push.
        if (NewYSim == this.YSim)
            return;
        //before we move upwards, make sure we shove'em up!
        if (NewYSim > this.YSim)
        {
            // Downward moves do not touch the tile claim or other blocks.
            this.SetY(NewYSim, false);
        }
        else //shifting upwards
        {
            // Negative, since y grows downward; pit monsters pass this same offset to the blocks
            // they carry.
            int movement = NewYSim - this.YSim; //will be negative

            this.UnclaimTile();

            this.SetY(NewYSim, false);

            // Blocks above in this column are pushed if this block's new top is inside them, or if
            // they share its top and either have a higher ID or are immobile.
            foreach (Block otherBlock in this.Board.Blocks)
            {
                if (otherBlock == this)
                    continue;

                //isn't in our column
                if (otherBlock.XSim + Configuration.TileDimensionsSim <= this.XSim ||
                    otherBlock.XSim >= this.XSim + Configuration.TileDimensionsSim)
                    continue;

                if (this.YSim > otherBlock.YSim && this.YSim < otherBlock.BottomSim ||
                    (otherBlock.YSim == this.YSim && (
                                                      this.GameBoardBlockID < otherBlock.GameBoardBlockID 
                                                      || otherBlock.specialData != null 
                                                      && otherBlock.specialData.IsImmobile)))
                 {
                    // A rising pit monster carries edible blocks by the same offset, so a block it
                    // is eating keeps its depth inside it.
                    if (this.Special == SpecialBlockType.PitMonster &&
                        (otherBlock.specialData == null || otherBlock.specialData.CanBeEaten))
                        otherBlock.ShiftUpwards(otherBlock.YSim + movement);
                    else if (otherBlock.specialData != null &&
                             otherBlock.specialData.IsDestroyedInsteadOfMovingUpwards)
                    {
                        // Specials marked to be destroyed rather than pushed are killed with a
                        // wall-break sound.
                        otherBlock.KillBlock(false, false, 0, true, BlockClearingMethod.FallThrough);
                        Game.Instance.PlaySound("WallBreak");
                    }
                    else
                        otherBlock.ShiftUpwards(this.YSim - Configuration.TileDimensionsSim);
                }
            }

            //now unset any walls we're pushing through, in this column
            GameBoardTile[,] tiles = this.Board.Tiles;
            // Wall tiles in this column that overlap this block's new span are removed.
            int row = tiles.GetUpperBound(0);
            int column = tiles.GetUpperBound(1);
            for (int countRow = tiles.GetLowerBound(0); countRow <= row; countRow++)
            {
                for (int countCol = tiles.GetLowerBound(1); countCol <= column; countCol++)
                {
                    GameBoardTile checkTile = tiles[countRow, countCol];
                    if (checkTile.IsWall == false)
                        continue;

                    if (checkTile.Col != this.Column)
                        continue;


                    if ((checkTile.YSim > this.YSim && checkTile.YSim < this.BottomSim) ||
                        (this.YSim > checkTile.YSim && this.YSim < checkTile.YSim + Configuration.TileDimensionsSim))
                    {
                        checkTile.IsWall = false;
                        Game.Instance.PlaySound("WallBreak");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used when clearing
    /// </summary>
    public void UnclaimTile()
    {
        // Clears both sides of the link between block and tile, and does nothing when no tile is
        // claimed.
        if (this.ClaimedTile != null)
        {
            this.ClaimedTile.ClaimedBlock = null;
            this.ClaimedTile = null;
        }
    }

    /// <summary>
    /// Tries to claim a tile, if we are over a fresh tile and are fully in the fresh position
    /// </summary>
    private void TryToClaimTile(bool ClearWillHaveHardLandingIfClaiming)
    {
        // Only grid-aligned blocks claim; a block between tiles on either axis keeps no claim.
        if ((this.XSim % Configuration.TileDimensionsSim) != 0 ||
            (this.YSim % Configuration.TileDimensionsSim) != 0)
            return;
        // Jumping blocks never claim.
        if (this.CurrentJumpRate != 0)
            return;

        int col = this.XSim / Configuration.TileDimensionsSim;
        int row = this.YSim / Configuration.TileDimensionsSim;

        // Rows and columns outside the board, such as row -1 for a block one tile above the top,
        // claim nothing.
        if (col >= 0 && col < this.Board.Width &&
            row >= 0 && row < this.Board.Height)
        {
            // The grid is indexed column first. Any previous occupant of the tile is overwritten
            // without being told.
            this.ClaimedTile = this.Board.Tiles[col, row];
            this.ClaimedTile.ClaimedBlock = this;
            if (ClearWillHaveHardLandingIfClaiming)
                this.WillHaveHardLanding = false;
        }
    }

    /// <summary>
    /// Tries to swap with a neighbor, such as a blind eye.  This only happens on the FIRST resettle, and no others
    /// </summary>
    public void TrySwapByDirection()
    {
        // Only plain colored blocks that hold a tile take part.
        if (this.BlockColor == null ||
            this.Special != SpecialBlockType.None ||
            this.ClaimedTile == null)
            return; //nothing to see here -- not an eye

        // Single-direction blocks swap with whatever block claims the neighboring tile they face;
        // two-way blocks do nothing.
        switch (this.Direction)
        {
            case BlockDirection.Up:
                if (this.ClaimedTile.TileAbove != null &&
                    this.ClaimedTile.TileAbove.ClaimedBlock != null)
                    this.SwapWithBlock(this.ClaimedTile.TileAbove.ClaimedBlock);
                break;
            case BlockDirection.Down:
                if (this.ClaimedTile.TileBelow != null &&
                    this.ClaimedTile.TileBelow.ClaimedBlock != null)
                    this.SwapWithBlock(this.ClaimedTile.TileBelow.ClaimedBlock);
                break;
            case BlockDirection.Left:
                if (this.ClaimedTile.TileToLeft != null &&
                    this.ClaimedTile.TileToLeft.ClaimedBlock != null)
                    this.SwapWithBlock(this.ClaimedTile.TileToLeft.ClaimedBlock);
                break;
            case BlockDirection.Right:
                if (this.ClaimedTile.TileToRight != null &&
                    this.ClaimedTile.TileToRight.ClaimedBlock != null)
                    this.SwapWithBlock(this.ClaimedTile.TileToRight.ClaimedBlock);
                break;
        }
    }

    /// <summary>
    /// Actually swaps with the block
    /// </summary>
    public void SwapWithBlock(Block OtherBlock)
    {
        // Swapping needs two different blocks on the same board.
        if (OtherBlock == null ||
            OtherBlock.Board != this.Board ||
            OtherBlock == this)
            return; //nothing to do here, really

        // Claims are released before moving, so neither block leaves a stale ClaimedBlock behind;
        // both resettle on later ticks.
        this.UnclaimTile();
        OtherBlock.UnclaimTile();

        int myCurrentX = this.XSim;
        int myCurrentY = this.YSim;
        int theirCurrentX = OtherBlock.XSim;
        int theirCurrentY = OtherBlock.YSim;

        // The Last positions are overwritten too, so the jump to the new spots is not treated as
        // movement.
        OtherBlock.SetX( myCurrentX, true );
        OtherBlock.SetY( myCurrentY, true );
        this.SetX( theirCurrentX, true );
        this.SetY( theirCurrentY, true );

        // Both blocks stop falling, but any jump state travels with the block that had it.
        this.CurrentFallRate = 0;
        OtherBlock.CurrentFallRate = 0;

        int theirOldJR = this.CurrentJumpRate;
        this.CurrentJumpRate = OtherBlock.CurrentJumpRate;
        OtherBlock.CurrentJumpRate = theirOldJR;

        int theirOldJRem = this.CurrentJumpRemaining;
        this.CurrentJumpRemaining = OtherBlock.CurrentJumpRemaining;
        OtherBlock.CurrentJumpRemaining = theirOldJRem;
    }

    /// <summary>
    /// Can this even be clicked, assuming we've been clicked and are the target
    /// </summary>
    public bool CanTryEmit( bool IsStandardClick )
    {
        // A block with no board can never be clicked.
        if (this.Board == null)
            return false;

        // Emissions are spaced by a cooldown: after an emission on cycle 100, cycles 101 to 103
        // are refused and cycle 104 is allowed.
        if (this.Board.LastEmissionGameCycle + 3 >= this.Board.GameCycle)
            return false; //not ready for an emit yet

        // Only one stream may be on the board at a time, except on Frenzy boards.
        if (this.Board.Streams.Count > 0 && !this.Board.GameStyles.Contains( GameStyle.Frenzy ))
            return false; //already an active stream on screen -- cannot have more than one!

        //normal checks to see if you can, like item rules
        if (!this.GetCanBeClicked(IsStandardClick))
            return false;

        return true;
    }
    
    /// <summary>
    /// Can you click this block?
    /// </summary>
    public bool GetCanBeClicked( bool IsStandardClick )
    {
        // Blocks already in a chain, colorless blocks and all-matching blocks cannot be clicked.
        if (this.CurrentChain != null)
            return false; //already in a chain

        if (this.BlockColor == null ||
            this.BlockColor.MatchesAll)
            return false;

        // A MoveLimit of 0 or less means unlimited; with a limit of 10, the tenth move is the last
        // allowed.
        if (this.Board.MoveLimit > 0)
            if (this.Board.NumberOfMoves >= this.Board.MoveLimit)
                return false;

        // ItemSurvival boards refuse standard clicks only, not other kinds of activation.
        if (IsStandardClick)
        {
            if (this.Board.GameStyles.Contains(GameStyle.ItemSurvival))
                return false;
        }

        return true;
    }

    /// <summary>
    /// Drops an explosion and the small stars, or whatever
    /// </summary>
    public void DropStreamExplosion(int XChangeSim, int YChangeSim)
    {
        //the emissions are all 1,000 more sim on x and y than the block xsim and ysim to get it perfectly in the center
        BoardStreamExplosion explosion = new BoardStreamExplosion(this.XSim + 24000, this.YSim + 24000, this.Board,
                                                                          this.BlockColor == null ? BlockColor.AllColors[0].streamImage : this.BlockColor.streamImage,
                                                                          this.BlockColor == null ? BlockColor.AllColors[0].streamImageShader : this.BlockColor.streamImageShader);
        // The particle velocity is fixed at creation. Colorless blocks use the first color's
        // stream image and shader.
        explosion.XChangeSim = XChangeSim;
        explosion.YChangeSim = YChangeSim;
        // The rotation comes from Configuration.PermanentRandom, so it does not draw from the
        // board's Random.
        explosion.RotationDegrees = (float)Configuration.PermanentRandom.Next(0,360);

        // The board owns and updates the explosion from here on.
        this.Board.StreamExplosions.Add(explosion);
    }

    /// <summary>
    /// Handles checking everything and then
    /// </summary>
    public bool EmitStream( Chain Chain, BlockColor HitByColor, 
                            bool AllowAddToExistingChain, 
                            bool PlayRichochetSound,
                            bool StartedByPlayer = false,
                            UsableItemType TriggeredViaItem = UsableItemType.Length, BlockMatchType MatchType = BlockMatchType.FullMatch, BoardStream PriorStream = null)
    {
        // A block already in a chain normally refuses, but a full match from a different chain of
        // the same or related color merges the two. Chains whose color matches all never merge
        // here.
        if (this.CurrentChain != null)
        {
            if (Chain != null &&
                CurrentChain != Chain &&
                MatchType == BlockMatchType.FullMatch)
            {
                //within the same chain -- but related chains should merge, so LiLiLa isn't possible to not merge.  OR, is one of the colors a rainbow.
                if (Chain.ChainColor != null &&
                    CurrentChain.ChainColor != null &&
                    Chain.ChainColor.MatchesAll == false && 
                    CurrentChain.ChainColor.MatchesAll == false)
                {
                    // Related means same color, or one color emits into the other's index.
                    if (Chain.ChainColor == CurrentChain.ChainColor ||
                        Chain.ChainColor.EmitsColorIndex == CurrentChain.ChainColor.ColorIndex ||
                        CurrentChain.ChainColor.EmitsColorIndex == Chain.ChainColor.ColorIndex)
                    {
                        // The merge is applied at once when it can be scheduled.
                        if (this.CurrentChain.ScheduleMergeOtherIntoThis(Chain))
                        {
                            this.CurrentChain.MergeOtherIntoThis();

                            // If the incoming stream carries more energized distance than this
                            // block's last emitted stream, that stream is topped up by the
                            // difference, or by the full amount when it had none (-1). Example:
                            // 100000 old and 300000 new adds 200000.
                            if (this.LastEmit_Stream != null)
                            {
                                if (PriorStream.RemainingDistanceEnergizedSim > this.LastEmit_Stream.RemainingDistanceEnergizedSim)
                                {
                                    if (this.LastEmit_Stream.RemainingDistanceEnergizedSim == -1)
                                    {
                                        this.LastEmit_Stream.RemainingDistanceEnergizedSim = PriorStream.RemainingDistanceEnergizedSim;
                                        this.LastEmit_Stream.RemainingDistanceSim += this.LastEmit_Stream.RemainingDistanceEnergizedSim;
                                    }
                                    else
                                    {
                                        this.LastEmit_Stream.RemainingDistanceSim += (PriorStream.RemainingDistanceEnergizedSim - this.LastEmit_Stream.RemainingDistanceEnergizedSim);
                                        this.LastEmit_Stream.RemainingDistanceEnergizedSim = PriorStream.RemainingDistanceEnergizedSim;
                                    }
                                }
                            }
                            this.LastEmit_Stream = PriorStream;

                            // Returns true only when this block also emitted during this same game
                            // cycle.
                            return this.LastEmit_GameCycle == this.Board.GameCycle; //return true if we just now emitted
                        }
                    }
                }
            }

            return false; //already in a chain
        }
        else if (
                 PriorStream != null &&
                 ((PriorStream.EmittingBlock == this && PriorStream.EmittingBlockDirectionAtTimeOfEmit == this.Direction) ||
                 (PriorStream.ParentStreamEmittingBlock == this && PriorStream.ParentStreamEmittingBlockDirectionAtTimeOfEmit == this.Direction))
                )
            return false; //Probably a cyclic block emit loop (LRLRLRLRLR)
        else
        {
            // Reached only for blocks not in a chain whose prior stream was not emitted by this
            // block, or its parent by this block, in the same direction. Without a prior stream
            // the distance is -1, and a redirect needs a positive distance left.
            int remainingDistanceSim = PriorStream == null ? -1 : PriorStream.RemainingDistanceSim;

            if (MatchType == BlockMatchType.StreamRedirectMatch &&
                remainingDistanceSim <= 0)
                return false;

            switch (this.Special)
            {
                // Reactive blocks take their matched color and join the chain, but the special
                // check further down returns before any stream is spawned.
                case SpecialBlockType.Reactive1:
                case SpecialBlockType.Reactive2:
                case SpecialBlockType.Reactive3:
                case SpecialBlockType.Reactive4:
                case SpecialBlockType.Reactive5:
                case SpecialBlockType.Reactive6:
                    if (Chain == null)
                        return false;

                    if (this.specialData == null ||
                        this.specialData.MatchesColorIndex <= 0)
                        return false;

                    // Writes the backing field directly, so clickability and special data are left
                    // unchanged.
                    this.blockColor = BlockColor.AllColors[this.specialData.MatchesColorIndex];
                    break;
                // A repeater fires four streams in the incoming color, only once per chain,
                // tracked by block ID in the chain's hit list.
                case SpecialBlockType.QuadRepeater:
                    if (Chain == null ||
                        HitByColor == null)
                        return false;

                    if (Chain.OtherBlocksHitByChain.Contains(this.GameBoardBlockID))
                        return false;
                    Chain.OtherBlocksHitByChain.Add(this.GameBoardBlockID);

                    this.EmitQuadStreams(Chain, HitByColor, StartedByPlayer, MatchType == BlockMatchType.StreamRedirectMatch ? remainingDistanceSim : -1, PriorStream);
                    return true;
                // An energizer adds 475000 sims to a stream's energized and total distance, only
                // once per stream, and returns false without joining any chain.
                case SpecialBlockType.Energizer:
                    if (PriorStream == null)
                        return false;
                    if (PriorStream.RemainingDistanceEnergizedSim < 0)
                    {
                        Game.Instance.PlaySound("Energizer");
                        PriorStream.RemainingDistanceEnergizedSim = 475000;
                        PriorStream.RemainingDistanceSim += PriorStream.RemainingDistanceEnergizedSim;
                    }
                    return false;
                // An inverter flags the chain's score as inverted and returns false; the sound
                // plays only the first time.
                case SpecialBlockType.Inverter:
                    if (Chain == null)
                        return false;
                    if (Chain.IsScoreInvertedChain == false)
                        Game.Instance.PlaySound("Inverter");
                    Chain.IsScoreInvertedChain = true;
                    return false;
                // A statue never responds to the player. It starts its own chain in the incoming
                // color with minimum size 5, joins it, and fires one horizontal stream that faces
                // left for the FlipX form.
                case SpecialBlockType.EmissionStatue:
                case SpecialBlockType.EmissionStatue_FlipX:
                    if (StartedByPlayer)
                        return false;
                    if (HitByColor == null)
                        return false;
                    Chain = new Chain(0, 1, 1, this.Board.GameCycle, 5, HitByColor);
                    Chain.AddLivingBlock(this);
                    Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                   this.YSim + 24000,
                                   Chain, this.Board, HitByColor,
                                   this.Special == SpecialBlockType.EmissionStatue_FlipX ? -Configuration.StreamSpeedSim : Configuration.StreamSpeedSim,
                                   0,
                                   -1,
                                   PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim,
                                   null, null);
                    return true;
                // Plain blocks continue below; any other special ignores streams.
                case SpecialBlockType.None:
                    break;
                default:
                    return false;
            }

            // From here on the block needs a color of its own.
            if (this.BlockColor == null)
                return false;

            // The fired color: a redirect keeps the incoming color; otherwise an all-matching
            // block takes the chain's color, then any color that emits a different index is
            // swapped for that color.
            BlockColor firedOutwardsFromColor = this.BlockColor;
            if (MatchType == BlockMatchType.StreamRedirectMatch)
                firedOutwardsFromColor = HitByColor;
            else
            {
                if (firedOutwardsFromColor.MatchesAll && Chain != null) //from chains to all colors
                    firedOutwardsFromColor = Chain.ChainColor;

                if (firedOutwardsFromColor.EmitsColorIndex != firedOutwardsFromColor.ColorIndex)
                    firedOutwardsFromColor = BlockColor.AllColors[firedOutwardsFromColor.EmitsColorIndex];
            }
            
            //we now know the color we'll be emitting

            if (firedOutwardsFromColor == null)
                return false;
            // All-matching colors never fire, e.g. an all-matching block hit with no chain.
            if (firedOutwardsFromColor.MatchesAll)
            {
                return false;
            }



            //it's a full match, meaning that it starts a chain

            if (MatchType == BlockMatchType.FullMatch)
            {
                // A full match with no chain starts one. Landings pass AllowAddToExistingChain as
                // true and continue the inherited chain number and counts; player emissions pass
                // false and start at chain number 1.
                if (Chain == null)
                {
                    if (AllowAddToExistingChain)
                        Chain = new Chain(this.NextChainAddedBlockCount, this.NextChainNumber, this.NextChainNumberWithoutBonuses, this.Board.GameCycle, Configuration.BaseMinChainSize, firedOutwardsFromColor);
                    else
                        Chain = new Chain(0, 1, 1, this.Board.GameCycle, Configuration.BaseMinChainSize, firedOutwardsFromColor);
                }
                
                Chain.AddLivingBlock(this);
                CurrentChain = Chain;
            }

            // Redirects and non-full matches without a chain do nothing.
            if (Chain == null) //no chain       
            {
                return false;
            }
            else
            {
                if (MatchType == BlockMatchType.StreamRedirectMatch)
                {
                }
                else
                {
                    // Chain sounds are indexed by blocks in the chain, capped at 20, so
                    // ChainSounds must reach index 20; a single-block chain plays the ricochet
                    // sound if asked.
                    int chainNumber = Chain.BlocksInChainCount;
                    if (chainNumber > 20)
                        chainNumber = 20;

                    if (chainNumber >= 2)
                    {
                        GameSoundGroup group = firedOutwardsFromColor.ChainSounds[chainNumber];
                        if (group != null)
                            group.Play();
                    }
                    else if (PlayRichochetSound)
                        Game.Instance.PlaySound("BlockRicochet");
                }

                // Reactive blocks joined the chain above but fire no stream and report success.
                switch (this.Special)
                {
                    case SpecialBlockType.None:
                        break;
                    default:
                        return true; //no streams for other stuff
                }

                // Remembered for the merge top-up in the branch at the start of this method.
                this.LastEmit_GameCycle = this.Board.GameCycle;
                this.LastEmit_Stream = PriorStream;

                // A flood item marks the chain as a flood chain and fires in all four directions.
                switch (TriggeredViaItem)
                {
                    case UsableItemType.Flood:
                    case UsableItemType.CoOp_Flood:
                        {
                            Chain.IsFloodChain = true;
                            this.EmitQuadStreams(Chain, firedOutwardsFromColor, StartedByPlayer, MatchType == BlockMatchType.StreamRedirectMatch ? remainingDistanceSim : -1, PriorStream);
                            return true;
                        }
                }

                // In a flood chain, a plain block hit by no color, by its own color, or one that
                // matches all also fires in all four directions.
                if (Chain.IsFloodChain &&
                    (HitByColor == null ||
                     (this.BlockColor != null &&
                        (this.BlockColor.MatchesAll ||
                        this.BlockColor == HitByColor))))
                {
                    this.EmitQuadStreams( Chain, firedOutwardsFromColor, StartedByPlayer, MatchType == BlockMatchType.StreamRedirectMatch ? remainingDistanceSim : -1, PriorStream );
                    return true;
                }



                int xChangeToUse = 0;
                int yChangeToUse = 0;

                // Up and UpDown fire upward (negative y), Left and LeftRight fire left, and Down
                // and Right fire their own way.
                switch (this.Direction)
                {
                    case BlockDirection.Up:
                    case BlockDirection.UpDown:
                        yChangeToUse = -Configuration.StreamSpeedSim;
                        break;
                    case BlockDirection.Down:
                        yChangeToUse = Configuration.StreamSpeedSim;
                        break;
                    case BlockDirection.Left:
                    case BlockDirection.LeftRight:
                        xChangeToUse = -Configuration.StreamSpeedSim;
                        break;
                    case BlockDirection.Right:
                        xChangeToUse = Configuration.StreamSpeedSim;
                        break;
                }

                // Each spawned stream is counted separately for achievement statistics.
                if (this.Board.IsEligibleForAchievementsNonSim)
                    StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);

                Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                            this.YSim + 24000, 
                               Chain, this.Board, firedOutwardsFromColor, xChangeToUse, yChangeToUse, MatchType == BlockMatchType.StreamRedirectMatch ? remainingDistanceSim : -1, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);

                // Two-way blocks fire a second stream in the opposite direction; single-direction
                // blocks are done.
                switch (this.Direction)
                {
                    case BlockDirection.UpDown:
                        yChangeToUse = Configuration.StreamSpeedSim;
                        break;
                    case BlockDirection.LeftRight:
                        xChangeToUse = Configuration.StreamSpeedSim;
                        break;
                    default:
                        return true; //all done
                }

                if (this.Board.IsEligibleForAchievementsNonSim)
                    StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);

                Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                            this.YSim + 24000, 
                               Chain, this.Board, firedOutwardsFromColor, xChangeToUse, yChangeToUse, MatchType == BlockMatchType.StreamRedirectMatch ? remainingDistanceSim : -1, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);
                return true;
            }
        }
    }

    /// <summary>
    /// Used for anything where the player actively tried to emit a rainbow, meaning that they get points instead of just a chain increase
    /// </summary>
    public void DoPlayerEmission()
    {
        // The cooldown in CanTryEmit starts here even if the emission fails.
        this.Board.LastEmissionGameCycle = this.Board.GameCycle;
        // Only a successful player emission counts as a move; a failure shakes the block unless it
        // is already shaking.
        if (this.EmitStream(null, null, false, false, true, UsableItemType.Length, BlockMatchType.FullMatch, null))
        {
            this.Board.NumberOfMoves++;
            Game.Instance.PlaySound("BlockPlacement");
        }
        else
        {
            //make us shake if we fail
            if (this.WholeBlockShaker == null)
                this.WholeBlockShaker = new Shaker(29, 2);
        }
    }

    /// <summary>
    /// Called from EmitStream if we have to go into the quad block emitting formats
    /// </summary>
    private void EmitQuadStreams( Chain Chain, BlockColor HitByColor, bool StartedByPlayer, int OverridingStreamDistanceSim, BoardStream PriorStream)
    {
        // Left, right, up and down streams share the same color, distance override and energized
        // distance, each counted for statistics.
        Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                        this.YSim + 24000, 
                           Chain, this.Board, HitByColor, -Configuration.StreamSpeedSim, 0, OverridingStreamDistanceSim, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);
        if (this.Board.IsEligibleForAchievementsNonSim)
            StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);

        Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                        this.YSim + 24000, 
                           Chain, this.Board, HitByColor, Configuration.StreamSpeedSim, 0, OverridingStreamDistanceSim, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);
        if (this.Board.IsEligibleForAchievementsNonSim)
            StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);

        Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                        this.YSim + 24000, 
                           Chain, this.Board, HitByColor, 0, -Configuration.StreamSpeedSim, OverridingStreamDistanceSim, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);
        if (this.Board.IsEligibleForAchievementsNonSim)
            StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);

        Game.Instance.AddStream(this.XSim + 24000, //we have to account for the offset
                                        this.YSim + 24000, 
                           Chain, this.Board, HitByColor, 0, Configuration.StreamSpeedSim, OverridingStreamDistanceSim, PriorStream == null ? -1 : PriorStream.RemainingDistanceEnergizedSim, this, PriorStream);
        if (this.Board.IsEligibleForAchievementsNonSim)
            StatisticSet.RecordStreamCameIntoBeing(StartedByPlayer);
    }
#endregion

    public void ClearCurrentChain()
    {
        // A block outside any chain has nothing to leave.
        if (this.CurrentChain == null)
            return; //nothing to do here -- we're already out of the chain

        // Only blocks still listed as living count toward the chain's dead total, so calling this
        // twice does not count a block twice.
        if (this.CurrentChain.LivingBlocksInChain.Contains(this))
        {
            this.CurrentChain.LivingBlocksInChain.Remove(this);
            this.CurrentChain.BlocksThatWereInChainButDied++;
        }
        this.CurrentChain = null;
    }

    public void Remove(bool ShouldRelease)
    {
        // Order: release the tile, leave the chain, destroy animations, then detach from the
        // board's lists. The Board reference itself is kept; Reset nulls it.
        this.UnclaimTile();
        this.ClearCurrentChain();
        this.ClearReferences();

        // Removal from Magnets and BlocksByID happens only when the block is present there.
        if (this.Board != null)
        {
            this.Board.Blocks.Remove(this);
            if (this.Board.Magnets.Contains(this))
                this.Board.Magnets.Remove(this);
            if (this.Board.BlocksByID.ContainsKey(this.GameBoardBlockID))
                this.Board.BlocksByID.Remove(this.GameBoardBlockID);
        }

        // With true the block is also reset and returned to the pool.
        if (ShouldRelease)
            Block.Release(this);
    }

    private static DrawDarkType GetIfShouldDrawDark(GameBoard board, Block block)
    {
        // Darkening applies only in hint mode with a hint color; otherwise every block draws
        // normally.
        DrawDarkType drawDark = DrawDarkType.NotDark;

        if (board == null || block == null)
            return drawDark;

        if (board.IsHintsMode)
        {
            if (board.HintColor != null)
            {
                // The listed specials are never darkened; other specials darken unless their
                // matched or blocked color index is the hint's.
                if (block.Special != SpecialBlockType.None)
                {
                    switch (block.Special)
                    {
                        case SpecialBlockType.Stone:
                        case SpecialBlockType.Tinder:
                        case SpecialBlockType.Metal:
                        case SpecialBlockType.Turnip:
                        case SpecialBlockType.MagnetBlue:
                        case SpecialBlockType.MagnetRed:
                        case SpecialBlockType.WallSolid:
                        case SpecialBlockType.Apple:
                        case SpecialBlockType.AppleGolden:
                        case SpecialBlockType.QuadRepeater:
                        case SpecialBlockType.FlipperBig:
                        case SpecialBlockType.FlipperSmall:
                        case SpecialBlockType.FlipperSmall_Inverse:
                        case SpecialBlockType.StoneLiving:
                        case SpecialBlockType.StoneLiving_FlipX:
                        case SpecialBlockType.Inverter:
                        case SpecialBlockType.Energizer:
                            drawDark = DrawDarkType.NotDark;
                            //don't darken what can't be damaged!
                            break;
                        default:
                            if (block.SpecialData.MatchesColorIndex != board.HintColor.ColorIndex &&
                                block.SpecialData.BlocksColorIndex != board.HintColor.ColorIndex)
                                drawDark = DrawDarkType.FullDark;
                            break;
                    }
                }
                else
                {
                    // Plain blocks darken unless they share the hint color, match all colors, or
                    // are the color the hint emits into.
                    if (block.BlockColor != board.HintColor &&
                        block.BlockColor.MatchesAll == false &&
                        board.HintColor.EmitsColorIndex != block.BlockColor.ColorIndex)
                    {
                        // On Bumpers boards they only half-darken, since they can still redirect
                        // streams.
                        if (board.GameStyles.Contains( GameStyle.Bumpers ))
                            drawDark = DrawDarkType.HalfDark;
                        else
                            drawDark = DrawDarkType.FullDark;
                    }
                }
            }
        }

        return drawDark;
    }

    public static Color GetDarkColor(DrawDarkType Type, Color BaseColor)
    {
        // Full dark draws gray, half dark light gray, and anything else keeps the base color.
        switch (Type)
        {
            case DrawDarkType.FullDark:
                return Color.gray;
            case DrawDarkType.HalfDark:
                return ColorMath.LightGray;
            default:
                return BaseColor;
        }
    }

    public void Render(UnityRenderer R)
    {
        //size
        this.arrowYOffset = 0;
        // A block that has not moved since the last Move snapshot and is not immobile may be
        // shifted vertically by the dire level of its display column.
        if (this.Board != null && this.LastXSim == this.XSim && this.LastYSim == this.YSim)
        {
            if (this.specialData == null || !this.specialData.IsImmobile)
            {
                // The column index comes from the display position divided by 47; levels 0 to 2
                // pick an offset and any other level leaves 0.
                int col47 = this.XDisp / 47;
                if (col47 >= 0 && col47 < this.Board.ColumnDireLevels.Length)
                {
                    switch (this.Board.ColumnDireLevels[col47])
                    {
                        case 0:
                            this.arrowYOffset = GameDisplay.Instance.CloseColumn0Offset;
                            break;
                        case 1:
                            this.arrowYOffset = GameDisplay.Instance.CloseColumn1Offset;
                            break;
                        case 2:
                            this.arrowYOffset = GameDisplay.Instance.CloseColumn2Offset;
                            break;
                    }
                }
            }
        }

        // The whole-block shaker moves the block horizontally only.
        if (this.WholeBlockShaker != null)
            this.arrowXOffset = this.WholeBlockShaker.ShakeOffset;
        else
            this.arrowXOffset = 0;
        // Cached so RenderOverlay, which runs later, uses the same tint.
        this.drawDarkType = Block.GetIfShouldDrawDark(this.Board, this);

        // Priority: dying animation (unless boarded up), then formation, activation, palette
        // image, and finally the normal image.
        if (this.CurrentDyingAnimation != null && this.IsBoardedUp == false)
        {
            if (this.CurrentDyingAnimation.CurrentImage != null)
                R.DrawImageFromCenterPossiblyScaledFromBase(this.CurrentDyingAnimation.CurrentImage, this.XDisp + (Configuration.TileDimensionsDisp/2) + this.arrowXOffset,
                                                                          this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white);
        }
        else if (this.CurrentFormationAnimation != null)
        {
            if (this.CurrentFormationAnimation.CurrentImage != null)
                R.DrawImageFromCenterPossiblyScaledFromBase(this.CurrentFormationAnimation.CurrentImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                          this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white);
        }
        else if (this.CurrentActivationAnimationNonUniqueReference != null)
        {
            if (this.CurrentActivationAnimationNonUniqueReference.CurrentImage != null)
                R.DrawImageFromCenterPossiblyScaledFromBase(this.CurrentActivationAnimationNonUniqueReference.CurrentImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                          this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white);
        }
        else if (this.PaletteImage != null)
        {
            R.DrawImageFromCenterPossiblyScaledFromBase(this.PaletteImage, this.PaletteImageOffsets.X + this.arrowXOffset,
                                                                      this.PaletteImageOffsets.Y + this.arrowYOffset, Color.white);
        }
        else
        {
            // Past the warning age, outside Puzzle boards, Fire and Ice toggle this flag on every
            // Render, so they blink; while the flag is set, Render, RenderOverlay and
            // RenderOverlayGUI all skip the block.
            switch (this.Special)
            {
                case SpecialBlockType.Fire:
                case SpecialBlockType.Ice:
                    if (this.Board != null)
                    {
                        if (this.Board.GameStyles.Contains(GameStyle.Puzzle))
                        {
                        }
                        else
                        {
                            if (this.Board.GameSecond - this.LastGameSecondDescSet > this.Board.ActionDifficultyData.AutoDisappearWarning)
                                this.IsToBeSkipped = !this.IsToBeSkipped;
                        }
                    }
                    break;
            }
            if (this.IsToBeSkipped)
            {
                return;
            }

            // Specials draw themselves with the cached darkness; plain blocks choose an image by
            // direction, tinted lighter when quasi-locked.
            if (this.specialData != null)
            {
                this.specialData.Render(R, this.XDisp + this.arrowXOffset, this.YDisp + this.arrowYOffset, this.drawDarkType);
            }
            else
            {
                Color renderColor = GetDarkColor(this.drawDarkType, this.IsSmartDragQuasiLocked ? ColorMath.ReallyLightGray : Color.white);

                // RenderOverlay reuses this image for the chain glow, so Render has to run before
                // RenderOverlay each frame.
                this.LastBlockDrawnImage = null;
                switch (this.Direction)
                {
                    case BlockDirection.Up:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageUp;
                        break;
                    case BlockDirection.Down:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageDown;
                        break;
                    case BlockDirection.Left:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageLeft;
                        break;
                    case BlockDirection.Right:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageRight;
                        break;
                    case BlockDirection.UpDown:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageUpDown;
                        break;
                    case BlockDirection.LeftRight:
                        this.LastBlockDrawnImage = this.BlockColor.blockImageLeftRight;
                        break;
                }

                if (this.LastBlockDrawnImage != null)
                {
                    R.DrawImageFromCenterPossiblyScaledFromBase(this.LastBlockDrawnImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor);
                }
            }

            // An embedded item draws on top of the block.
            if (this.EmbeddedItem != null)
                this.EmbeddedItem.Render(R, this.XDisp + this.arrowXOffset, this.YDisp + this.arrowYOffset, this.drawDarkType, DrawScaleType.PossiblyScaled);

            // Markers for chain membership and for a pending hard landing.
            if (this.CurrentChain != null)
            {
                R.DrawImageFromCenterPossiblyScaledFromBase(Block.selectedBlockImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white);
            }
            if (this.WillHaveHardLanding)
            {
                R.DrawImageFromCenterPossiblyScaledFromBase(Block.fallingBlockImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset, 
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white);
            }
        }
    }

    public void RenderOverlay(UnityRenderer R)
    {
        // A blinking Fire or Ice block hidden by Render also hides its overlay.
        if (this.IsToBeSkipped)
        {
            return;
        }
        // Boarded-up blocks keep their overlay while dying or forming; other blocks draw none
        // then.
        if (!this.IsBoardedUp)
        {
            if(this.CurrentDyingAnimation != null || this.CurrentFormationAnimation != null || this.DyingCountRemaining >= 0)
            return;

        }

        Color renderColor = GetDarkColor(this.drawDarkType, Color.white);

        // Plain blocks use their color's overlay and specials their own; only the color overlay
        // takes the overlay shaker's offset.
        if (this.BlockColor != null &&
            this.specialData == null &&
            this.BlockColor.OverlayAnimator != null &&
            this.BlockColor.OverlayAnimator.CurrentImage != null &&
            this.SkipOverlay == false)
            R.DrawImageFromCenterPossiblyScaledFromBase(this.BlockColor.OverlayAnimator.CurrentImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset +
                                                                                (this.OverlayShaker == null ? 0 : this.OverlayShaker.ShakeOffset),
                                                                          this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor);
        else if (this.specialData != null &&
                 this.specialData.OverlayAnimator != null &&
                 this.specialData.OverlayAnimator.CurrentImage != null &&
                 this.SkipOverlay == false)
            R.DrawImageFromCenterPossiblyScaledFromBase(this.specialData.OverlayAnimator.CurrentImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                          this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor);

        // Blocks in a chain that has reached its minimum size glow additively.
        if (this.CurrentChain != null)
        {
            if (this.CurrentChain.BlocksInChainCount >= this.CurrentChain.MinChainSize)
            {
                if (LastBlockDrawnImage != null)
                {
                    R.DrawImageFromCenterPossiblyScaledFromBase(this.LastBlockDrawnImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor, ShaderType.Additive);
                }
                R.DrawImageFromCenterPossiblyScaledFromBase(Block.selectedBlockFullImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset,
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, Color.white, ShaderType.Additive);
            }
        }

        // A block that has become special loses its lock here, so drawing also changes state.
        if (this.IsDirectionLocked)
        {
            if (specialData != null)
                this.IsDirectionLocked = false;
            else
            {
                R.DrawImageFromCenterPossiblyScaledFromBase(Block.directionLockedBlockImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset + (this.OverlayShaker == null ? 0 : this.OverlayShaker.ShakeOffset),
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor);
            }
        }
        // The same applies to the boarded-up flag.
        if (this.IsBoardedUp)
        {
            if (specialData != null)
                this.IsBoardedUp = false;
            else
            {
                R.DrawImageFromCenterPossiblyScaledFromBase(Block.boardedUpBlockImage, this.XDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowXOffset + (this.OverlayShaker == null ? 0 : this.OverlayShaker.ShakeOffset),
                                                                              this.YDisp + (Configuration.TileDimensionsDisp / 2) + this.arrowYOffset, renderColor);
            }
        }
    }

    public void RenderOverlayGUI(UnityRenderer R, bool DrawDark)
    {
        // Blocks that Render hid draw no text either.
        if (this.IsToBeSkipped)
        {
            return;
        }

        if (this.Board == null)
            return;

        // Chain members show the chain's block count, small and red below the minimum size, green
        // once reached.
        if (this.CurrentChain != null)
        {
            if (this.CurrentChain.BlocksInChainCount >= this.CurrentChain.MinChainSize)
            {
                // The precomputed size arrays are indexed by the chain's block count, so they must
                // be at least that long.
                ZenmevelSize s = BlocksInChainSizesLarge[this.CurrentChain.BlocksInChainCount];
                R.DrawGUITextBorderedPossiblyScaledFromBase(this.CurrentChain.BlocksInChainCount.ToString(), GameDisplay.Instance.EffectiveLeft + this.XDisp + (Configuration.TileDimensionsDisp / 2) - (s.Width / 2),
                                                                             GameDisplay.Instance.EffectiveTop + this.YDisp + (Configuration.TileDimensionsDisp / 2) - (s.Height / 2),
                                                                             1000, 1000,
                                                                             ColorMath.AlmostWhite,
                                                                             ColorMath.DarkGreen,
                                                                             FontType.BlackSemiSmall);
            }
            else
            {
                ZenmevelSize s = BlocksInChainSizesSmall[this.CurrentChain.BlocksInChainCount];
                R.DrawGUITextBorderedPossiblyScaledFromBase(this.CurrentChain.BlocksInChainCount.ToString(), GameDisplay.Instance.EffectiveLeft + this.XDisp + (Configuration.TileDimensionsDisp / 2) - (s.Width / 2),
                                                                             GameDisplay.Instance.EffectiveTop + this.YDisp + (Configuration.TileDimensionsDisp / 2) - (s.Height / 2),
                                                                             1000, 1000,
                                                                             ColorMath.AlmostWhite,
                                                                             ColorMath.DarkRed,
                                                                             FontType.BlackSmall);
            }
        }

        // Debug text and the claim indicator draw only when enabled.
        if (DebugText != "")
            R.DrawGUITextBorderedPossiblyScaledFromBase(DebugText, GameDisplay.Instance.EffectiveLeft + this.XDisp, GameDisplay.Instance.EffectiveTop + this.YDisp,
                                                                         10000, 10000,
                                                                         ColorMath.AlmostWhite,
                                                                         Color.red,
                                                                         FontType.LightSmall);
        
        if (GameDisplay.Instance.DebugOutputOn)
            R.DrawGUITextBorderedPossiblyScaledFromBase("Cl:" + (this.ClaimedTile != null),
                                                                         GameDisplay.Instance.EffectiveLeft + this.XDisp, GameDisplay.Instance.EffectiveTop + this.YDisp + 30,
                                                                         10000, 10000,
                                                                         ColorMath.AlmostWhite,
                                                                         Color.blue,
                                                                         FontType.LightSmall);
        // The auto mark on the board's last switched block takes precedence over a manual mark.
        if (this.Board != null && this.Board.LastSwitchedColorChangeBlock == this && !Game.Instance.GameSettings.DisableAutoMarking)
            R.DrawGUITextBorderedPossiblyScaledFromBase(Block.BlockAutoMarkLetter,
                                                                         GameDisplay.Instance.EffectiveLeft + this.XDisp + 47 - Block.BlockAutoMarkLetterSize.Width,
                                                                         GameDisplay.Instance.EffectiveTop + this.YDisp + 47 - Block.BlockAutoMarkLetterSize.Height,
                                                                         10000, 10000,
                                                                         ColorMath.AlmostWhite,
                                                                         GameDisplay.Instance.IsFlashingFast ? ColorMath.RoyalBlue : ColorMath.DarkOrange,
                                                                         FontType.BlackSmall);
        else if (this.Mark >= 0 && this.Mark < Block.BlockManualMarkLetters.Length)
        {
            // Manual marks index the letter arrays; -1 or an out-of-range Mark draws nothing.
            ZenmevelSize s = Block.BlockManualMarkLetterSizes[this.Mark];
            R.DrawGUITextBorderedPossiblyScaledFromBase(Block.BlockManualMarkLetters[this.Mark],
                                                                         GameDisplay.Instance.EffectiveLeft + this.XDisp + 47 - s.Width,
                                                                         GameDisplay.Instance.EffectiveTop + this.YDisp + 47 - s.Height,
                                                                         10000, 10000,
                                                                         ColorMath.AlmostWhite,
                                                                         GameDisplay.Instance.IsFlashingFast ? ColorMath.RoyalBlue : ColorMath.DarkOrange,
                                                                         FontType.BlackSmall);
        }
    }
    
    /// <summary>
    /// Clears references that might cause memory leaks
    /// </summary>
    public void ClearReferences()
    {
        // Destroys both animator copies; Remove and Reset call this.
        this.ClearDying();
        this.ClearFormation();
    }

    /// <summary>
    /// Handles turning off a formation animation, usually due to dying
    /// </summary>
    public void ClearFormation()
    {
        // Also drops the skip flag, so a reused block forms normally again.
        this.SkipsFormation = false;
        if (this.CurrentFormationAnimation != null)
        {
            this.CurrentFormationAnimation.Destroy();
            this.CurrentFormationAnimation = null;
        }
    }

    /// <summary>
    /// Handles turning off a dying animation, usually due to a literal reset
    /// </summary>
    public void ClearDying()
    {
        // The copy is destroyed before the reference is dropped.
        if (this.CurrentDyingAnimation != null)
        {
            this.CurrentDyingAnimation.Destroy();
            this.CurrentDyingAnimation = null;
        }
    }



    /// <summary>
    /// Shared across all blocks and null until assigned; the render methods draw them without
    /// checking.
    /// </summary>
    public static GameImage selectedBlockImage = null;
    public static GameImage selectedBlockFullImage = null;
    public static GameImage fallingBlockImage = null;
    public static GameImage directionLockedBlockImage = null;
    public static GameImage boardedUpBlockImage = null;
    /// <summary>
    /// KillBlock copies this when a special has no dying animator of its own; while null, such
    /// blocks die with no animation.
    /// </summary>
    public static GameImageAnimator StandardDyingAnimator = null;
    /// <summary>
    /// Indexed by the chain block count in RenderOverlayGUI.
    /// </summary>
    public static ZenmevelSize[] BlocksInChainSizesSmall = null;
    public static ZenmevelSize[] BlocksInChainSizesLarge = null;
    /// <summary>
    /// Drawn on the board's last switched block unless auto marking is disabled in settings.
    /// </summary>
    public static string BlockAutoMarkLetter = "";
    public static ZenmevelSize BlockAutoMarkLetterSize;
    public static string[] BlockManualMarkLetters = null;
    public static ZenmevelSize[] BlockManualMarkLetterSizes = null;


    //in-game pooling. don't call the constructor
    private static System.Collections.Generic.List<Block> released = new System.Collections.Generic.List<Block>();

    /// <summary>
    /// Hands out a pooled block or a new one, tied to the given board and given the next ID. The
    /// block is not added to any board list here.
    /// </summary>
    public static Block GetNextFree(GameBoard ForBoard)
    {
        Block toReturn = null;

        // A new block is built only when the pool is empty.
        if (Block.released.Count == 0)
        {
            toReturn = new Block();

            int newID;
            // Post-increment: a counter at 41 gives ID 41 and leaves 42 for the next block.
            toReturn.GameBoardBlockID = newID = (ForBoard.LastGameBoardBlockID++);
            toReturn.Board = ForBoard;
            return toReturn;
        }
        else
        {
            // The most recently released block is reused first.
            toReturn = Block.released[Block.released.Count - 1];
            Block.released.RemoveAt(Block.released.Count - 1);

            int newID;
            toReturn.GameBoardBlockID = newID = (ForBoard.LastGameBoardBlockID++);
            toReturn.Board = ForBoard;
            return toReturn;
        }
    }

    /// <summary>
    /// Drops every pooled block; later calls build new ones.
    /// </summary>
    public static void ReleaseAll()
    {
        Block.released.Clear();
    }

    /// <summary>
    /// Reset detaches the block from its board before it is pooled.
    /// </summary>
    public static void Release(Block Item)
    {
        // -1 marks a pooled block; GetNextFree assigns a real ID.
        Item.Reset(-1);

        Block.released.Add(Item);
    }
}
