/*
 * Parses a small text script of keyframes into a fully expanded per-frame list, then steps through
 * that list by wall-clock time. The constructor reads lines such as "FrameMS:80", "GoToStartAtEnd"
 * or "4:Alpha:0.5" and keeps keyframes in KeyFrameDictionary by index. It then fills
 * FullFramesList from frame 0 to the highest index, interpolating numeric values linearly between
 * neighbouring keyframes with FindNextKeyframe and GetAdjustedValue. FixedTimingUpdate later moves
 * CurrentFrame by one once TimeInMSBetweenFrames has passed, either looping or bouncing back and
 * forth, and Reset rewinds it.
 */
using System;
using System.Collections.Generic;
using Zenmevel.Universal;
using UnityEngine;

public class KeyframeAnimation {

    /// <summary>
    /// When true, playback wraps to frame 0 after the last frame; otherwise it bounces back and
    /// forth.
    /// </summary>
    public bool GoToStartAtEnd;
    /// <summary>
    /// Indexed by frame number; entry i is the frame for CurrentFrame i.
    /// </summary>
    public KeyframeAnimationFrame[] FullFramesList;
    /// <summary>
    /// Kept as the interval when the script has no valid FrameMS line.
    /// </summary>
    public int TimeInMSBetweenFrames = 60;
    public int CurrentFrame;
    public Dictionary<int, KeyframeAnimationFrame> KeyFrameDictionary = new Dictionary<int, KeyframeAnimationFrame>();
    /// <summary>
    /// Direction for bounce playback; it stays true while GoToStartAtEnd is set.
    /// </summary>
    public bool IsFrameCountingUp = true;

