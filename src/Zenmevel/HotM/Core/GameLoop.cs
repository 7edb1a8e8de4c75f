/*
 * Runs one simulation step for every game board per RunFrame call, and separately handles
 * per-frame image streaming, animation, music and panel visibility, all through the single shared
 * GameLoop.Instance. RunFrame first updates timing counters and failsafes. Then, only while the
 * game is running outside editor and adventure modes, it walks each board through a fixed order:
 * effects, timer, dire levels, item modes, combo and block-add checks, sorting, mode-specific
 * clears, movement, removals, additions, special conversions and finally scoring of chains whose
 * last stream retired. PingHandling keeps a timed heartbeat with the network peer, and
 * UpdateStreamingAndAnimations throttles image loads and chooses the active music and overlay
 * windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.ExternalVis;
using UnityEngine;
using System.IO;

namespace Zenmevel.HotM.Core
{
    /// <summary>
    /// Holds the timing statistics, turn counter and scratch lists that persist between frames;
    /// callers reach it through the static Instance, so its counters accumulate for as long as that
    /// one object lives.
    /// </summary>
    public class GameLoop
    {
        //NOTE: If these are ever changed from 59, Register59RenderCallback() normalization needs change
        public const int CyclesPerSecond = 59;
        public const int CyclesPer5Seconds = 295;//NOTE: Nonstandard, because of the 59 per second -- every 5 seconds is 295
        //A singleton
        public static GameLoop Instance = new GameLoop();

        /// <summary>
        /// Sim timing in whole milliseconds, taken from swSim at the end of every RunFrame call;
        /// MaxSimCycleTime stamps when the current peak was set, so the peak can be dropped after
        /// 10 seconds with no new one.
        /// </summary>
        public int LastSimCycleMS = 0;
        public int MaxSimCycleMS = 0;
        public DateTime MaxSimCycleTime = DateTime.Now;
        /// <summary>
        /// Sum of LastSimCycleMS since the last turn boundary; at each boundary it is divided by 8
        /// into AvgTurnSimCycleMS and cleared, because a turn is exactly 8 RunFrame calls.
        /// </summary>
        public int TotalTurnSimCycleMS = 0;
        public int AvgTurnSimCycleMS = 0;

        /// <summary>
        /// RunFrame never writes LastCommandMS; it only clears MaxCommandMS, together with
        /// MaxSimCycleMS, after 10 seconds pass with no new sim peak.
        /// </summary>
        public int LastCommandMS = 0;
        public int MaxCommandMS = 0;

        /// <summary>
        /// Wall time of one 8-call turn, measured by swTurn from one turn boundary to the next, so
        /// it includes time spent between RunFrame calls and not just simulation.
        /// </summary>
        public int LastTurnMS = 0;
        public int MaxTurnMS = 0;
        public int GameSpeed = 0;//This is set by run frame, to indicate how many full game cycles ran this frame

        /// <summary>
        /// swSim is restarted at the top of every RunFrame call and so times only that call; swTurn
        /// keeps running across calls and is stopped, read and restarted only at turn boundaries.
        /// </summary>
        private System.Diagnostics.Stopwatch swSim = new System.Diagnostics.Stopwatch();
        private System.Diagnostics.Stopwatch swTurn = new System.Diagnostics.Stopwatch();

        public bool IsRunningCycle = false;

        /// <summary>
        /// Scratch lists reused instead of allocating new ones: workingInts carries the integer
        /// payload of the versus and co-op commands and workingBlocks holds shuffle candidates;
        /// each use clears them first.
        /// </summary>
        public List<int> workingInts = new List<int>();
        public List<Block> workingBlocks = new List<Block>();
        public bool HasPassedInitialLoad = false;
        /// <summary>
        /// Cycles through 0 to 7. The call that finds it at 0 closes a turn, and the call that
        /// finds it at 7 resets it without incrementing, which gives one boundary every 8 calls.
        /// </summary>
        public int GenericCycleCounter = 0;

        /// <summary>
        /// Runs one simulation cycle. Timing, background mode and the menu failsafe are handled on
        /// every call; the per-board simulation runs only while the game is Running in a
        /// non-editor, non-adventure mode, with no scene active and no theme images still loading.
        /// </summary>
        public void RunFrame()
        {
            // Reset then Start, so LastSimCycleMS covers only this call, including all per-board
            // work below.
            swSim.Reset();
            swSim.Start();

            // Trace from 0: calls see 0 (closing a turn), then 1 to 6, each incrementing; the
            // seventh leaves it at 7, the eighth sees 7 and resets to 0, and the ninth sees 0 and
            // closes the next turn.
            if (GenericCycleCounter >= 7)
            {
                GenericCycleCounter = 0;
            }
            else
            {
                if ( GenericCycleCounter == 0 )
                {
                    // Stopping before reading freezes ElapsedMilliseconds for the whole previous
                    // turn; the Reset and Start below then begin timing the next one.
                    swTurn.Stop();
                    LastTurnMS = (int)swTurn.ElapsedMilliseconds;
                    if (LastTurnMS > MaxTurnMS)
                        MaxTurnMS = LastTurnMS;
                    swTurn.Reset();

                    // Integer average over the 8 sim cycles summed since the previous boundary;
                    // for example 8 cycles totalling 45 ms give 5 ms, with the remainder dropped.
                    AvgTurnSimCycleMS = TotalTurnSimCycleMS / 8;
                    TotalTurnSimCycleMS = 0;

                    swTurn.Start();
                }
                GenericCycleCounter++;//We use this to only do certain sim things every X frames
            }

            // In network play the app keeps running in the background whatever the screen or pause
            // state; offline, fullscreen or a paused game switches background running off.
            bool runInBackground = true;
            bool isNetworkPlay = NetworkHandling.Instance.IsNetworkPlay;
            if (isNetworkPlay == false)
            {
                if (Screen.fullScreen || Game.Instance.RunStatus == RunStatus.Paused)
                    runInBackground = false;
            }
            if (Game.Instance.GameBoards.Count == 0 && Game.Instance.IsMenuShowing == false && Game.Instance.GameMode == GameMode.Normal && Game.Instance.CurrentScene == null)
                Game.Instance.IsMenuShowing = true;//Failsafe -- if nothing is running, show our menu to get us back to what we expected
            // Compared first, so the Unity setting is written only when the wanted value differs
            // from the current one.
            if( Application.runInBackground != runInBackground )
                Application.runInBackground = runInBackground;

            // Gate for the whole board simulation. When it fails, only the timing update at the
            // end of the method runs, so paused games, editors and adventure screens still report
            // sim times.
            if (Game.Instance.RunStatus == RunStatus.Running && Game.Instance.GameMode != GameMode.LevelEditor
                    && Game.Instance.GameMode != GameMode.ThemeEditor
                    && Game.Instance.GameMode != GameMode.AdventureEditor
                    && Game.Instance.GameMode != GameMode.Adventure
                    && Game.Instance.CurrentScene == null &&
                    ( Game.Instance.CurrentTheme == null || !Game.Instance.CurrentTheme.GetIsLoadingThemeImages() ) )
            {
                // Turns true if any board has not yet shown its starting screen; in that case
                // every board skips simulation this cycle, not only the board still waiting.
                bool needToCheckForBeforeScreenDisplay = false;
                foreach (GameBoard myGameBoard in Game.Instance.GameBoards)
                {
                    if (myGameBoard.HasViewedStartingScreen == false)
                    {
                        needToCheckForBeforeScreenDisplay = true;
                        if (myGameBoard == Game.Instance.CurrentGameBoard)
                        {//only show the one for the current player

                            // Guarded by IsVisible, so Show runs once rather than every cycle
                            // while the popup stays open.
                            if (BeforeLevelPopup.Instance.IsVisible == false)
                                BeforeLevelPopup.Instance.Show(myGameBoard, "", false);

                        }
                    }
                }
                // Both flags stay false offline, so outside network play only
                // needToCheckForBeforeScreenDisplay can hold boards back.
                bool needToCheckForDesync = false;
                bool needToWaitForAllPlayersToLoad = false;
                if (NetworkHandling.Instance.IsNetworkPlay)
                {
                    foreach (Player myPlayer in Game.Instance.players)
                    {
                        if (myPlayer.HasDesync)
                            needToCheckForDesync = true;
                        //NOTE: We want to wait until ALL players have loaded -- do not set to true, as some start
                        //with a pre-populated board, but we still need everyone to load before the game starts
                        if (myPlayer.HasLoadedBoard == false)
                        {
                            // Any player still loading holds every board. The local player is
                            // marked loaded on its first pass here, so from the next cycle the
                            // wait depends only on remote players reporting in.
                            needToWaitForAllPlayersToLoad = true;
                            //Only auto-load the local board
                            if (myPlayer.Number == NetworkHandling.Instance.LocalPlayerNumber)
                            {
                                myPlayer.HasLoadedBoard = true;
                                // The host broadcasts the local player's number to every client
                                // and a client reports it to the host; with neither running
                                // nothing is sent, though the flag is still set.
                                if (NetworkServerWrapper.Instance.IsServerRunning )
                                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.SC_PlayerHasLoadedBoard,
                                        myPlayer.Number.ToString() );
                                else if (NetworkClientWrapper.Instance.IsClientRunning )
                                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_PlayerHasLoadedBoard,
                                        myPlayer.Number.ToString() );
                            }
                        }
                    }
                }

                    // Per-board pipeline. Order matters, because later steps consume lists filled
                    // by earlier ones (blocksToBeRemoved, blocksToFireClearBehavior,
                    // blocksToBeAdded, WillBecomeSpecial), and each list is cleared after use.
                    foreach (GameBoard myGameBoard in Game.Instance.GameBoards)
                    {
                        // Cleared every cycle and set again below only while waiting, so the
                        // messages disappear on the first cycle that actually simulates.
                        myGameBoard.DisplayMessageInsteadOfBoard = "";
                        myGameBoard.DisplayMessageAtTopOfBoard = "";
                        
                        if (needToCheckForBeforeScreenDisplay ||
                            needToCheckForDesync ||
                            needToWaitForAllPlayersToLoad)
                        {
                            // Offline, waiting boards get no message; they only skip simulation.
                            if (isNetworkPlay)
                            {
                                // Loading takes precedence over the starting-screen wait: the
                                // local board shows one text while it waits and remote boards show
                                // another.
                                if (needToWaitForAllPlayersToLoad)
                                {
                                    if (myGameBoard.BoardIndex == NetworkHandling.Instance.LocalPlayerNumber)
                                        myGameBoard.DisplayMessageInsteadOfBoard = Language.Current.GetValue("NetworkBoardWaiting");
                                    else
                                        myGameBoard.DisplayMessageInsteadOfBoard = Language.Current.GetValue("NetworkBoardNothingYet");
                                }
                                else if (needToCheckForBeforeScreenDisplay)
                                {
                                    // A board whose starting screen has not been viewed gets a
                                    // different top banner from boards that have already passed
                                    // it.
                                    if (myGameBoard.HasViewedStartingScreen == false)
                                        myGameBoard.DisplayMessageAtTopOfBoard = Language.Current.GetValue("NetworkBoardHasLoaded");
                                    else
                                        myGameBoard.DisplayMessageAtTopOfBoard = Language.Current.GetValue("NetworkBoardWaiting");
                                }
                            }
                            // Skipping here also skips the effects, timer and AI for this board,
                            // so a held board is completely frozen.
                            continue; 
                            //Wait until ALL boards have advanced before going further at all
                            //and display the waiting message for everyone
                        }
                        // Effects are advanced before the timer and hourglass checks, so
                        // explosions, texts and win effects keep animating on cycles where those
                        // checks stop the rest of the simulation.
                        for (int i = 0; i < myGameBoard.StreamExplosions.Count; i++)
                        {
                            BoardStreamExplosion myExplosion = myGameBoard.StreamExplosions[i];
                            myExplosion.Move();
                            // Faded explosions are removed in place; stepping i back makes the
                            // next iteration revisit the index that the following item shifted
                            // into.
                            if (myExplosion.Opacity <= 0f)
                            {
                                myGameBoard.StreamExplosions.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }
                        for (int i = 0; i < myGameBoard.ComboTexts.Count; i++)
                        {
                            //these are emitted by chains
                            BoardComboText myText = myGameBoard.ComboTexts[i];
                            myText.Move();
                            // There is no RemoveAt in this loop: a null Board after Move is taken
                            // to mean the text has left ComboTexts, so i is stepped back to
                            // revisit the same index.
                            if (myText.Board == null)
                            {
                                i--;
                                continue;
                            }
                        }

                        for (int i = 0; i < myGameBoard.ScoreTexts.Count; i++)
                        {
                            //these are emitted by chains
                            BoardScoreText myScoreText = myGameBoard.ScoreTexts[i];
                            myScoreText.Move();
                            // Uses the same stepping as the combo texts above.
                            if (myScoreText.Board == null)
                            {
                                i--;
                                continue;
                            }
                        }

                        for (int i = 0; i < myGameBoard.WinEffects.Count; i++)
                        {
                            BoardWinEffect myWinEffect = myGameBoard.WinEffects[i];
                            myWinEffect.Move();
                            // Uses the same stepping as the combo texts above.
                            if (myWinEffect.Board == null)
                            {
                                i--;
                                continue;
                            }
                        }
                        // Counts down one per cycle after a win. Every value divisible by 5 spawns
                        // a win effect at a random position and angle inside the sim pixel area;
                        // starting from 12, effects appear at 10, 5 and 0.
                        if (myGameBoard.VictoryCountRemaining > 0)
                        {
                            myGameBoard.VictoryCountRemaining--;
                            if (myGameBoard.VictoryCountRemaining % 5 == 0)
                            {
                                myGameBoard.WinEffects.Add(new BoardWinEffect(
                                    Configuration.PermanentRandom.Next(0, (int)myGameBoard.SimPixelWidth),
                                    Configuration.PermanentRandom.Next(0, (int)myGameBoard.SimPixelHeight),
                                    Configuration.PermanentRandom.Next(0, 360),
                                    myGameBoard));
                            }
                        }
                        // On a loss, while the background shaker exists, an explosion goes off at
                        // a random point on each cycle when its ShakeCount is a multiple of 5.
                        if (myGameBoard.IsVictory == false && myGameBoard.IsGameOver && GameDisplay.Instance.CurrentBackgroundShaker != null )
                        {
                            if (GameDisplay.Instance.CurrentBackgroundShaker.ShakeCount % 5 == 0)
                            {
                                myGameBoard.ExplodeAtPoint(
                                    Configuration.PermanentRandom.Next(0, (int)myGameBoard.SimPixelWidth),
                                    Configuration.PermanentRandom.Next(0, (int)myGameBoard.SimPixelHeight),
                                    BlockColor.AllColors[1]);//this red one needs to be customizable per theme -- this is the placeholder option
                            }
                        }

                        // A false result skips everything below for this board this cycle,
                        // including movement, chains and the AI.
                        if (myGameBoard.CheckTimer() == false)//This one is immune to both desyncs and pausing, so that clocks are always accurate
                            continue;

                        // Scrolls the wind texture offset held on GameDisplay by this board's wind
                        // speed and wraps it into the image width. The offset is shared, so with
                        // several windy boards it moves once per board per cycle.
                        if (myGameBoard.WindSpeedDisp != 0)
                        {
                            // Loaded the first time any board has wind and reused afterwards; the
                            // offset only moves once its Texture is present.
                            if (GameDisplay.Instance.imgWind == null)
                                GameDisplay.Instance.imgWind = Game.Instance.LoadImage("Misc/Wind", true, false);

                            if (GameDisplay.Instance.imgWind.Texture != null)
                            {
                                if (myGameBoard.WindSpeedDisp < 0)
                                {
                                    GameDisplay.Instance.imgWindUVX += myGameBoard.WindSpeedDisp;
                                    while (GameDisplay.Instance.imgWindUVX <= 0)
                                        GameDisplay.Instance.imgWindUVX = GameDisplay.Instance.imgWind.Width - GameDisplay.Instance.imgWindUVX;
                                } else
                                {
                                    // Positive speeds wrap by subtracting the width: width 256,
                                    // offset 250 and speed 10 give 260, which wraps to 4.
                                    GameDisplay.Instance.imgWindUVX += myGameBoard.WindSpeedDisp;
                                    while (GameDisplay.Instance.imgWindUVX > GameDisplay.Instance.imgWind.Width)
                                        GameDisplay.Instance.imgWindUVX -= GameDisplay.Instance.imgWind.Width;
                                }
                            }
                        }

                        // Recomputed from scratch each cycle; any column with fewer than 3 free
                        // rows sets it back to true below.
                        myGameBoard.IsDire = false;
                        //set the DireLevel
                        for (int i = 0; i < myGameBoard.ColumnDireLevels.Length; i++)
                        {
                            if( myGameBoard.GameStyles.Contains( GameStyle.Puzzle ) ||
                                myGameBoard.GameStyles.Contains( GameStyle.Zen ) ||
                                myGameBoard.GameStyles.Contains( GameStyle.LightUp ) )
                            {
                                //for puzzle, keep things completely undire
                                myGameBoard.ColumnDireLevels[i] = 5;
                                continue;
                            }
                            // Free rows above the column, clamped to 0 through 10 and stored as a
                            // byte; for example height 12 with 10 blocks gives 2, which also flags
                            // the board as dire.
                            int extraRows = myGameBoard.Height - myGameBoard.GetBlockCountInColumn(i, true);
                            if (extraRows < 0)
                                extraRows = 0;
                            if (extraRows > 10)
                                extraRows = 10;
                            myGameBoard.ColumnDireLevels[i] = (byte)extraRows;

                            if (extraRows < 3)
                                myGameBoard.IsDire = true;
                        }

                        // While an hourglass is active the rest of the simulation (movement,
                        // clears, chains and AI) is skipped, but the effects, timer and dire
                        // levels above still update.
                        if (myGameBoard.CurrentGlobalItemMode == UsableItemType.Hourglass || 
                            myGameBoard.CurrentGlobalItemMode == UsableItemType.CoOp_Hourglass)
                            continue;//an active hour glass delays everything

                        // Fast forward is requested again on every cycle while running shoes are
                        // active; nothing in this method turns it off.
                        if (myGameBoard.CurrentGlobalItemMode == UsableItemType.RunningShoes )
                            myGameBoard.SetIsFastForwarding(true, false, "RUN", false);

                        myGameBoard.CheckCurrentCombo();
                        myGameBoard.CheckForBlockAdd();
                        myGameBoard.CheckIfCanBeWon();

                        // Emptied before the mode checks below fill it. The sort orders blocks
                        // bottom-up (larger YSim first), then left to right, then by block ID,
                        // giving a total order so the later per-block passes never depend on the
                        // list's previous order.
                        myGameBoard.blocksToBeRemoved.Clear();
                        myGameBoard.Blocks.Sort(delegate(Block s1, Block s2)
                        {
                            // Comparing s2 to s1 makes the order descending, so blocks with a
                            // larger YSim come first.
                            int compareResult = s2.YSim.CompareTo(s1.YSim);
                            if (compareResult != 0) return compareResult;

                            compareResult = s1.XSim.CompareTo(s2.XSim);
                            if (compareResult != 0) return compareResult;

                            return s1.GameBoardBlockID.CompareTo(s2.GameBoardBlockID);
                        });

                        // LightUp mode: once every tile is highlighted and no combo is ongoing,
                        // every block is queued for removal and a bonus of 100000 divided by the
                        // move count is added; 8 moves give 12500, and zero moves count as 1,
                        // paying the full 100000.
                        if (myGameBoard.GameStyles.Contains(GameStyle.LightUp) &&
                            myGameBoard.HasOngoingCombo == false)
                        {
                            bool allTilesHighlighted = true;
                            foreach (GameBoardTile t in myGameBoard.Tiles)
                            {
                                if (t.IsHighlighted == false)
                                {
                                    allTilesHighlighted = false;
                                    break;
                                }
                            }
                            if (allTilesHighlighted)
                            {
                                foreach (Block b in myGameBoard.Blocks)
                                {
                                    if (myGameBoard.blocksToBeRemoved.Contains(b) == false)
                                    {
                                        myGameBoard.blocksToBeRemoved.Add(b);
                                        b.MethodByWhichIWasCleared = BlockClearingMethod.LineClearReaction;
                                    }
                                }
                                int bonus = 100000;
                                int countMoves = myGameBoard.NumberOfMoves;
                                if (countMoves < 1)
                                    countMoves = 1;
                                bonus = bonus / countMoves;
                                // The move count and all highlights are reset, so the next round
                                // is scored from scratch.
                                myGameBoard.NumberOfMoves = 0;
                                myGameBoard.BoardScore += bonus;
                                foreach (GameBoardTile t in myGameBoard.Tiles)
                                    t.IsHighlighted = false;
                                Game.Instance.PlaySound( "BoardClearFanfare" );
                            }
                        }
                        else if (myGameBoard.GameStyles.Contains(GameStyle.LineClear) &&
                                 myGameBoard.HasOngoingCombo == false)
                        {
                            // LineClear mode: a row is complete when every non-wall tile is
                            // highlighted. Its white overlay then brightens by 0.02 per cycle, and
                            // once it reaches the 0.8 cap (about 40 cycles from 0) the row's tiles
                            // are reset and its blocks queued for removal.
                            bool hasHighlightedRow = true;
                            bool allTilesHighlighted = false;
                            int extraLines = 0;
                            int score = 1;
                            for (int y = 0; y < myGameBoard.Height; y++)
                            {
                                hasHighlightedRow = true;
                                for (int x = 0; x < myGameBoard.Width; x++)
                                {
                                    GameBoardTile t = myGameBoard.Tiles[x, y];
                                    if (t.IsHighlighted == false && t.IsWall == false)
                                    {
                                        hasHighlightedRow = false;
                                        break;
                                    }
                                }

                                if (hasHighlightedRow)
                                {
                                    //we are using an if rather than an else if below here to
                                    //get them both to run
                                    allTilesHighlighted = false;
                                    for (int x = 0; x < myGameBoard.Width; x++)
                                    {
                                        GameBoardTile t = myGameBoard.Tiles[x, y];
                                        t.WhiteOverlayAlpha += 0.02f;
                                        if (t.WhiteOverlayAlpha >= 0.8f)
                                        {
                                            t.WhiteOverlayAlpha = 0.8f;//just to keep things sane when dealing with
                                                //some theoretical slow down
                                            allTilesHighlighted = true;
                                        }
                                    }
                                    if (allTilesHighlighted)
                                    {
                                        // Counts rows finished this cycle; rows still fading in do
                                        // not count until they reach the cap.
                                        extraLines++;

                                        score++;
                                        for (int x = 0; x < myGameBoard.Width; x++)
                                        {
                                            GameBoardTile t = myGameBoard.Tiles[x, y];
                                            t.IsHighlighted = false;
                                            t.WhiteOverlayAlpha = 0f;//just to keep things sane when dealing with
                                                //some theoretical slow down after the blocks are killed

                                            Block b = myGameBoard.GetPrimaryBlockOnCell(y, x);
                                            if (b != null && myGameBoard.blocksToBeRemoved.Contains(b) == false)
                                            {
                                                myGameBoard.blocksToBeRemoved.Add(b);
                                                b.MethodByWhichIWasCleared = BlockClearingMethod.LineClearReaction;
                                            }
                                        }
                                    }
                                }
                            }
                            // Sound and score scale with the rows finished this cycle, capped at
                            // 5. The bonus doubles per extra row, so 3 rows on a board 8 wide add
                            // 4 × 800 = 3200.
                            if (extraLines > 0)
                            {
                                if (extraLines > 5)
                                    extraLines = 5;
                                Game.Instance.PlaySound("LineClearFanfare" + extraLines);
                                int bonus = 1;
                                for (int i = 1; i < extraLines; i++)
                                    bonus *= 2;
                                myGameBoard.BoardScore += bonus * (myGameBoard.Width * 100);
                                // Tally of clears keyed by how many rows finished together, from 1
                                // to 5.
                                if (myGameBoard.LineClearsBySimultaneousLineCount.ContainsKey(extraLines))
                                    myGameBoard.LineClearsBySimultaneousLineCount[extraLines]++;
                                else
                                    myGameBoard.LineClearsBySimultaneousLineCount[extraLines] = 1;

                                // Achievement statistics are recorded only for eligible boards;
                                // the score and tally above are kept either way.
                                if( myGameBoard.IsEligibleForAchievementsNonSim )
                                    StatisticSet.RecordLinesCleared(extraLines);
                            }
                        }
                        // Shuffle fires on the first cycle of every 30th game second, skipping
                        // second 0. Candidates are gathered into workingBlocks first, so the swaps
                        // run over a separate list rather than while enumerating Blocks.
                        if (myGameBoard.GameStyles.Contains(GameStyle.Shuffle) && myGameBoard.GameSecond % 30 == 0 && myGameBoard.GameSecondCycleCount == 0 && myGameBoard.GameSecond > 0)
                        {
                            workingBlocks.Clear();
                            foreach (Block b in myGameBoard.Blocks)
                            {
                                // Only plain, living blocks that hold a tile are shuffled; a
                                // negative DyingCountRemaining marks a block that is not dying,
                                // since 0 queues removal below.
                                if (b.Special != SpecialBlockType.None || b.DyingCountRemaining >= 0 || b.ClaimedTile == null)
                                    continue;
                                workingBlocks.Add(b);
                            }
                            foreach (Block b in workingBlocks)
                                b.TrySwapByDirection();
                        }

                        // Drops each tile claim that the claiming block no longer points back to,
                        // keeping the tile-to-block and block-to-tile links consistent before
                        // blocks move.
                        for (int y = 0; y < myGameBoard.Tiles.GetLength(0); y++)
                        {
                            for (int x = 0; x < myGameBoard.Tiles.GetLength(1); x++)
                            {
                                GameBoardTile t = myGameBoard.Tiles[y, x];
                                if (t.ClaimedBlock != null)
                                {
                                    if (t.ClaimedBlock.ClaimedTile != t)
                                        t.ClaimedBlock = null;//this should dump the assignment
                                    //and it will be left to CheckMovementFall or the below StoreClaimTo to write its path
                                }
                            }
                        }

                        // Streams move before blocks; faded trails are then pruned in place the
                        // same way as explosions.
                        for (int i = 0; i < myGameBoard.Streams.Count; i++)
                        {
                            BoardStream b = myGameBoard.Streams[i];
                            b.Move();
                        }
                        for (int i = 0; i < myGameBoard.StreamTrails.Count; i++)
                        {
                            BoardStreamTrail b = myGameBoard.StreamTrails[i];
                            b.Move();
                            if (b.Opacity <= 0f)
                            {
                                myGameBoard.StreamTrails.RemoveAt(i);
                                i--;
                                continue;
                            }
                        }

                        // Each block moves once. MovedUpwardsDuringLastMove compares against the
                        // YSim saved last cycle, where a smaller YSim after the move means upward;
                        // a dying countdown that reaches exactly 0 queues the block for removal.
                        foreach (Block b in myGameBoard.Blocks)
                        {
                            b.Move( true, false );
                            b.MovedUpwardsDuringLastMove = (b.YSimAtEndOfLastMove > b.YSim);
                            b.YSimAtEndOfLastMove = b.YSim;
                            if (b.DyingCountRemaining == 0)
                                myGameBoard.blocksToBeRemoved.Add( b );

                        }
                        foreach (Block b in myGameBoard.blocksToFireClearBehavior)
                        {
                            //This is done here to avoid issues with the kill above, plus things being removed during iteration
                            b.ProcessFireOnClearBehavior();
                        }
                        // Cleared after the pass, so each queued clear behaviour fires once.
                        myGameBoard.blocksToFireClearBehavior.Clear();

                        // Removal pass. A boarded-up block absorbs the removal: it loses its
                        // boarding and is fully revived (dying state, clear method and chain
                        // reset) instead of being removed.
                        foreach (Block b in myGameBoard.blocksToBeRemoved)
                        {
                            if (b.IsBoardedUp)
                            {
                                b.IsBoardedUp = false;
                                b.DyingCountRemaining = -1;
                                b.ClearDying();
                                b.MethodByWhichIWasCleared = null;
                                b.ClearCurrentChain();
                                continue;
                            }
                            // Blocks burned off the top in Zen skip the fall, the tile toggle, the
                            // item grant and the objective count, but are still removed at the
                            // end.
                            if (b.MethodByWhichIWasCleared != BlockClearingMethod.AboveBoardInZen)
                            {
                                //don't cause blocks to fall when killed by zen burning off the top...
                                b.CauseBlocksAboveToHardFall(b.CurrentChain);
                                // LightUp: clearing toggles the tile under the block, falling back
                                // to the tile at its row and column when the block holds no claim
                                // and that position is inside the board.
                                if (b.Board.GameStyles.Contains(GameStyle.LightUp))
                                {
                                    if (b.ClaimedTile != null)
                                        b.ClaimedTile.IsHighlighted = !b.ClaimedTile.IsHighlighted ;
                                    else if (b.Row >= 0 && b.Row < b.Board.Height && b.Column >= 0 && b.Column < b.Board.Width)
                                    {
                                        GameBoardTile t = b.Board.Tiles[b.Column, b.Row];
                                        if (t != null )
                                            t.IsHighlighted = !t.IsHighlighted;
                                    }
                                }
                                else if (b.Board.GameStyles.Contains(GameStyle.LineClear))
                                {
                                    // LineClear: a block cleared by anything other than a line
                                    // clear lights a dark tile and adds 1 point; blocks cleared by
                                    // the line itself, or with no clear method, leave tiles alone.
                                    if(b.ClaimedTile != null && b.ClaimedTile.IsHighlighted == false && 
                                        b.MethodByWhichIWasCleared != null &&
                                        b.MethodByWhichIWasCleared != BlockClearingMethod.LineClearReaction )
                                    {
                                        b.ClaimedTile.IsHighlighted = true;
                                        b.Board.BoardScore++;
                                    }
                                    else if (b.Row >= 0 && b.Row < b.Board.Height && b.Column >= 0 && b.Column < b.Board.Width)
                                    {
                                        GameBoardTile t = b.Board.Tiles[b.Column, b.Row];
                                        if (t != null && 
                                            t.IsHighlighted == false && 
                                            b.MethodByWhichIWasCleared != null &&
                                            b.MethodByWhichIWasCleared != BlockClearingMethod.LineClearReaction )
                                        {
                                            t.IsHighlighted = true;
                                            t.Board.BoardScore++;
                                        }
                                    }
                                }
                            }
                            // The embedded item is always detached from the block, but it is
                            // granted to the board only when the block was not burned off in Zen.
                            if (b.EmbeddedItem != null)
                            {
                                if (b.MethodByWhichIWasCleared != BlockClearingMethod.AboveBoardInZen)
                                    b.Board.AddUsableItem(b.EmbeddedItem);
                                b.EmbeddedItem = null;
                            }
                            if (b.MethodByWhichIWasCleared != BlockClearingMethod.AboveBoardInZen)
                                b.Board.CountBlockForClearingObjectives(b);

                            // Removal happens last, so the steps above can still read the block's
                            // tile, row and board.
                            b.Remove(true);
                        }
                        myGameBoard.blocksToBeRemoved.Clear();

                        // Queued additions are applied only after every removal for this cycle has
                        // run.
                        foreach (Block b in myGameBoard.blocksToBeAdded)
                        {
                            myGameBoard.AddBlock(b, true, true);
                        }
                        myGameBoard.blocksToBeAdded.Clear();

                        // Applies conversions queued in WillBecomeSpecial, including the Cure
                        // Morph set by chain scoring on a previous cycle. A block whose current
                        // special is indestructible by specials just drops the request.
                        foreach (Block b in myGameBoard.Blocks)
                        {
                            if (b.WillBecomeSpecial == SpecialBlockType.None)
                                continue;

                            if (b.SpecialData != null && b.SpecialData.IndestructibleFromSpecials)
                            {
                                b.WillBecomeSpecial = SpecialBlockType.None;
                                continue;
                            }
                            
                            // The pre-conversion colour and direction are saved only from a plain
                            // coloured block, so converting an already special block keeps the
                            // earlier saved values.
                            if(b.BlockColor != null && b.SpecialData == null )
                            {
                                b.ColorBeforeBecomingSpecial = b.BlockColor;
                                b.DirectionBeforeBecomingSpecial = b.Direction;
                            }

                            // Sick-to-Cured and Cured-to-Sick transitions feed the cured and
                            // sickened tallies; any conversion to Charred counts, whatever the
                            // previous type.
                            if (b.WillBecomeSpecial == SpecialBlockType.Cured && b.Special == SpecialBlockType.Sick)
                                myGameBoard.TotalBlocksCured++;
                            if (b.WillBecomeSpecial == SpecialBlockType.Sick && b.Special == SpecialBlockType.Cured)
                                myGameBoard.TotalBlocksSickened++;
                            if (b.WillBecomeSpecial == SpecialBlockType.Charred)
                                myGameBoard.TotalBlocksCharred++;

                            b.SetBlockDesc(b.WillBecomeSpecial, null);
                            b.WillBecomeSpecial = SpecialBlockType.None;
                            // Converted blocks leave their chain.
                            b.ClearCurrentChain();
                        }

                        // Pending chain merges are resolved for every stream before any stream is
                        // retired, so the retirement loop below works with merged chains.
                        foreach (BoardStream myStream in myGameBoard.Streams)
                        {
                            if (myStream.Chain != null && myStream.Chain.ChainToMergeIntoThis != null)
                                myStream.Chain.MergeOtherIntoThis();
                        }

                        // At 400 or more live streams every stream is marked for removal in the
                        // loop below, with an implosion sound and a text centred on the board.
                        if (myGameBoard.Streams.Count >= 400)
                        {
                            Game.Instance.PlaySound("Implosion");
                            for (int i = 0; i < myGameBoard.Streams.Count; i++)
                            {
                                BoardStream b = myGameBoard.Streams[i];
                                b.IsToBeRemoved = true;
                            }
                            int x = myGameBoard.SimPixelWidth / 2;
                            int y = myGameBoard.SimPixelHeight / 2;

                            string text = Language.Current.GetValue("StreamImplosion");
                            ZenmevelSize textSize = GameDisplay.Instance.renderer.MeasureGUIText(text, FontType.BlackBig,2);
                            // The score and combo texts scale display coordinates by 1000 when
                            // constructed; here the centre already comes from sim pixel sizes, so
                            // only the measured text size is scaled.
                            x -= textSize.Width / 2 * 1000;
                            y -= textSize.Height / 2 * 1000;

                            myGameBoard.ComboTexts.Add(
                                new BoardComboText(x, y, text, ColorMath.AlmostWhite, ColorMath.FailureRedOuter,
                                        myGameBoard, BlockColor.AllColors[0] ) );
                        }

                        // Retires marked streams. When the last stream of a chain goes, the chain
                        // is judged: below MinChainSize its blocks simply leave it; otherwise it
                        // is scored and its blocks are killed.
                        for (int i = 0; i < myGameBoard.Streams.Count; i++)
                        {
                            BoardStream b = myGameBoard.Streams[i];
                            if (b.IsToBeRemoved)
                            {
                                //should also no longer have a valid chain
                                b.DropStreamTrail(0, 0);//linger a bit
                                // Removed before the chain is touched; stepping i back keeps the
                                // loop on the element that shifted into this slot.
                                myGameBoard.Streams.RemoveAt(i);
                                i--;
                                if (b.Chain != null)
                                {
                                    b.Chain.StreamsInChain.Remove(b);
                                    if (b.Chain.StreamsInChain.Count == 0)
                                    {
                                        //this was the last stream in its chain

                                        if (b.Chain.BlocksInChainCount < b.Chain.MinChainSize)
                                        {
                                            //Did not meet the minimum size, so not really a chain, just normal block combos
                                            for (int blockIndex = 0; blockIndex < b.Chain.LivingBlocksInChain.Count; blockIndex++)
                                            {
                                                Block myBlock = b.Chain.LivingBlocksInChain[blockIndex];
                                                myBlock.CurrentChain = null;
                                            }
                                        }
                                        else
                                        {
                                            //it's a successful chain!
                                            b.Board.CountChainForClearingObjectives(b.Chain);

                                            if (Game.Instance.GameSettings.DeveloperDebugLogging)
                                            {
                                                DebugLogToDisk.DebugLog_SuccessfulChain.StartRecord(DebugLogToDisk.GetChainDescription(b.Chain));
                                            }

                                            //Set various stats
                                            foreach (Block myBlock in myGameBoard.Blocks)
                                                myBlock.CountAdjacentToSingleChain = 0;

                                            // Colour of the first chain block that is not a
                                            // match-all block. It tints the score and combo texts
                                            // and selects the fanfare sounds, and stays null when
                                            // every block matches all.
                                            BlockColor firstNonMatchAllColoredBlockColorSeen = null;
                                            // Multiplier that starts at the chain number plus the
                                            // blocks that died while in the chain and grows by one
                                            // per living block. ChainNumber 2, one died, 4 living
                                            // blocks and BaseBlockScore 10 give (3+4+5+6) × 10 =
                                            // 180 before the adjustments below.
                                            int currentBlockCountForScoreMultiplier = b.Chain.ChainNumber + b.Chain.BlocksThatWereInChainButDied;

                                            long chainEnergyDelta = 0;
                                            bool hasCuredAdjacent = false;
                                            int chainReactiveColorIndex = 0;

                                            // Sums of the living blocks' display positions;
                                            // divided by centerCount they give the centre where
                                            // the score and combo texts appear.
                                            long adjX = 0, adjY = 0, centerCount = 0;
                                            foreach (Block myBlock in b.Chain.LivingBlocksInChain)
                                            {
                                                adjX += myBlock.XDisp;
                                                adjY += myBlock.YDisp;
                                                centerCount++;

                                                if (Game.Instance.GameSettings.DeveloperDebugLogging)
                                                {
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.StartRecord(DebugLogToDisk.GetBlockDescription(myBlock));
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(b.Chain.DebugID.ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(currentBlockCountForScoreMultiplier.ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(b.Chain.AddedBlockCount.ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(Configuration.BaseBlockScore.ToString());
                                                }

                                                myBlock.KillBlock(true, false, b.Chain.ChainNumber, true, BlockClearingMethod.Chain);
                                                //note -- must happen after kill, because the kill sets this to 0, which is wrong
                                                myBlock.StartingBlockCountForChainTriggeredByBlockFallingIntoThisOnesPlace = b.Chain.BlocksInChainCount + b.Chain.AddedBlockCount;

                                                // Adds the multiplier before it is incremented
                                                // further down, so the first living block scores at
                                                // the starting value.
                                                chainEnergyDelta += currentBlockCountForScoreMultiplier * Configuration.BaseBlockScore;
                                                if (Game.Instance.GameSettings.DeveloperDebugLogging)
                                                {
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(
                                                        ((currentBlockCountForScoreMultiplier + b.Chain.AddedBlockCount) * Configuration.BaseBlockScore).ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(chainEnergyDelta.ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.AddToRecord(b.Chain.ChainNumber.ToString());
                                                    DebugLogToDisk.DebugLog_SuccessfulChainBlock.CommitRecord();
                                                }

                                                // Any Reactive block in the chain with a positive
                                                // MatchesColorIndex sets the colour the chain reacts
                                                // with; with several, the last one visited wins.
                                                if (myBlock.SpecialData != null)
                                                {
                                                    switch (myBlock.Special)
                                                    {
                                                        case SpecialBlockType.Reactive1:
                                                        case SpecialBlockType.Reactive2:
                                                        case SpecialBlockType.Reactive3:
                                                        case SpecialBlockType.Reactive4:
                                                        case SpecialBlockType.Reactive5:
                                                        case SpecialBlockType.Reactive6:
                                                            if( myBlock.SpecialData.MatchesColorIndex > 0 )
                                                                chainReactiveColorIndex = myBlock.SpecialData.MatchesColorIndex;
                                                        break;
                                                    }
                                                }

                                                currentBlockCountForScoreMultiplier++;
                                                if (firstNonMatchAllColoredBlockColorSeen == null &&
                                                    myBlock.BlockColor != null &&
                                                    myBlock.BlockColor.MatchesAll == false)
                                                    firstNonMatchAllColoredBlockColorSeen = myBlock.BlockColor;
                                            }//end of block loop

                                            // Adjusts the chain's energy through Cured and Sick
                                            // blocks touching it, using
                                            // CountAdjacentToSingleChain, which was zeroed for
                                            // every block before the kill loop. Only the first
                                            // Cured block with 2 or more contacts multiplies by
                                            // 10, while every Sick block with at least one contact
                                            // halves the energy.
                                            for (int myBlockedIndex = 0; myBlockedIndex < myGameBoard.Blocks.Count; myBlockedIndex++)
                                            {
                                                Block myBlock = myGameBoard.  Blocks[myBlockedIndex];
                                                switch (myBlock.Special)
                                                {
                                                    case SpecialBlockType.Cured:
                                                        if (myBlock.CountAdjacentToSingleChain >= 2 && hasCuredAdjacent == false)
                                                        {//Cleansing bonus
                                                            hasCuredAdjacent = true;

                                                            chainEnergyDelta *= 10;
                                                            if (myBlock.SpecialData != null)
                                                            {
                                                                myBlock.CurrentActivationAnimationNonUniqueReference = myBlock.SpecialData.ActivationAnimator;
                                                                // 60 cycles of activation animation, about one
                                                                // second at 59 cycles per second.
                                                                myBlock.CurrentActivationAnimationCountRemaining = 60;
                                                            }
                                                            Game.Instance.PlaySound("Cure");
                                                        }
                                                        break;
                                                    case SpecialBlockType.Sick:
                                                        if (myBlock.CountAdjacentToSingleChain < 1)
                                                            break;

										                // Integer division on a long, so for example 181
										                // becomes 90.
										                chainEnergyDelta /= 2;
                                                        if (myBlock.CountAdjacentToSingleChain >= 2)
                                                        {//Cure Morph
                                                            // Not applied immediately: the conversion pass near
                                                            // the top of the board loop picks this up on the
                                                            // next cycle.
                                                            myBlock.WillBecomeSpecial = SpecialBlockType.Cured;
                                                            Game.Instance.PlaySound("CureBecome");
                                                            if (myBlock.SpecialData != null)
                                                            {
                                                                myBlock.CurrentActivationAnimationNonUniqueReference = myBlock.SpecialData.ActivationAnimator;
                                                                myBlock.CurrentActivationAnimationCountRemaining = 60;
                                                            }
                                                        }
                                                        else if(
                                                            myGameBoard.GameStyles.Contains( GameStyle.Zen ) ==false &&
                                                            myGameBoard.GameStyles.Contains( GameStyle.LightUp ) ==false &&
                                                            myGameBoard.GameStyles.Contains( GameStyle.Puzzle ) ==false )
                                                        {//Outbreak Spawn
                                                            // The outbreak adds one random block to every column
                                                            // through AddBlock directly, not through
                                                            // blocksToBeAdded.
                                                            for (int col = 0; col < myGameBoard.Width; col++)
                                                            {
                                                                myGameBoard.AddBlock(
                                                                    myGameBoard.CreateRandomBlockInColumn(col, null, false, false, false, myGameBoard.AllowedSpecialBlocksFull ), true, false);
                                                            }
                                                            Game.Instance.PlaySound( "Sick" );
                                                            if (myBlock.SpecialData != null)
                                                            {
                                                                myBlock.CurrentActivationAnimationNonUniqueReference = myBlock.SpecialData.ActivationAnimator;
                                                                myBlock.CurrentActivationAnimationCountRemaining = 60;
                                                            }
                                                        }
                                                        break;
                                                }
                                            }//reactive handling loop end

                                            //reactive block matching of different colors
                                            if (chainReactiveColorIndex > 0)
                                            {
                                                // When a Reactive block set a colour, each living
                                                // chain block that holds a tile checks its non-dying
                                                // neighbours. Plain blocks of that colour and
                                                // non-reactive specials with a matching
                                                // MatchesColorIndex are killed for +500 each, plain
                                                // ones also taking their same-coloured neighbours;
                                                // Reactive blocks are passed over.
                                                foreach (Block myBlock in b.Chain.LivingBlocksInChain)
                                                {
                                                    if (myBlock.ClaimedTile == null)
                                                        continue;

                                                    // Fills the block's own workingBlocks scratch list,
                                                    // which the inner loop then enumerates.
                                                    myBlock.FillWorkingBlocksWithAllAdjacentNonDying(true);
                                                    foreach (Block reactiveBlock in myBlock.workingBlocks)
                                                    {
                                                        switch (reactiveBlock.Special)
                                                        {
                                                            case SpecialBlockType.None:
                                                                if (reactiveBlock.BlockColor != null &&
                                                                    reactiveBlock.BlockColor.ColorIndex == chainReactiveColorIndex)
                                                                {
                                                                    chainEnergyDelta += 500;
                                                                    reactiveBlock.KillBlock(
                                                                        false, false, 0, true, BlockClearingMethod.ColorReaction);

                                                                    reactiveBlock.DestroyAdjacentBlocksOfSameColor();
                                                                }
                                                                break;
                                                            case SpecialBlockType.Reactive1:
                                                            case SpecialBlockType.Reactive2:
                                                            case SpecialBlockType.Reactive3:
                                                            case SpecialBlockType.Reactive4:
                                                            case SpecialBlockType.Reactive5:
                                                            case SpecialBlockType.Reactive6:
                                                                break;
                                                            default:
                                                                if (reactiveBlock.SpecialData != null &&
                                                                    reactiveBlock.SpecialData.MatchesColorIndex == chainReactiveColorIndex)
                                                                {
                                                                    chainEnergyDelta += 500;
                                                                    reactiveBlock.KillBlock(
                                                                        false, false, 0, true, BlockClearingMethod.ColorReaction);
                                                                }
                                                                break;
                                                        }
                                                    }
                                                }
                                            }

                                            // The multiplier, score and popup apply only outside
                                            // LineClear and LightUp; in those modes a chain still
                                            // kills blocks and can send versus commands but adds
                                            // no chain score.
                                            if (myGameBoard.GameStyles.Contains(GameStyle.LineClear) == false &&
                                            myGameBoard.GameStyles.Contains(GameStyle.LightUp) == false )
                                            {
                                                // Chains that contain white blocks double the
                                                // chain-number multiplier: at ChainNumber 3, 180
                                                // becomes 1080 with white blocks and 540 without.
                                                if (b.Chain.WhiteBlocksInChain > 0)
                                                    chainEnergyDelta *= (b.Chain.ChainNumber * 2);
                                                else//no white blocks -> boost for chain number, rather than ending at .5
                                                    chainEnergyDelta *= b.Chain.ChainNumber;

                                                if (myGameBoard.GameStyles.Contains(GameStyle.Eater))
                                                {//decrease score if we are the eater, and we've got some golden eggs left
                                                    int goldenEggCount = 0;
                                                    foreach (Block myBlock in myGameBoard.Blocks)
                                                    {
                                                        if (myBlock.Special == SpecialBlockType.AppleGolden)
                                                            goldenEggCount++;
                                                    }

                                                    // Eater mode scales the score by the golden apple
                                                    // blocks left over board width, in fixed point; with
                                                    // none left the chain scores 0, and 2 left on a
                                                    // board 8 wide keeps a quarter.
                                                    chainEnergyDelta = (chainEnergyDelta * ((FInt)goldenEggCount / (FInt)myGameBoard.Width)).LongValue;
                                                }

                                                // Inverted chains subtract the same amount from the
                                                // board score instead of adding it.
                                                if (b.Chain.IsScoreInvertedChain)
                                                    chainEnergyDelta = 0 - chainEnergyDelta;

                                                //Score
                                                b.Board.BoardScore += chainEnergyDelta;
                                                // Recorded for statistics even when the value is 0
                                                // or negative; only the popup below requires a
                                                // non-zero value.
                                                StatisticSet.RecordChainScore(chainEnergyDelta);

                                                if (chainEnergyDelta != 0 && 
                                                       Game.Instance.GameSettings.DisableScoreAndComboPopups == false)
                                                {
                                                    // The popup is centred on the average display
                                                    // position of the chain's living blocks, shifted
                                                    // back by half the measured text size, and
                                                    // multiplied by 1000 for BoardScoreText.
                                                    int textX = (int)(adjX / centerCount);
                                                    int textY = (int)(adjY / centerCount);
                                                    string text = chainEnergyDelta.ToString();

                                                    ZenmevelSize textSize = GameDisplay.Instance.renderer.MeasureGUIText(text, FontType.BlackNormal, 2);
                                                    textX -= textSize.Width / 2;
                                                    textY -= textSize.Height / 2;

                                                    // Falls back to AlmostBlack when the chain held only
                                                    // match-all blocks.
                                                    Color exitingCountOuterColor = ColorMath.AlmostBlack;
                                                    if (firstNonMatchAllColoredBlockColorSeen != null)
                                                        exitingCountOuterColor = firstNonMatchAllColoredBlockColorSeen.RawColorDark;

                                                    myGameBoard.ScoreTexts.Add((new BoardScoreText(
                                                        textX * 1000, textY * 1000, text, ColorMath.AlmostWhite, exitingCountOuterColor,
                                                        myGameBoard)));
                                                }
                                            }

                                            if (Game.Instance.GameSettings.DeveloperDebugLogging)
                                            {
                                                DebugLogToDisk.DebugLog_SuccessfulChain.AddToRecord(chainEnergyDelta.ToString());
                                                DebugLogToDisk.DebugLog_SuccessfulChain.AddToRecord(b.Chain.ChainNumber.ToString() );
                                                DebugLogToDisk.DebugLog_SuccessfulChain.AddToRecord((chainEnergyDelta * b.Chain.ChainNumber).ToString());
                                                DebugLogToDisk.DebugLog_SuccessfulChain.AddToRecord(b.Board.BoardScore.ToString());
                                                DebugLogToDisk.DebugLog_SuccessfulChain.CommitRecord();
                                            }

                                            // Removes the chain-number offset, leaving living
                                            // blocks plus those that died in the chain:
                                            // ChainNumber 2, one died and 4 living give 2 + 1 + 4
                                            // − 2 = 5, the count the versus and sound rules below
                                            // use.
                                            currentBlockCountForScoreMultiplier -= b.Chain.ChainNumber;

                                            //Co-op Outbreak
                                            if (myGameBoard.PlayerRelationshipData != null)
                                            {
                                                // The opponent is the first board in GameBoards
                                                // other than this one; with a single board nothing
                                                // is sent.
                                                GameBoard opponentBoard = null;
                                                foreach ( GameBoard opponentBoardLoop in Game.Instance.GameBoards )
                                                {
                                                    if ( opponentBoardLoop != myGameBoard )
                                                    {
                                                        opponentBoard = opponentBoardLoop;
                                                        break;
                                                    }
                                                }
                                                if (opponentBoard != null)
                                                {
                                                    switch (myGameBoard.PlayerRelationship)
                                                    {
                                                        // Garbage grows with block count and chain number.
                                                        // From 15 blocks up, 4 plus half the excess is
                                                        // repeated per chain number, so 18 blocks at chain 2
                                                        // give (4 + 2) × 2 = 12 entries.
                                                        case PlayerRelationship.VSGarbage:
                                                            //Spawn Garbage lines via rules based on number of blocks in the chain, elongated per
                                                            //the number of chains.
                                                            workingInts.Clear();
                                                            int currentChainNumber = b.Chain.ChainNumber;
                                                            // A chain number below 1 counts as 1, so at least
                                                            // one round of entries is queued for any block
                                                            // count.
                                                            if (currentChainNumber < 1)
                                                                currentChainNumber = 1;
                                                            if (currentBlockCountForScoreMultiplier <= 4)
                                                            {
                                                                for (int dropIndex = 0; dropIndex < currentChainNumber; dropIndex++)
                                                                    workingInts.Add(10);//triple
                                                            }
                                                            else if (currentBlockCountForScoreMultiplier <= 6)
                                                            {
                                                                for (int dropIndex = 0; dropIndex < currentChainNumber; dropIndex++)
                                                                {
                                                                    workingInts.Add(0);//double
                                                                    workingInts.Add(10);//triple
                                                                }
                                                            }
                                                            else if (currentBlockCountForScoreMultiplier <= 10)
                                                            {
                                                                for (int dropIndex = 0; dropIndex < currentChainNumber; dropIndex++)
                                                                {
                                                                    workingInts.Add(7);//single
                                                                    workingInts.Add(10);//triple
                                                                }
                                                            }
                                                            else if (currentBlockCountForScoreMultiplier <= 12)
                                                            {
                                                                for (int dropIndex = 0; dropIndex < currentChainNumber; dropIndex++)
                                                                {
                                                                    workingInts.Add(25);//wildcard
                                                                    workingInts.Add(7);//single
                                                                    workingInts.Add(10);//triple
                                                                }
                                                            }
                                                            else if (currentBlockCountForScoreMultiplier <= 14)
                                                            {
                                                                for (int dropIndex = 0; dropIndex < currentChainNumber * 2; dropIndex++)
                                                                {
                                                                    workingInts.Add(25);//wildcard
                                                                    workingInts.Add(7);//single
                                                                }
                                                            }
                                                            else
                                                            {
                                                                int wallCountFactor = 4 + ((currentBlockCountForScoreMultiplier - 14) / 2);
                                                                for (int dropIndex = 0; dropIndex < (wallCountFactor * currentChainNumber); dropIndex++)
                                                                {
                                                                    workingInts.Add(7);//single
                                                                }
                                                            }
                                                            if (workingInts.Count >= 1)
                                                            {
                                                                GameCommand command = GameCommand.Create(
                                                                    GameCommandType.GarbageDrops,
                                                                    -75,
                                                                    opponentBoard.BoardIndex,
                                                                    opponentBoard.GameSessionIndex);
                                                                command.FillInt(workingInts.ToArray());//see the SpawnGarbageLines command for generation notes
                                                                NetworkHandling.Instance.SendGameCommandToBoardHost(command);
                                                            }
                                                            break;
                                                        case PlayerRelationship.VSEndurance:
                                                            //Chains speed up the enemy board's game speed (and do nothing else)
                                                            if (currentBlockCountForScoreMultiplier >= 6)
                                                            {
                                                                // The divisor 11 − ChainNumber is floored at 1. At
                                                                // ChainNumber 3 it is 8, so 16 blocks speed the
                                                                // opponent up for 2 seconds and slow this board for
                                                                // the same 2.
                                                                int durationMS = 11 - b.Chain.ChainNumber;
                                                                if (durationMS < 1)
                                                                    durationMS = 1;
                                                                int durationSec = currentBlockCountForScoreMultiplier / durationMS;//with a minimum of 6 blocks above, this will always be at least 1
                                                                // With 6 blocks at ChainNumber 1 the division gives
                                                                // 0, and this floor raises it to 1.
                                                                if (durationSec < 1 )
                                                                    durationSec = 1;

                                                                GameCommand command = GameCommand.Create(GameCommandType.SpeedUp,
                                                                    -1,
                                                                    opponentBoard.BoardIndex,opponentBoard.GameSessionIndex);
                                                                command.FillInt(durationSec);//seconds to speed up
                                                                NetworkHandling.Instance.SendGameCommandToBoardHost(command);

                                                                command = GameCommand.Create(GameCommandType.SpeedUp,
                                                                    -1,
                                                                    myGameBoard.BoardIndex, myGameBoard.GameSessionIndex);
                                                                command.FillInt(0-durationSec);//seconds to slow down
                                                                NetworkHandling.Instance.SendGameCommandToBoardHost(command);
                                                            }
                                                            break;
                                                        case PlayerRelationship.CoOpBlockVaporizer:
                                                            //Chains increase decay rate for remaining blocks of the same color
                                                            workingInts.Clear();
                                                            // Uses the colour of the retiring stream itself,
                                                            // adding its colour index once per full 3 blocks: 7
                                                            // blocks give 2 entries, and fewer than 3 give none,
                                                            // so nothing is sent.
                                                            if (b.BlockColor != null &&
                                                                b.BlockColor.MatchesAll == false)
                                                            {
                                                                for (int threshold = 3; threshold <= currentBlockCountForScoreMultiplier; threshold += 3)
                                                                {
                                                                    workingInts.Add(b.BlockColor.ColorIndex);
                                                                }
                                                            }
                                                            if (workingInts.Count >= 1)
                                                            {
                                                                GameCommand command = GameCommand.Create(
                                                                    GameCommandType.VaporizeByColor,
                                                                    -30,
                                                                    opponentBoard.BoardIndex,
                                                                    opponentBoard.GameSessionIndex);
                                                                command.FillInt(workingInts.ToArray() );
                                                                NetworkHandling.Instance.SendGameCommandToBoardHost(command);
                                                            }
                                                            break;
                                                        // Adds one entry per full 3 blocks, but to this
                                                        // board's own command rather than the opponent's;
                                                        // board 0 queues 7 and every other board 8.
                                                        case PlayerRelationship.CoOpSunOrMoon:
                                                            workingInts.Clear();
                                                            if (currentBlockCountForScoreMultiplier >= 3)
                                                            {
                                                                for (int threshold = 3; threshold <= currentBlockCountForScoreMultiplier; threshold += 3)
                                                                {
                                                                    if( myGameBoard.BoardIndex == 0 )
                                                                        workingInts.Add(7);
                                                                    else
                                                                        workingInts.Add(8);
                                                                }
                                                            }
                                                            if (workingInts.Count >= 1)
                                                            {
                                                                GameCommand command = GameCommand.Create(
                                                                    GameCommandType.AddItemsPlaceColorBlock,
                                                                    -30,
                                                                    myGameBoard.BoardIndex,
                                                                    myGameBoard.GameSessionIndex);
                                                                command.FillInt(workingInts.ToArray() );
                                                                NetworkHandling.Instance.SendGameCommandToBoardHost(command);
                                                            }
                                                            break;
                                                    }
                                                }
                                            }
                                            // LimitedStreams: only a first chain, with ChainNumber
                                            // 1 or less, changes credits, by block count minus 6
                                            // and capped at 20. A 4-block chain therefore costs 2
                                            // credits, and reaching 0 or less ends the game.
                                            if (myGameBoard.GameStyles.Contains(GameStyle.LimitedStreams) &&
                                                b.Chain.ChainNumber <= 1)
                                            {
                                                //Reward the Player with stream credits, but only for the first chain it causes
                                                int creditsAdded = currentBlockCountForScoreMultiplier - 6;
                                                myGameBoard.StreamCredits += creditsAdded;
                                                if (myGameBoard.StreamCredits > 20)
                                                    myGameBoard.StreamCredits = 20;

                                                if (myGameBoard.StreamCredits <= 0)
                                                    myGameBoard.SetGameOver(false);
                                            }

                                            // Follow-up chains get an xN popup and a fanfare index
                                            // clamped to 2 through 8, or the generic sound when
                                            // fanfares are off. When popups are disabled this
                                            // whole branch is skipped and the else branch plays
                                            // its sound instead.
                                            if (b.Chain.ChainNumber > 1 && centerCount > 0 &&
                                                GameDisplay.Instance.renderer != null &&
                                                Game.Instance.GameSettings.DisableScoreAndComboPopups == false)
                                            {
                                                int comboX = (int)(adjX / centerCount);
                                                int comboY = (int)(adjY / centerCount);
                                                string comboText = ("x" + b.Chain.ChainNumber);

                                                ZenmevelSize comboTextSize = GameDisplay.Instance.renderer.MeasureGUIText(comboText, FontType.BlackBig, 2);
                                                comboX -= comboTextSize.Width / 2;
                                                comboY -= comboTextSize.Height / 2;

                                                Color comboOuterColor = ColorMath.AlmostBlack;
                                                if (firstNonMatchAllColoredBlockColorSeen != null)
                                                    comboOuterColor = firstNonMatchAllColoredBlockColorSeen.RawColorDark;

                                                myGameBoard.ComboTexts.Add(new BoardComboText(
                                                    comboX * 1000, comboY * 1000, comboText, ColorMath.AlmostWhite, comboOuterColor,
                                                    myGameBoard, firstNonMatchAllColoredBlockColorSeen));

                                                int fanfareIndex = b.Chain.ChainNumber;
                                                if (fanfareIndex > 8)
                                                    fanfareIndex = 8;
                                                else if (fanfareIndex < 2)
                                                    fanfareIndex = 2;

                                                if (Game.Instance.GameSettings.DisableChainAndComboFanfares == false)
                                                    Game.Instance.PlaySound("ComboFanfare" + fanfareIndex);
                                                else
                                                    Game.Instance.PlaySound("GeneralItem");

                                            }
                                            else
                                            {
                                                // First chains, and any chain whose popup cannot be
                                                // shown, play the first colour's fanfare step for
                                                // the block count, with 3, 7, 11, 15 and 21 starting
                                                // steps 1 to 5; with no such colour, or with
                                                // fanfares off, GeneralItem plays.
                                                if (firstNonMatchAllColoredBlockColorSeen != null && Game.Instance.GameSettings.DisableChainAndComboFanfares == false )
                                                {
                                                    int clickIndex = 0;
                                                    if (currentBlockCountForScoreMultiplier >= 21)
                                                        clickIndex = 5;
                                                    else if (currentBlockCountForScoreMultiplier >= 15)
                                                        clickIndex = 4;
                                                    else if (currentBlockCountForScoreMultiplier >= 11)
                                                        clickIndex = 3;
                                                    else if (currentBlockCountForScoreMultiplier >= 7)
                                                        clickIndex = 2;
                                                    else if (currentBlockCountForScoreMultiplier >= 3)
                                                        clickIndex = 1;

                                                    GameSoundGroup clickSound =
                                                        firstNonMatchAllColoredBlockColorSeen.FanfareSounds[clickIndex];
                                                    // A missing sound at that step plays nothing.
                                                    if (clickSound != null)
                                                        clickSound.Play();
                                                }
                                                else
                                                {
                                                    Game.Instance.PlaySound("GeneralItem"); 
                                                }
                                            }
                                        }
                                    }
                                }//end of loops/chains/streams all gone

                            }//"if (b.IsToBeRemoved)"
                        }//stream loop

                        // The AI runs last, after this cycle's state changes, and only for boards
                        // that got this far without being skipped.
                        if (myGameBoard.AI != null)
                            myGameBoard.AI.Run();
                    }//board loop
            }
            // Timing closes outside the gate, so this measurement is taken on every call.
            swSim.Stop();
            LastSimCycleMS = (int)swSim.ElapsedMilliseconds;
            TotalTurnSimCycleMS += LastSimCycleMS;
            // A new peak is stamped with the time; if none follows for over 10 seconds both peaks
            // drop to 0, so only recent peaks are shown.
            if (LastSimCycleMS > MaxSimCycleMS)
            {
                MaxSimCycleMS = LastSimCycleMS;
                MaxSimCycleTime = DateTime.Now;
            }
            else if ( (DateTime.Now - MaxSimCycleTime).TotalSeconds > 10 )
            {
                MaxSimCycleMS = 0;//used for testing on the Status Check panel
                MaxCommandMS = 0;
            }
        }
        /// <summary>
        /// Both start at construction time, so no timeout gap exists before the first ping is sent.
        /// </summary>
        public DateTime LastPingSent = DateTime.Now;
        public DateTime LastPingRecieved = DateTime.Now;
        /// <summary>
        /// Heartbeat limited to once every 2 seconds. With no connection the received stamp is
        /// refreshed; otherwise a ping is sent, and the gap between the last send and the last
        /// receipt decides the outcome: over 15 seconds the connection is dropped, over 5 seconds a
        /// countdown message is shown.
        /// </summary>
        public void PingHandling()
        {
            if ((DateTime.Now - LastPingSent).TotalMilliseconds < 2000)
                return;
            bool isServerRunning = NetworkServerWrapper.Instance.IsServerRunning;
            bool isClientRunning = NetworkClientWrapper.Instance.IsClientRunning;
            LastPingSent = DateTime.Now;
            // Refreshing the received stamp while idle means a new connection starts with no gap,
            // instead of timing out immediately.
            if (!isServerRunning && !isClientRunning)
            {
                LastPingRecieved = DateTime.Now;
            }
            else if (isServerRunning && !NetworkServerWrapper.Instance.HasAnyConnections)
            {
                LastPingRecieved = DateTime.Now;
            }
            else
            {
                if (isServerRunning)
                    NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.CS_Ping, "");
                else if (isClientRunning)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_Ping, "");

                // Measured as of this send: a gap of 6200 ms shows 6.2 seconds elapsed and 8.8
                // seconds left before the cutoff.
                double msSinceLastPing = (LastPingSent - LastPingRecieved).TotalMilliseconds;
                if (msSinceLastPing > 15000)
                {
                    if (isServerRunning)
                        NetworkServerWrapper.Instance.KillAllConnections();
                    else if (isClientRunning)
                        NetworkClientWrapper.Instance.KillConnection(Language.Current.GetValue("NetworkConnectionTimeout"));
                }
                else if (msSinceLastPing > 5000)
                {
                    ZenmevelGUIManager.Instance.AddMessage(Language.Current.GetValue("NetworkNoPingSince1") +
                        (msSinceLastPing / 1000).ToString("0.#") +
                        Language.Current.GetValue("NetworkNoPingSince2") +
                        ((15000 - msSinceLastPing) / 1000).ToString("0.#"), false);
                }
            }
        }
        /// <summary>
        /// Advances the global animators, every block colour and GameDisplay's fixed-timing
        /// updates; UpdateStreamingAndAnimations calls it once per frame.
        /// </summary>
        public void UpdateAllAnimations()
        {
            foreach (GameImageAnimator anim in Game.Instance.GlobalAnimators.Values)
            {
                if (anim.IsGlobal)
                    anim.SetAnimation();
            }

            foreach (BlockColor myColor in BlockColor.AllColors)
                myColor.Update(false);

            GameDisplay.Instance.FixedTimingUpdates();
        }

        /// <summary>
        /// LoadingHighPriorityItems is rewritten every UpdateStreamingAndAnimations call with the
        /// number of queued images flagged high priority, whether they are loading or idle.
        /// </summary>
        public int LoadingItems = 0;
        public int LoadingHighPriorityItems = 0;

        /// <summary>
        /// Keys of finished loads are collected here and removed after enumeration, because a
        /// Dictionary cannot be modified while it is being enumerated.
        /// </summary>
        private List<string> WorkingStringItemsToRemove = new List<string>();
        /// <summary>
        /// Tracks owned by this loop: each is created on demand and destroyed once its filename no
        /// longer matches what the current state requires.
        /// </summary>
        public GameMusic AlternateMusic = null;
        public GameMusic ThemeMusic = null;
        public GameMusic ThemeDireMusic = null;

        /// <summary>
        /// Per-frame housekeeping, in order: throttled image streaming, animations, adventure
        /// update, sound pool, music selection, overlay panels, update downloads and the start
        /// menu.
        /// </summary>
        public void UpdateStreamingAndAnimations()
        {
            int loadingHighPriorityItems = 0;
            int currentLoads = 0;
            // Budget for new loads this frame: 4, or 12 on the Windows player, web player and
            // editor; images already mid-load use it up first.
            int maxLoadsPerFrame = 4;
            switch (Application.platform)
            {
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                case RuntimePlatform.WindowsEditor:
                    maxLoadsPerFrame = 12;
                    break;
            }


            WorkingStringItemsToRemove.Clear();

            int totalLoading = 0;
            // First pass: counts high-priority entries, spends budget on loads already in
            // progress, and counts idle high-priority entries into currentLoads.
            foreach (KeyValuePair<String, GameImage> kvp in Game.Instance.LoadingGameImages)
            {
                if (kvp.Value.IsHighPriorityLoad)
                    loadingHighPriorityItems++;

                if (kvp.Value.IsCurrentlyLoading)
                {
                    totalLoading++;
                    maxLoadsPerFrame--;//we don't want to do more than X of these per frame, to ensure we have acceptable cycle speeds
                }
                else {
                    if (kvp.Value.IsHighPriorityLoad)
                        currentLoads++;//we only want to count these once we know there are none that are currently being loaded
                }
            }
            foreach (KeyValuePair<String, GameImage> kvp in Game.Instance.LoadingGameImages)
            {
                // Finished entries are queued for removal and not restarted; CheckLoad is called
                // again to tell a finished entry apart from one still loading.
                if (kvp.Value.IsCurrentlyLoading || kvp.Value.CheckLoad())
                {
                    if (kvp.Value.CheckLoad())
                        WorkingStringItemsToRemove.Add(kvp.Key);
                    continue;
                }
                // While any idle high-priority entry waits, only high-priority entries may start,
                // each lowering currentLoads; once it reaches 0 any entry may start. Budget 12
                // with 2 loading and 3 idle high-priority entries leaves 10 starts, and normal
                // entries are passed over until those 3 have started.
                if (maxLoadsPerFrame > 0 && (currentLoads <= 0 || kvp.Value.IsHighPriorityLoad))
                {
                    if (kvp.Value.StartLoading())
                    {
                        maxLoadsPerFrame--;
                        totalLoading++;
                        if (kvp.Value.IsHighPriorityLoad)
                            currentLoads--;
                    }
                }
            }
            foreach (string removeString in WorkingStringItemsToRemove)
            {
                if( Game.Instance.LoadingGameImages.ContainsKey( removeString ) )
                    Game.Instance.LoadingGameImages.Remove(removeString);
            }
            LoadingHighPriorityItems = loadingHighPriorityItems;

                UpdateAllAnimations();

            if (Game.Instance.CurrentAdventure != null)
                Game.Instance.CurrentAdventure.Update();

            GameSoundObject.CheckSoundPoolPerFrame();

            //Handle Music
            string requiredAlternateMusicPath = "";
            if (Game.Instance.IsMenuShowing)
                requiredAlternateMusicPath = Configuration.CurrentDirectory + "MusicOther/Title.ogg";
            else if ( Game.Instance.CurrentScene != null && Game.Instance.CurrentScene.CurrentSegment != null &&
                Game.Instance.CurrentScene.CurrentSegment.OverrideMusicTrackName != null &&
                Game.Instance.CurrentScene.CurrentSegment.OverrideMusicTrackName != "")
            {
                requiredAlternateMusicPath = Configuration.CurrentDirectory +  
                    Game.Instance.CurrentScene.CurrentSegment.OverrideMusicTrackName;
            }
            else if (Game.Instance.CurrentGameBoard != null)
            {
                if (Game.Instance.GetIsOverallGameOver(true))
                {
                    // A tutorial-friendly loss leaves the path empty, so the theme music keeps
                    // playing.
                    if (Game.Instance.CurrentGameBoard.IsVictory)
                        requiredAlternateMusicPath = Configuration.CurrentDirectory + "MusicOther/Victory.ogg";
                    else if (Game.Instance.CurrentGameBoard.HasTutorialFriendlyLoss == false )
                        requiredAlternateMusicPath = Configuration.CurrentDirectory + "MusicOther/Loss.ogg";
                }
            } else if (Game.Instance.CurrentAdventure != null)
            {
                requiredAlternateMusicPath = Configuration.CurrentDirectory + "MusicOther/Adventure.ogg";
            }

            // A changed path destroys the old track before the new one is created, and a missing
            // file leaves AlternateMusic null and plays nothing; theme tracks are paused here
            // rather than destroyed.
            if (requiredAlternateMusicPath != "")
            {
                if (AlternateMusic != null)
                {
                    if (AlternateMusic.FullFilename != requiredAlternateMusicPath)
                    {
                        AlternateMusic.Destroy();
                        AlternateMusic = null;
                    }
                }
                if (AlternateMusic == null)
                {
                    if (File.Exists(requiredAlternateMusicPath))
                        AlternateMusic = new GameMusic(requiredAlternateMusicPath, 0.2f, 0.005f);
                }
                if (AlternateMusic != null)
                    AlternateMusic.EnsurePlaying(false);

                if (ThemeMusic != null)
                    ThemeMusic.Pause(0.2f);
                if (ThemeDireMusic != null)
                    ThemeDireMusic.Pause(0.2f);
            }
            else
            {
                // Without alternate music, theme tracks are torn down when the theme has no music,
                // and recreated when their filenames no longer match the theme.
                if (AlternateMusic != null)
                {
                    AlternateMusic.Destroy();
                    AlternateMusic = null;
                }
                if (Game.Instance.CurrentTheme == null || Game.Instance.CurrentTheme.HasMusic == false)
                {
                    if (ThemeMusic != null)
                    {
                        ThemeMusic.Destroy();
                        ThemeMusic = null;
                    }
                    if (ThemeDireMusic != null)
                    {
                        ThemeDireMusic.Destroy();
                        ThemeDireMusic = null;
                    }
                }
                else
                {
                    if (ThemeMusic != null && ThemeMusic.FullFilename != Game.Instance.CurrentTheme.MusicFilename)
                    {
                        ThemeMusic.Destroy();
                        ThemeMusic=  null;
                    }
                    if (ThemeDireMusic != null && ThemeDireMusic.FullFilename != Game.Instance.CurrentTheme.DireMusicFilename)
                    {
                        ThemeDireMusic.Destroy();
                        ThemeDireMusic = null;
                    }
                    // Only boards without an AI count as dire, and the check runs only when a dire
                    // track exists. The flag is passed as-is to the normal track and inverted for
                    // the dire track.
                    bool anyBoardIsDire = false;
                    if (ThemeDireMusic != null)
                    {
                        foreach (GameBoard gb in Game.Instance.GameBoards)
                        {
                            if (gb.IsDire && gb.AI == null)
                            {
                                anyBoardIsDire = true;
                                break;
                            }
                        }
                    }
                    if (Game.Instance.CurrentTheme.HasMusic)
                    {
                        if (ThemeMusic == null)
                            ThemeMusic = new GameMusic(Game.Instance.CurrentTheme.MusicFilename, 0.2f, 0.005f);
                        if (ThemeMusic != null)
                            ThemeMusic.EnsurePlaying(anyBoardIsDire);
                    }
                    if (Game.Instance.CurrentTheme.HasDireMusic)
                    {
                        if (ThemeDireMusic == null)
                            ThemeDireMusic = new GameMusic(Game.Instance.CurrentTheme.DireMusicFilename, 0.2f, 0.005f);
                        if (ThemeDireMusic != null)
                            ThemeDireMusic.EnsurePlaying(anyBoardIsDire == false);
                    }
                }
            }

            // Level text shows in Normal or level-editor test mode for a board with text for its
            // current state while neither the game-over nor the before-level popup is up. It opens
            // only when no other window is open, but closes as soon as the conditions fail.
            if ( ( Game.Instance.GameMode == GameMode.Normal || Game.Instance.GameMode == GameMode.LevelEditorTest ) && 
                Game.Instance.CurrentGameBoard != null && Game.Instance.CurrentGameBoard.HasLevelTextForCurrentState &&
                GameOverPopup.Instance.IsVisible == false && 
                BeforeLevelPopup.Instance.IsVisible == false )
            {
                if (LevelTextDisplay.Instance.IsVisible == false)
                    if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) == false)
                        LevelTextDisplay.Instance.IsVisible = true;
            }
            else if (LevelTextDisplay.Instance.IsVisible)
                LevelTextDisplay.Instance.IsVisible = false;

            // The objective display follows the same rules, without needing level text.
            if ((Game.Instance.GameMode == GameMode.Normal || Game.Instance.GameMode == GameMode.LevelEditorTest ) &&
                Game.Instance.CurrentGameBoard != null && GameOverPopup.Instance.IsVisible == false &&
                BeforeLevelPopup.Instance.IsVisible == false)
            {
                if (LevelObjectiveDisplay.Instance.IsVisible == false)
                    if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) == false)
                        LevelObjectiveDisplay.Instance.IsVisible = true;
            }
            else if (LevelObjectiveDisplay.Instance.IsVisible)
                LevelObjectiveDisplay.Instance.IsVisible = false;

            // Each editor palette appears in its own mode when no window blocks it, and is hidden
            // in every other mode.
            if (Game.Instance.GameMode == GameMode.LevelEditor)
            {
                if (LevelEditorPalette.Instance.IsVisible == false)
                {
                    if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) == false)
                        LevelEditorPalette.Instance.IsVisible = true;
                }
            }
            else if (LevelEditorPalette.Instance.IsVisible)
                LevelEditorPalette.Instance.IsVisible = false;
            if (Game.Instance.GameMode == GameMode.ThemeEditor)
            {
                if (ThemeEditorPalette.Instance.IsVisible == false)
                {
                    if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) == false)
                        ThemeEditorPalette.Instance.IsVisible = true;
                }
            }
            else if (ThemeEditorPalette.Instance.IsVisible)
                ThemeEditorPalette.Instance.IsVisible = false;

            if (Game.Instance.GameMode == GameMode.AdventureEditor)
            {
                if (AdventureEditorPalette.Instance.IsVisible == false)
                {
                    if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) == false)
                        AdventureEditorPalette.Instance.IsVisible = true;
                }
            }
            else if (AdventureEditorPalette.Instance.IsVisible)
                AdventureEditorPalette.Instance.IsVisible = false;

            // StartDownloadingNextUpdate is called every frame while updates are pending, in
            // progress or downloaded; the progress window shows only for pending or in-progress
            // ones.
            if (Game.Instance.UpdatesToDownload.Count > 0 || Game.Instance.UpdateWWW != null)
            {
                if (UpdateProgress.Instance.IsVisible == false)
                    UpdateProgress.Instance.IsVisible = true;
                Game.Instance.StartDownloadingNextUpdate();
            } else if (Game.Instance.DownloadedUpdates.Count > 0)
            {
                UpdateProgress.Instance.IsVisible = false;
                Game.Instance.StartDownloadingNextUpdate();
            } else
                UpdateProgress.Instance.IsVisible = false;

            // At an idle start (not started, no board, no theme, no window open), first-run
            // settings take precedence, then the guided tour while its stage is above 0, otherwise
            // the main menu.
            if (Game.Instance.RunStatus == RunStatus.NotStarted && Game.Instance.CurrentGameBoard == null && 
                Game.Instance.CurrentTheme == null &&
                ZenmevelGUIManager.Instance.GetHasOpenWindow(true, true, true) == false)
            {
                if (Game.Instance.GameSettings.GameHasNotBeenRunBefore)
                {
                    ZenmevelGUIManager.Instance.ShowWindow(FirstRunBareMinimumSettingsMenu.Instance);
                    MainMenu.Instance.IsVisible = false;
                } else if (Game.Instance.GameSettings.GuidedTourStage > 0)
                {
                    ZenmevelGUIManager.Instance.ShowWindow(GuidedTourWindow.Instance);
                    MainMenu.Instance.IsVisible = false;
                }
                else
                {
                    if (MainMenu.Instance.IsVisible == false)
                        MainMenu.Instance.IsVisible = true;
                }
            }
        }
    }
}
