/*
 * Drives a computer player for one GameBoard, doing its work over many Run calls. Each working
 * call picks one start block that has not been explored yet. It crawls same-coloured chains
 * outward from that block using pooled AIBlockChain objects, stores the best chain under the start
 * block in CurrentBoardChains, and returns the rest to the pool. Once every eligible start block
 * has an entry, the best stored chain has its block directions set, its first block emits a
 * stream, and all stored chains are released. Difficulty controls how often Run works, how long a
 * chain it tends to accept, and when the board fast-forwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoardAI
{
    public GameBoard Board;

    /// <summary>
    /// Best chain found for each start block already explored. A value is null when no chain from
    /// that start reached the minimum size. The keys mark start blocks that the search in Run skips
    /// until ClearAll empties the map.
    /// </summary>
    private Dictionary<Block, AIBlockChain> CurrentBoardChains = new Dictionary<Block, AIBlockChain>();

    /// <summary>
    /// Number of upcoming Run calls that return right after the board checks. It is reset to 10
    /// minus AIDifficulty after each working call.
    /// </summary>
    public int CyclesToSkip = 0;

    /// <summary>
    /// The link runs both ways, because the board's AI field points back here; Shutdown and Run
    /// both undo it.
    /// </summary>
    public BoardAI(GameBoard Board) { this.Board = Board; this.Board.AI = this; }

    /// <summary>
    /// Detaches from the board. A later Run call then finds no board and only releases cached
    /// chains.
    /// </summary>
    public void Shutdown()
    {
        if(this.Board != null)
            this.Board.AI = null;
        this.Board = null;
    }

    public void Run()
    {
        // With no board there is nothing to plan, so cached chains go back to the pool. Network
        // play, or more than one local player, detaches the AI for good: Board becomes null, so
        // later calls take the first branch.
        if (this.Board == null) { ClearAll(); return; }
        else if(NetworkHandling.Instance.IsNetworkPlay || Game.Instance.NumberLocalPlayers > 1)
        {
            if(this.Board != null)
                this.Board.AI = null;
            this.Board = null;
            return;
        }

        // Fast-forward is switched off on every call. It is switched back on only when the board
        // is not dire and holds fewer blocks than the rows above rowFromBottom could hold.
        // Example: Width 6, Height 12 and difficulty 0 give rowFromBottom 6, so 6 rows and 36
        // cells to skip; a board with 30 blocks fast-forwards.
        this.Board.SetIsFastForwarding(false, false, "AI1", false);
        if(!this.Board.IsDire)
        {
            // Difficulties 6, 9, and 10 or more keep the default of 3 rows.
            int rowFromBottom = 3;
            switch(this.Board.AIDifficulty)
            {
                case 0: case 1: rowFromBottom = 6; break;
                case 2: case 3: case 4: rowFromBottom = 5; break;
                case 5: case 7: case 8: rowFromBottom = 4; break;
            }
            int rowsToSkip = this.Board.Height - rowFromBottom;
            if(rowsToSkip > 0)
            {
                int cellsToSkip = this.Board.Width * rowsToSkip;
                if(cellsToSkip > this.Board.Blocks.Count) this.Board.SetIsFastForwarding(true, true, "AI2", false);
            }
        }

        // With no blocks, or a stream already running outside Frenzy, no move can be made now.
        // Cached chains are dropped so the search restarts from a settled board.
        if(this.Board.Blocks.Count == 0 || (this.Board.Streams.Count > 0 && !this.Board.GameStyles.Contains(GameStyle.Frenzy)))
        {
            ClearAll();
            return;
        }

        // Outside Frenzy, a pending hard landing means the layout is about to change, so any
        // cached chain would be out of date.
        if(!this.Board.GameStyles.Contains(GameStyle.Frenzy))
        {
            foreach(Block block in this.Board.Blocks)
            {
                if(block.WillHaveHardLanding)
                {
                    ClearAll();
                    return;
                }
            }
        }
        

        // Throttle example: difficulty 7 sets 3 skips, so one working call is followed by three
        // idle ones. Difficulty 10 or above never sets skips and works on every call.
        if(this.CyclesToSkip > 0)
        {
            this.CyclesToSkip--;
            return;
        }
        else if(this.Board.AIDifficulty < 10)
        {
            this.CyclesToSkip = (10 - this.Board.AIDifficulty);
        }

        workingChains.Clear();
        // Only one start block is taken per working call. It is the first block that is clickable,
        // sits on a tile, is not in a chain, has a colour that is not a wildcard, and has no entry
        // in CurrentBoardChains yet.
        AIBlockChain newChain = AIBlockChain.GetNextFree();
        Block currentBlock = null;
        //Attempt to find a block on the board that is not already traversed in a bunch of chains.
        for(int i = 0; i < Board.Blocks.Count; i++)
        {
            currentBlock = Board.Blocks[i];
            if(!currentBlock.IsClickable || currentBlock.CurrentChain != null || currentBlock.ClaimedTile == null) continue;
            if(currentBlock.BlockColor == null || currentBlock.BlockColor.MatchesAll) continue;
            if(CurrentBoardChains.ContainsKey(currentBlock)) continue;
            newChain.Chain.Add(currentBlock);
            break;
        }

		//Control the length of the chains explored depending on AI Difficulty.
		int GreaterChain = 2000;
		// A chain longer than GreaterChain is accepted only when Next(0, 2000) rolls at most
		// LesserChainChance, which is LesserChainChance + 1 chances in 2000. Difficulty 0 gives 11
		// in 2000 and difficulty 9 gives 721 in 2000. Difficulties outside 0 to 9 keep the
		// defaults of 2000 and 1400.
		int LesserChainChance = 1400;
		switch(this.Board.AIDifficulty)
		{
			case 0: GreaterChain = 3; LesserChainChance = 10; break;
			case 1: GreaterChain = 3; LesserChainChance = 40; break;
			case 2: GreaterChain = 4; LesserChainChance = 60; break;
			case 3: GreaterChain = 6; LesserChainChance = 120; break;
			case 4: GreaterChain = 7; LesserChainChance = 220; break;
			case 5: GreaterChain = 9; LesserChainChance = 320; break;
			case 6: GreaterChain = 10; LesserChainChance = 420; break;
			case 7: GreaterChain = 12; LesserChainChance = 520; break;
			case 8: GreaterChain = 14; LesserChainChance = 620; break;
			case 9: GreaterChain = 20; LesserChainChance = 720; break;
		}

        AIBlockChain chosenChain = null;
        // No start block left means every eligible block already has a stored result, so this call
        // fires the best one instead of exploring.
        if(newChain.Chain.Count == 0)
        {
            //If we've run out of blocks we need to traverse, we must have already explored all possible chains, so we will pick the best one to fire.
            AIBlockChain.Release(newChain);
            newChain = null;
            chosenChain = null;
            foreach (KeyValuePair<Block, AIBlockChain> next in this.CurrentBoardChains)
            {
                // A stored chain is skipped when its start block is dying, has left the board, or
                // is already part of a live chain.
                if (next.Key.DyingCountRemaining > 0 || !Board.Blocks.Contains(next.Key) || next.Key.CurrentChain != null) continue;

                if(next.Value == null || next.Value.Chain == null || next.Value.Chain.Count < Configuration.BaseMinChainSize) continue;

                // Keeps the longest chain. A longer one replaces the current pick outright when it
                // is within GreaterChain; otherwise it needs a winning roll, taken anew for each
                // such comparison.
                if(chosenChain == null) chosenChain = next.Value;
                else if(chosenChain.Chain.Count < next.Value.Chain.Count)
                    if(next.Value.Chain.Count <= GreaterChain || Configuration.PermanentRandom.Next(0, 2000) <= LesserChainChance)
	                    chosenChain = next.Value;
            }

            if(chosenChain != null && chosenChain.Chain.Count >= Configuration.BaseMinChainSize)
            {
                // Each chain block gets the direction recorded for it while crawling, so the
                // stream emitted from the first block follows the path the search found.
                for(int i = 0; i < chosenChain.ChainDirections.Count; i++)
                {
                    if(i >= chosenChain.Chain.Count) break;
                    Block setDirBlock = chosenChain.Chain[i];
                    setDirBlock.SetDirection(chosenChain.ChainDirections[setDirBlock]);
                }
                chosenChain.Chain[0].EmitStream(null, null, false, false);
            }
            // All stored chains are released whether or not one fired, so the next round explores
            // the changed board from scratch.
            ClearAll();
            return; 
        }

        //Crawl the chains one per cycle until we fill each to its max potential.
        workingChains.Add(newChain);
        // changed counts the chains that grew in this pass. Branches that AddNextSteps appends to
        // workingChains are reached in the same pass, because the loop rereads Count. Crawling
        // ends when no chain grows, or as soon as any chain holds 30 or more blocks.
        int changed = 1; //Simple stop condition for the loop.
        while(changed > 0)
        {
            changed = 0;
            for(int i = 0; i < workingChains.Count; i++)
            {
                AIBlockChain proc = workingChains[i];
                if(!proc.IsChainFinished)
                {
                    proc.AddNextSteps(Board);
                    if(!proc.IsChainFinished) changed++;
                }
                if(proc.Chain.Count >= 30)
                {
                    changed = 0;
                    break;
                }
            }
        }

        //Choose the largest chain we found.
        chosenChain = null;
        foreach (AIBlockChain chain in workingChains)
        {
	        
            AIBlockChain next = chain;

            // First pass: takes the longest chain of at least BaseMinChainSize. A chain over
            // GreaterChain is left out unless its roll succeeds.
            if (next == null || next.Chain.Count < Configuration.BaseMinChainSize) continue;
            
	          if(next.Chain.Count > GreaterChain &&  Configuration.PermanentRandom.Next(0,2000) > LesserChainChance) continue;

	          if(chosenChain == null) chosenChain = next;
	          else if(chosenChain.Chain.Count < next.Chain.Count) chosenChain = next;
        }
	    // Fallback for when every candidate lost its roll. The first eligible chain is taken
	    // regardless of length, and a longer one replaces it only if it is within GreaterChain or
	    // wins a roll.
	    if (chosenChain == null)
	    {
		    foreach (AIBlockChain chain in workingChains)
		    {
	        
			    AIBlockChain next = chain;

			    if (next == null || next.Chain.Count < Configuration.BaseMinChainSize) continue;
			    if(chosenChain == null) chosenChain = next;
			    if(chosenChain.Chain.Count < next.Chain.Count &&(next.Chain.Count <= GreaterChain ||  Configuration.PermanentRandom.Next(0,2000) <= LesserChainChance)) 
	            chosenChain = next;
		    }
	    }

        // The result is stored under the start block even when it is null, which marks that start
        // as explored.
        this.CurrentBoardChains[currentBlock] = chosenChain;

        // Chains not chosen go back to the pool. The chosen one stays owned by CurrentBoardChains
        // until ClearAll releases it.
        foreach (AIBlockChain chain in workingChains)
        {
            AIBlockChain proc = chain;
            if(chosenChain == proc) continue;
            AIBlockChain.Release(proc);
        }
        workingChains.Clear();
    }

    /// <summary>
    /// Returns every stored and working chain to the pool and empties both collections. Release
    /// ignores the null values CurrentBoardChains can hold.
    /// </summary>
    private void ClearAll()
    {
        foreach (AIBlockChain chain in this.CurrentBoardChains.Values)
        {
            AIBlockChain proc = chain;
            AIBlockChain.Release(proc);
        }
        this.CurrentBoardChains.Clear();
        foreach (AIBlockChain chain in workingChains)
        {
            AIBlockChain proc = chain;
            AIBlockChain.Release(proc);
        }
        workingChains.Clear();
    }


    /// <summary>
    /// Static, so it is shared by every BoardAI. Run clears it before and after each crawl, and
    /// AddNextSteps adds branch chains to it.
    /// </summary>
    static List<AIBlockChain> workingChains = new List<AIBlockChain>();

    /// <summary>
    /// A candidate path of same-coloured blocks starting at Chain[0], plus the direction each block
    /// points to reach the next ones. Instances are pooled through GetNextFree and Release.
    /// </summary>
    class AIBlockChain
    {
        public List<Block> Chain = new List<Block>();
        public Dictionary<Block, BlockDirection> ChainDirections = new Dictionary<Block, BlockDirection>();
        /// <summary>
        /// Set once a call to AddNextSteps adds no block.
        /// </summary>
        public bool IsChainFinished = false;

        /// <summary>
        /// Grows the chain by one step. For each block without a recorded direction, it tries every
        /// direction the block may use and scans up to StreamCrossTiles tiles each way for the
        /// nearest matching block. The first direction that finds a match extends this chain. Each
        /// further matching direction forks a copy of this chain, minus its last block, into
        /// workingChains, so alternative routes are crawled as separate chains.
        /// </summary>
        public void AddNextSteps(GameBoard Board)
        {
            if (this.IsChainFinished) return;
            if (this.Chain.Count == 0) { this.IsChainFinished = true; return; }
            // A static snapshot of the length before this pass, compared at the end to decide
            // IsChainFinished.
            AIBlockChain.WorkingStartingChainCount = this.Chain.Count;

            // The chain follows the colour of its first block. A missing or wildcard colour cannot
            // lead a chain.
            BlockColor chosenColor = this.Chain[0].BlockColor;
            if (chosenColor == null || chosenColor.MatchesAll) { this.IsChainFinished = true; return; }

            Block block = null;
            CheckResult result = CheckResult.Match;
            GameBoardTile current;

            Block northBlock = null;
            Block southBlock = null;
            BlockDirection currentDirection = BlockDirection.Up;
            BlockDirection maxBranchingDirection = BlockDirection.UpDown;
            AIBlockChain newChain = null;

            bool northOrSouthMatchesIsHandled;

            // Chain.Count is reread on each iteration, so blocks appended during this pass are
            // also visited in the same pass.
            for (int i = 0; i < this.Chain.Count; i++)
            {
                block = this.Chain[i];
                // A block with a recorded direction has already been expanded.
                if (this.ChainDirections.ContainsKey(block)) continue;

                currentDirection = BlockDirection.Up;
                maxBranchingDirection = BlockDirection.UpDown;
                // A block whose direction is at or past UpDown tries the values from UpDown up to
                // Length; any other block tries the values from Up up to UpDown. A locked block
                // tries only its own direction.
                if (block.Direction >= BlockDirection.UpDown) { currentDirection = BlockDirection.UpDown; maxBranchingDirection = BlockDirection.Length; }
                if (block.IsDirectionLocked) { currentDirection = block.Direction; maxBranchingDirection = block.Direction + 1; }
                northOrSouthMatchesIsHandled = false;

                for (; currentDirection < maxBranchingDirection; currentDirection++)
                {
                    northBlock = null;
                    southBlock = null;

                    // Vertical directions store their finds in northBlock and southBlock.
                    // Horizontal ones reuse the same two variables for left and right.
                    if (block.ClaimedTile != null)
                    {
                        int index;
                        int minIndex;
                        if (currentDirection == BlockDirection.Up || currentDirection == BlockDirection.UpDown)
                        {
                            index = block.ClaimedTile.Row - 1;
                            // Example with StreamCrossTiles 3 and the block in row 5: rows 4, 3
                            // and 2 are checked, nearest first, with the range clamped at row 0.
                            minIndex = index - (Configuration.StreamCrossTiles - 1);
                            if (minIndex < 0) minIndex = 0;
                            for (; index >= minIndex; index--)
                            {
                                current = Board.Tiles[block.ClaimedTile.Col, index];
                                result = this.CheckTile(current, chosenColor, this.Chain.Count);
                                if (result == CheckResult.Match)
                                {
                                    northBlock = current.ClaimedBlock;
                                    break;
                                }
                                else if (result == CheckResult.Break)
                                {
                                    break;
                                }
                            }
                        }
                        int maxIndex;
                        if (currentDirection == BlockDirection.Down || currentDirection == BlockDirection.UpDown)
                        {
                            index = block.ClaimedTile.Row + 1;
                            // The downward scan starts at row + 1 and stops before maxIndex, which
                            // is clamped to Board.Height.
                            maxIndex = index + (Configuration.StreamCrossTiles - 1);
                            if (maxIndex > Board.Height) maxIndex = Board.Height;
                            for (; index < maxIndex; index++)
                            {
                                current = Board.Tiles[block.ClaimedTile.Col, index];
                                result = this.CheckTile(current, chosenColor, this.Chain.Count);
                                if (result == CheckResult.Match)
                                {
                                    southBlock = current.ClaimedBlock;
                                    break;
                                }
                                else if (result == CheckResult.Break)
                                {
                                    break;
                                }
                            }
                        }

                        if (currentDirection == BlockDirection.Left || currentDirection == BlockDirection.LeftRight)
                        {
                            index = block.ClaimedTile.Col - 1;
                            int minIndexX = index - (Configuration.StreamCrossTiles - 1);
                            if (minIndexX < 0) minIndexX = 0;
                            for (; index >= minIndexX; index--)
                            {
                                current = Board.Tiles[index, block.ClaimedTile.Row];
                                result = this.CheckTile(current, chosenColor, this.Chain.Count);
                                if (result == CheckResult.Match)
                                {
                                    northBlock = current.ClaimedBlock;
                                    break;
                                }
                                else if (result == CheckResult.Break)
                                {
                                    break;
                                }
                            }
                        }
                        if (currentDirection == BlockDirection.Right || currentDirection == BlockDirection.LeftRight)
                        {
                            index = block.ClaimedTile.Col + 1;
                            int maxIndexX = index + (Configuration.StreamCrossTiles - 1);
                            if (maxIndexX > Board.Width) maxIndexX = Board.Width;
                            for (; index < maxIndexX; index++)
                            {
                                current = Board.Tiles[index, block.ClaimedTile.Row];
                                result = this.CheckTile(current, chosenColor, this.Chain.Count);
                                if (result == CheckResult.Match)
                                {
                                    southBlock = current.ClaimedBlock;
                                    break;
                                }
                                else if (result == CheckResult.Break)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (northBlock != null || southBlock != null)
                    {
                        // The first matching direction extends this chain. Each later one forks
                        // GetCopyMinusLast into workingChains and extends the fork instead, so the
                        // block's direction differs between the two chains.
                        if (northOrSouthMatchesIsHandled)
                        {
                            newChain = this.GetCopyMinusLast();
                            workingChains.Add(newChain);
                        }
                        else
                        {
                            northOrSouthMatchesIsHandled = true;
                            newChain = this;
                        }

                        if (northBlock != null)
                            newChain.Chain.Add(northBlock);

                        if (southBlock != null)
                            newChain.Chain.Add(southBlock);
                        newChain.ChainDirections[block] = currentDirection;
                    }
                }
                // A block with no match keeps its current direction, so it is not expanded again.
                if (!northOrSouthMatchesIsHandled && !this.ChainDirections.ContainsKey(block)) this.ChainDirections[block] = block.Direction;
            }
            this.IsChainFinished = (AIBlockChain.WorkingStartingChainCount == this.Chain.Count);
        }

        /// <summary>
        /// Continue lets the scan move past the tile, Break stops it in that direction, and Match
        /// returns the tile's block as the next link.
        /// </summary>
        private CheckResult CheckTile(GameBoardTile Tile, BlockColor Color, int BlocksCurrentlyInChain)
        {
            // Empty tiles are passed over so a chain can skip gaps; a wall tile stops the search
            // whether or not a block is on it, because the wall check comes first.
            if (Tile.IsWall)
                return CheckResult.Break;
            else if (Tile.ClaimedBlock == null)
                return CheckResult.Continue;
            else if (Tile.ClaimedBlock.GetBlockAbsorbsColor(Color))
                return CheckResult.Break;
            else if (Tile.ClaimedBlock.GetBlockReactsWithAndAbsorbsColor(Color))
            {
                //If this is an absorbing tile and there are two blocks already added, then we should consider the chain done,
                //otherwise we just won't add anything here.
                return (BlocksCurrentlyInChain >= 2 && Tile.ClaimedBlock.CurrentDyingAnimation == null && !this.Chain.Contains(Tile.ClaimedBlock)) ? CheckResult.Match : CheckResult.Break;
            }
            else
            {
                // A block of another colour is passed over rather than stopping the scan, and so
                // is a dying block or one already in the chain.
                BlockMatchType match = Tile.ClaimedBlock.GetBlockMatchesColor(Color);
                return (Tile.ClaimedBlock.CurrentDyingAnimation == null && match != BlockMatchType.NoMatch && match != BlockMatchType.NonRedirectingMatch && !this.Chain.Contains(Tile.ClaimedBlock)) ? CheckResult.Match : CheckResult.Continue;
            }
        }

        /// <summary>
        /// Shared by all instances and only meaningful between the start and end of a single
        /// AddNextSteps call.
        /// </summary>
        public static int WorkingStartingChainCount = 0;

        /// <summary>
        /// Empties every field so that a pooled instance starts out blank.
        /// </summary>
        public void Reset()
        {
            this.Chain.Clear();
            this.ChainDirections.Clear();
            this.IsChainFinished = false;
        }

        /// <summary>
        /// The copy comes from the pool and keeps directions only for the blocks it keeps.
        /// </summary>
        public AIBlockChain GetCopyMinusLast()
        {
            AIBlockChain copy = GetNextFree();
            Block next;
            for(int i = 0; i < (this.Chain.Count - 1); i++)
            {
                next = this.Chain[i];
                copy.Chain.Add(next);
                if(this.ChainDirections.ContainsKey(next))
                    copy.ChainDirections[next] = this.ChainDirections[next];
            }
            return copy;
        }

        /// <summary>
        /// Pool of free chains, reused last in, first out.
        /// </summary>
        static List<AIBlockChain> released = new List<AIBlockChain>();

        /// <summary>
        /// Reuses the most recently released chain after Reset, or allocates a new one when the
        /// pool is empty.
        /// </summary>
        internal static AIBlockChain GetNextFree()
        {
            if(released.Count > 0)
            {
                AIBlockChain AIBlockChain = released[released.Count - 1];
                released.RemoveAt(released.Count - 1);
                AIBlockChain.Reset();
                return AIBlockChain;
            }
            else
            {
                AIBlockChain Result = new AIBlockChain();
                return Result;
            }
        }
        /// <summary>
        /// Drops pooled instances; chains held elsewhere are unaffected.
        /// </summary>
        internal static void ReleaseAll()
        {
            released.Clear();
        }
        internal static void Release(AIBlockChain Item)
        {
            if(Item == null) return;
            released.Add(Item);
        }

    }
}