    public KeyframeAnimation( string CommandsToParse, string NameToShowWithErrors ) {
        // Spaces are stripped and line endings normalized: CRLF becomes two LFs and is collapsed
        // to one, and any empty lines that remain are skipped in the loop.
        CommandsToParse = CommandsToParse.Replace( " ", string.Empty ).Replace( "\r", "\n" ).Replace( "\n\n", "\n" );
        string[] lines = CommandsToParse.Split( '\n' );
        // Wrapped in parentheses so it can prefix every logged error.
        if ( NameToShowWithErrors.Length > 0 ) NameToShowWithErrors = "(" + NameToShowWithErrors + ") ";

        KeyframeAnimationFrame tempFrame = null;
        string[] pieces;
        int tempI = 0;
        string rawKey = string.Empty, sKey = string.Empty, sValue = string.Empty;
        int maxFrameIndex = 0;

        // Each flag records whether any keyframe used that kind of property; at the end they
        // decide the Does* flags on every frame.
        bool needsRotationChecking = false, needsScaleChecking = false, needsMovementChecking = false;

        foreach ( string line in lines ) {
            if ( line.Length == 0 ) continue;

            // Frame lines take the form index:property:value, e.g. "4:ScaleX:1.5"; pieces[0] is
            // either the frame index or an overall command.
            pieces = line.Split( ':' );
            rawKey = pieces[0];
            switch ( rawKey ) {
                case "FrameMS":
                    try {
                        this.TimeInMSBetweenFrames = Convert.ToInt32( pieces[1] );
                    } catch {
                        ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid FrameMS '" + this.TimeInMSBetweenFrames + "'", Verbosity.Displayed );
                    }
                    break;
                case "GoToStartAtEnd":
                    this.GoToStartAtEnd = true;
                    break;
                default: {
                        try {
                            // A key that is neither a known command nor an integer is logged, and
                            // that line is skipped.
                            tempI = Convert.ToInt32( rawKey );
                        } catch {
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid Overall Command '" + rawKey + "'", Verbosity.Displayed );
                            break;
                        }

                        // Several lines for the same index merge into one keyframe, with later
                        // lines overriding the same property.
                        if ( this.KeyFrameDictionary.ContainsKey( tempI ) ) tempFrame = KeyFrameDictionary[tempI];
                        else {
                            tempFrame = new KeyframeAnimationFrame( tempI );
                            this.KeyFrameDictionary[tempI] = tempFrame;
                        }
                        
                        // The highest index sets FullFramesList's length; negative indices are
                        // stored in the dictionary but fall outside the list.
                        if ( tempI > maxFrameIndex ) maxFrameIndex = tempI;

                        sKey = pieces[1];

                        // Any parse failure (bad number, unknown anchor name, missing value part)
                        // is logged, and only that property is skipped; property names not listed
                        // here are ignored without a message.
                        try {
                            sValue = pieces[2];

                            switch ( sKey ) {
                                case "Alpha":
                                    // Alpha and the scales accept decimals read with the invariant
                                    // culture, so "0.5" parses the same on any locale; rotation
                                    // and offsets must be whole numbers.
                                    tempFrame.Alpha = FInt.CreateFromDoubleNonSim( double.Parse( sValue, System.Globalization.CultureInfo.InvariantCulture ) );
                                    break;
                                case "Rotation":
                                    tempFrame.RotationDegrees = (FInt)Convert.ToInt32( sValue );
                                    needsRotationChecking = true;
                                    break;
                                case "ScaleX":
                                    tempFrame.ScaleX = FInt.CreateFromDoubleNonSim( double.Parse( sValue, System.Globalization.CultureInfo.InvariantCulture ) );
                                    needsScaleChecking = true;
                                    break;
                                case "ScaleY":
                                    tempFrame.ScaleY = FInt.CreateFromDoubleNonSim( double.Parse( sValue, System.Globalization.CultureInfo.InvariantCulture ) );
                                    needsScaleChecking = true;
                                    break;
                                case "ScaleAnchor":
                                    tempFrame.ScaleAnchor = (AnchorLocation)Enum.Parse( typeof( AnchorLocation ), sValue );
                                    break;
                                case "RotateAnchor":
                                    tempFrame.RotateAnchor = (AnchorLocation)Enum.Parse( typeof( AnchorLocation ), sValue );
                                    break;
                                case "XOffset":
                                    tempFrame.XOffset = (FInt)Convert.ToInt32( sValue );
                                    needsMovementChecking = true;
                                    break;
                                case "YOffset":
                                    tempFrame.YOffset = (FInt)Convert.ToInt32( sValue );
                                    needsMovementChecking = true;
                                    break;
                                // FlipX and FlipY still need a value part to get past pieces[2],
                                // but its content is not used.
                                case "FlipX":
                                    tempFrame.FlipX = true;
                                    break;
                                case "FlipY":
                                    tempFrame.FlipY = true;
                                    break;
                            }
                        } catch {
                            ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid Value '" + sValue + "' for property '" + sKey + "'", Verbosity.Displayed );
                        }
                    }
                    break;
            }
        }

        // The full frame list is always built; with no keyframe above 0 it holds only frame 0.
        if ( maxFrameIndex < 0 ) return;

        //we want to include 0 as well as whatever its max frame index is, but counting will effectively start at 1
        maxFrameIndex++;

        // The length is the highest index plus one, so keyframes at 0 and 4 give five frames, 0 to
        // 4; FindNextKeyframe reads this array's length, so the array must exist before any
        // search.
        FullFramesList = new KeyframeAnimationFrame[maxFrameIndex];

        //start out with our base frame
        if ( this.KeyFrameDictionary.ContainsKey( 0 ) ) this.FullFramesList[0] = this.KeyFrameDictionary[0];
        else {
            // With no keyframe 0, the base is the neutral frame, with anchors taken from the first
            // later keyframe.
            FullFramesList[0] = new KeyframeAnimationFrame( 0 );

            //if our first frame in the animation had some different anchor
            //then replace the init with that one
            KeyframeAnimationFrame keyFrame1 = FindNextKeyframe( 1 );
            if ( keyFrame1 != null ) {
                FullFramesList[0].RotateAnchor = keyFrame1.RotateAnchor;
                FullFramesList[0].ScaleAnchor = keyFrame1.ScaleAnchor;
            }
        }

        // lastKeyframe is the most recent real keyframe or the base frame; nextKeyframe is cached
        // and searched again only after a keyframe is passed, so each gap is scanned once.
        KeyframeAnimationFrame lastKeyframe = this.FullFramesList[0];
        KeyframeAnimationFrame nextKeyframe = null;

        for ( int i = 1; i < FullFramesList.Length; i++ ) {
            if ( KeyFrameDictionary.ContainsKey( i ) ) {
                FullFramesList[i] = KeyFrameDictionary[i];
                lastKeyframe = FullFramesList[i];
                nextKeyframe = null;
            } else {
                if ( nextKeyframe == null ) nextKeyframe = FindNextKeyframe( i + 1 );
                tempFrame = new KeyframeAnimationFrame( i );
                FullFramesList[i] = tempFrame;

                // Fraction of the way from the last to the next keyframe: with keyframes 0 and 4,
                // frame 2 gives (2-0)/(4-0) = 0.5; it falls back to zero if no later keyframe
                // exists.
                FInt percentage = ( nextKeyframe == null || nextKeyframe.FrameIndex <= lastKeyframe.FrameIndex )
                    ? Mat.Zero
                    : ( (FInt)(i - lastKeyframe.FrameIndex) ) / ( (FInt)(nextKeyframe.FrameIndex - lastKeyframe.FrameIndex) );

                // Numeric values interpolate: Alpha 1 at frame 0 and 0 at frame 4 gives 1 +
                // (0-1)*0.5 = 0.5 at frame 2. Anchors jump to the next keyframe's value, and flips
                // hold the last keyframe's.
                tempFrame.Alpha = ( nextKeyframe == null ) ? lastKeyframe.Alpha : GetAdjustedValue( lastKeyframe.Alpha, nextKeyframe.Alpha, percentage );
                tempFrame.RotationDegrees = ( nextKeyframe == null ) ? lastKeyframe.RotationDegrees : GetAdjustedValue( lastKeyframe.RotationDegrees, nextKeyframe.RotationDegrees, percentage );
                tempFrame.RotateAnchor = ( nextKeyframe == null ) ? lastKeyframe.RotateAnchor : nextKeyframe.RotateAnchor;
                tempFrame.ScaleX = ( nextKeyframe == null ) ? lastKeyframe.ScaleX : GetAdjustedValue( lastKeyframe.ScaleX, nextKeyframe.ScaleX, percentage );
                tempFrame.ScaleY = ( nextKeyframe == null ) ? lastKeyframe.ScaleY : GetAdjustedValue( lastKeyframe.ScaleY, nextKeyframe.ScaleY, percentage );
                tempFrame.ScaleAnchor = ( nextKeyframe == null ) ? lastKeyframe.ScaleAnchor : nextKeyframe.ScaleAnchor;
                tempFrame.XOffset = ( nextKeyframe == null ) ? lastKeyframe.XOffset : GetAdjustedValue( lastKeyframe.XOffset, nextKeyframe.XOffset, percentage );
                tempFrame.YOffset = ( nextKeyframe == null ) ? lastKeyframe.YOffset : GetAdjustedValue( lastKeyframe.YOffset, nextKeyframe.YOffset, percentage );
                tempFrame.FlipX = lastKeyframe.FlipX;
                tempFrame.FlipY = lastKeyframe.FlipY;
            }
        }
        
        // Applied to every frame, not just those between changed keyframes, so the Does* flags are
        // the same across the whole animation.
        if ( needsRotationChecking ) {
            foreach ( KeyframeAnimationFrame frame in FullFramesList ) frame.DoesRotation = true;
        }
        if ( needsScaleChecking ) {
            foreach ( KeyframeAnimationFrame frame in FullFramesList ) frame.DoesScaling = true;
        }
        if ( needsMovementChecking ) {
            foreach ( KeyframeAnimationFrame frame in FullFramesList ) frame.DoesMovement = true;
        }
    }

