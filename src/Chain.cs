using System;
using System.Collections.Generic;

/// <summary>
/// Represents a chain of blocks of the same color, that were activated in sequence 
/// and are adjacent to one another.
/// </summary>
public class Chain
{
    public Chain(int AddedBlockCount, int ChainNumber, int ChainNumberWithoutBonuses, int CreatedAtGameCycleNumber, int MinChainSize, BlockColor ChainColor)
    {
        this.AddedBlockCount = AddedBlockCount;
        this.ChainNumber = ChainNumber;
        this.ChainNumberWithoutBonuses = ChainNumberWithoutBonuses;
        this.CreatedAtGameCycleNumber = CreatedAtGameCycleNumber;
        this.MinChainSize = MinChainSize;
        this.ChainColor = ChainColor;

        // The static counter is not thread-safe and restarts only when the domain reloads; IDs
        // serve to tell chains apart.
        this.DebugID = nextDebugIDToIssue++;
    }

    public void AddLivingBlock(Block B)
    {
        // A block with no colour is counted as living but leaves both ChainColor and the white
        // count unchanged.
        if (B.BlockColor != null) //safety, and to avoid conflicts with flood blocks
        {
            if (B.BlockColor.MatchesAll)
                this.WhiteBlocksInChain++;
            else
                this.ChainColor = B.BlockColor;//this is so that newly added white blocks get the other color as we get it
        }

        this.LivingBlocksInChain.Add(B);
    }

    /// <summary>
    /// The amount of blocks that were included within this chain.
    /// </summary>
    public int BlocksInChainCount
    {
        get
        {
            // Dead blocks still count, so this never shrinks when a block dies as long as the
            // death is added to BlocksThatWereInChainButDied.
            return this.BlocksThatWereInChainButDied + this.LivingBlocksInChain.Count;
        }
    }
    /// <summary>
    /// Tracks the number of blocks that were once in this chain, but are now dead, and thus 
    /// not in LivingBlocksInChain.
    /// </summary>
    public int BlocksThatWereInChainButDied = 0;
    /// <summary>
    /// The number of white blocks (those which match all colors) that have been added to this chain.
    /// </summary>
    public int WhiteBlocksInChain = 0;
    /// <summary>
    /// All blocks that are currently in this chain.
    /// </summary>
    public List<Block> LivingBlocksInChain = new List<Block>();
    /// <summary>
    /// All blocks that were hit by streams that were in this chain, no matter 
    /// whether they were actually destroyed by those streams.
    /// </summary>
    public List<Int32> OtherBlocksHitByChain = new List<int>();
    public List<BoardStream> StreamsInChain = new List<BoardStream>();
    public int AddedBlockCount = 0;
    /// <summary>
    /// The number of times this collection of moves has been hit in succession, resulting in a higher 
    /// and higher number of points gained for each successive hit.
    /// </summary>
    public int ChainNumber = 1;
    /// <summary>
    /// Merging keeps the larger value of this and of ChainNumber independently, so the two may come
    /// from different source chains.
    /// </summary>
    public int ChainNumberWithoutBonuses = 1;
    public int CreatedAtGameCycleNumber = 0;

    /// <summary>
    /// The minimum chain size for this chain; when merging, the larger of the two is kept.
    /// </summary>
    public int MinChainSize = Configuration.BaseMinChainSize;

    /// <summary>
    /// This chain will be merged into this one at the end of the cycle, and then this 
    /// one will be cleared.  see ScheduleMergeOtherIntoThis(Chain) for more details.
    /// </summary>
    public Chain ChainToMergeIntoThis = null;

    /// <summary>
    /// The non-white color of all of the blocks currently in this chain (white blocks are not relevant to 
    /// this value of this chain)
    /// </summary>
    public BlockColor ChainColor = null;

    /// <summary>
    /// If this chain was created by a gravity stream (flood), it should be marked as being one of those, because the
    /// rules are different in many places as far as the chain is concerned, in terms of rewards and counters
    /// </summary>
    public bool IsFloodChain = false;
    /// <summary>
    /// If this chain was created by a score-inverted stream, it should be marked as such.  This carries over 
    /// to the chain it is merged into.
    /// </summary>
    public bool IsScoreInvertedChain = false;