    private FInt GetAdjustedValue( FInt Last, FInt Next, FInt Percentage ) {
        // Equal raw values return Last directly and skip the FInt arithmetic.
        if ( Next.RawValue == Last.RawValue ) return Last;
        return Last + ( ( Next - Last ) * Percentage );
    }

    private KeyframeAnimationFrame FindNextKeyframe( int SearchFromIndex ) {
        // Returns the first keyframe at or after SearchFromIndex within the list's bounds, or null
        // when none remains.
        for ( int i = SearchFromIndex; i < FullFramesList.Length; i++ ) {
            if ( KeyFrameDictionary.ContainsKey( i ) ) return KeyFrameDictionary[i];
        }
        return null;
    }

    /// <summary>
    /// Rewinds to frame 0, counting up, and restarts the frame timer from now.
    /// </summary>
    public void Reset() {
        this.CurrentFrame = 0;
        this.IsFrameCountingUp = true;
        this.TimeOfLastFrameChange = DateTime.Now;
    }

    public DateTime TimeOfLastFrameChange = DateTime.Now;
    /// <summary>
    /// Driven by wall-clock time; it advances at most one frame per call and restarts the timer
    /// from now, so a late call does not catch up on missed frames.
    /// </summary>
    public void FixedTimingUpdate() {
        // With fewer than two frames there is nothing to step through.
        if ( FullFramesList.Length < 2 ) return;
        int msElapsed = (int)Math.Round( ( DateTime.Now - TimeOfLastFrameChange ).TotalMilliseconds );
        if ( msElapsed < this.TimeInMSBetweenFrames ) return;
        TimeOfLastFrameChange = DateTime.Now;

        if ( IsFrameCountingUp ) {
            //increment updatedFrameIndex - if that is too big, then set it to one less than it should be,
            //and start counting down instead
            this.CurrentFrame++;
            // With four frames and no GoToStartAtEnd the sequence is 0,1,2,3,2,1,0,1,...: reaching
            // 4 sets 2 and turns around; with GoToStartAtEnd it is 0,1,2,3,0,1,...
            if ( this.CurrentFrame >= FullFramesList.Length ) {
                if ( this.GoToStartAtEnd ) this.CurrentFrame = 0;
                else {
                    this.CurrentFrame = FullFramesList.Length - 2;
                    IsFrameCountingUp = false;
                }
            }
        } else {
            //decrement updatedFrameIndex - if that is too small, then set it to one more than it should be,
            //and start counting up instead
            CurrentFrame--;
            // Going below 0 sets 1 and turns around, so frame 0 shows once per bounce.
            if ( CurrentFrame < 0 ) {
                CurrentFrame = 1;
                IsFrameCountingUp = true;
            }
        }
    }
}