    public int DebugID = -1;
    private static int nextDebugIDToIssue = 1;

    /// <summary>
    /// Does not actually perform the merge, as doing so would poison enumerators; instead put it on a shopping 
    /// list for processing at the end of the cycle via MergeOtherIntoThis.
    /// 
    /// Note that this method checks for errors before assignment
    /// </summary>
    public bool ScheduleMergeOtherIntoThis(Chain OtherChain)
    {
        // Merging a chain into itself is refused, as is merging a chain that has no streams on
        // either side.
        if (OtherChain == null || (object)OtherChain == (object)this)
            return false; 
        else if (OtherChain.StreamsInChain.Count == 0 || this.StreamsInChain.Count == 0)
            return false;

        // Only one pending merge is kept; a second schedule before MergeOtherIntoThis replaces the
        // first.
        this.ChainToMergeIntoThis = OtherChain;
        return true;
    }
    /// <summary>
    /// Performs the stored merge-into-this-chain.  After merging, clears the stored chain.
    /// </summary>
    public void MergeOtherIntoThis()
    {
        if (this.ChainToMergeIntoThis == null)
            return;
        
        // Contains checks keep blocks unique; each block's CurrentChain is moved to this chain so
        // later lookups find the survivor.
        foreach (Block b in this.ChainToMergeIntoThis.LivingBlocksInChain)
        {
            if (!this.LivingBlocksInChain.Contains(b))
                this.LivingBlocksInChain.Add(b);
            b.CurrentChain = this;
        }
        // The source is emptied but its counters and numbers are not reset.
        this.ChainToMergeIntoThis.LivingBlocksInChain.Clear();

        // The dead-block and white counts are summed, not deduplicated, since nothing identifies
        // which blocks they came from.
        this.BlocksThatWereInChainButDied += this.ChainToMergeIntoThis.BlocksThatWereInChainButDied;

        this.WhiteBlocksInChain += this.ChainToMergeIntoThis.WhiteBlocksInChain;

        if (this.ChainToMergeIntoThis.IsFloodChain)
            this.IsFloodChain = true;
        if (this.ChainToMergeIntoThis.IsScoreInvertedChain)
            this.IsScoreInvertedChain = true;

        foreach (BoardStream stream in this.ChainToMergeIntoThis.StreamsInChain)
        {
            if (!this.StreamsInChain.Contains(stream))
                this.StreamsInChain.Add(stream);
            // Each stream's Chain is moved here so later hits on it add to the merged chain.
            stream.Chain = this;
        }
        this.ChainToMergeIntoThis.StreamsInChain.Clear();

        foreach (int blockHitByOtherChain in this.ChainToMergeIntoThis.OtherBlocksHitByChain)
        {
            if (!this.OtherBlocksHitByChain.Contains(blockHitByOtherChain))
                this.OtherBlocksHitByChain.Add(blockHitByOtherChain);
        }
        this.ChainToMergeIntoThis.OtherBlocksHitByChain.Clear();

        // Numeric fields keep the maximum of the two chains. Example: ChainNumber 3 merged with 5
        // gives 5, not 8.
        if (this.ChainToMergeIntoThis.ChainNumber > this.ChainNumber)
            this.ChainNumber = this.ChainToMergeIntoThis.ChainNumber;
        if (this.ChainToMergeIntoThis.ChainNumberWithoutBonuses > this.ChainNumberWithoutBonuses)
            this.ChainNumberWithoutBonuses = this.ChainToMergeIntoThis.ChainNumberWithoutBonuses;
        if (this.ChainToMergeIntoThis.AddedBlockCount > this.AddedBlockCount)
            this.AddedBlockCount = this.ChainToMergeIntoThis.AddedBlockCount;
        if (this.ChainToMergeIntoThis.MinChainSize > this.MinChainSize)
            this.MinChainSize = this.ChainToMergeIntoThis.MinChainSize;

        // The source chain itself is not cleared of ChainToMergeIntoThis; only the pending link
        // here is dropped.
        this.ChainToMergeIntoThis = null;
    }

}
