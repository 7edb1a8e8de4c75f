/*
 * Works out where and how a scene sprite is drawn at a given moment, and which image it shows. The
 * image comes either from one fixed image or from an animator, which can also be cloned into
 * copies with randomized timing. Motion is stored in Phases, a list of keyframes. Every time-based
 * getter first calls the shared phase lookup, which turns an elapsed time into a current phase, a
 * next phase and the seconds spent inside the current phase. The getter then blends the current
 * phase's starting value toward the next phase's starting value. A separate frame-based
 * constructor stores a single start-to-end movement and precomputes its AverageSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneSpriteDisplay
{
    /// <summary>
    /// When non-null, the animator takes precedence over img for CurrentImage, and it is the source
    /// of the images that PreloadImages queues.
    /// </summary>
    private readonly GameImageAnimator animator;
    private readonly GameImage img;
    /// <summary>
    /// Null until CreateRandomizedAnimatorCopies runs; after that it is never replaced.
    /// </summary>
    private GameImageAnimator[] animatorCopies;

    /// <summary>
    /// Each phase's starting values are the targets that the phase before it moves toward, over the
    /// earlier phase's own duration.
    /// </summary>
    public readonly List<SceneSpriteDisplayPhase> Phases = new List<SceneSpriteDisplayPhase>();
    /// <summary>
    /// For Phases, this makes the last phase blend back toward the first. It also lets time beyond
    /// one full pass continue by walking the list alternately forward and backward.
    /// </summary>
    public readonly bool LoopsMovement;

    /// <summary>
    /// Set by callers. In this class only ClearTransitionalData touches it, resetting it together
    /// with the two vectors below.
    /// </summary>
    public bool InTransition;

    public Vector2 LastCoordinatesDrawnAt = ZenmevelPoint.ZeroZeroPoint.ToVector2();
    public Vector2 TransitionalCoordinates = ZenmevelPoint.ZeroZeroPoint.ToVector2();

    public SceneSpriteDisplay(GameImageAnimator Animator, GameImage Img, bool LoopsMovement)
    {
        this.animator = Animator;
        this.img = Img;
        this.LoopsMovement = LoopsMovement;
    }

    // Frame-based form read from Scene files: one movement from StartingCoordinates to
    // EndingCoordinates (ping-pong when LoopsMovement), and a fade-in.
    public readonly ZenmevelPoint StartingCoordinates, EndingCoordinates;
    public readonly int FramesUntilMovementStarts, MovementDurationInFrames, SpecialMovementMaximumMagnitude, FramesUntilFadeInStarts, FadeInDurationInFrames;
    public readonly SceneSpriteMovementType MovementType;
    public readonly bool IsPlushyPile;
    /// <summary>
    /// Pixels per frame over the movement (Manhattan distance plus any wave magnitude); 0 when still.
    /// </summary>
    public readonly float AverageSpeed;

    public SceneSpriteDisplay(GameImageAnimator Animator, GameImage Img, ZenmevelPoint StartingCoordinates, ZenmevelPoint EndingCoordinates, int FramesUntilMovementStarts,
        int MovementDurationInFrames, bool LoopsMovement, SceneSpriteMovementType MovementType, int SpecialMovementMaximumMagnitude, int FramesUntilFadeInStarts, int FadeInDurationInFrames, bool IsPlushyPile)
        : this(Animator, Img, LoopsMovement)
    {
        this.StartingCoordinates = StartingCoordinates;
        this.EndingCoordinates = EndingCoordinates;
        this.FramesUntilMovementStarts = FramesUntilMovementStarts;
        this.MovementDurationInFrames = MovementDurationInFrames;
        this.MovementType = MovementType;
        this.SpecialMovementMaximumMagnitude = SpecialMovementMaximumMagnitude;
        this.FramesUntilFadeInStarts = FramesUntilFadeInStarts;
        this.FadeInDurationInFrames = FadeInDurationInFrames;
        this.IsPlushyPile = IsPlushyPile;
        // Worked example: start (0,0), end (30,-40), 35 frames, STRAIGHT_LINE gives (30+40)/35 =
        // 2. A wave type with magnitude 10 gives 80/35. A zero or negative duration leaves
        // AverageSpeed at 0.
        if ( MovementDurationInFrames > 0 )
            this.AverageSpeed = (float)( Mathf.Abs( EndingCoordinates.X - StartingCoordinates.X ) + Mathf.Abs( EndingCoordinates.Y - StartingCoordinates.Y )
                + ( MovementType != SceneSpriteMovementType.STRAIGHT_LINE ? SpecialMovementMaximumMagnitude : 0 ) ) / MovementDurationInFrames;
    }

    /// <summary>
    /// An animator wins over img. A display built with neither returns null.
    /// </summary>
    public GameImage CurrentImage
    {
        get
        {
            if ( animator != null )
                return this.animator.CurrentImage;
            return this.img;
        }
    }

    /// <summary>
    /// Calls SetAnimation on the main animator and on every randomized copy, so the copies stay
    /// driven even though only the main animator backs CurrentImage.
    /// </summary>
    public void SetAnimationIfAny()
    {
        if ( animator != null )
            this.animator.SetAnimation();
        if ( animatorCopies != null )
            foreach ( GameImageAnimator gameImageAnimator in this.animatorCopies )
                gameImageAnimator.SetAnimation();
    }

    /// <summary>
    /// Falls back to img, not to the animator, when there are no copies, when the index is
    /// negative, or when only one copy exists.
    /// </summary>
    public GameImage GetCurrentRandomizedImage( int RandomizedImage )
    {
        if ( animatorCopies != null && RandomizedImage >= 0 && animatorCopies.Length > 1 )
        {
            // Wraps an out-of-range index by repeated subtraction. For example, with 3 copies an
            // index of 7 becomes 4 and then 1.
            while ( RandomizedImage >= animatorCopies.Length )
                RandomizedImage -= animatorCopies.Length;
            return this.animatorCopies[RandomizedImage].CurrentImage;
        }
        return this.img;
    }

    /// <summary>
    /// Runs only once per display and needs an animator. A second call, or a call on an image-only
    /// display, returns without changes.
    /// </summary>
    public void CreateRandomizedAnimatorCopies(int NumberToCreate, float MaxStartOffsetBig, float MaxStartOffsetSmall)
    {
        if ( animator == null || animatorCopies != null )
            return;
        animatorCopies = new GameImageAnimator[NumberToCreate];
        for ( int index = 0; index < animatorCopies.Length; ++index )
        {
            GameImageAnimator copy = animator.GetCopy( true );
            animatorCopies[index] = copy;
            // Offsets are applied only when both maxima are positive; otherwise each copy keeps
            // the timing it was copied with.
            if ( MaxStartOffsetBig > 0.0f && MaxStartOffsetSmall > 0.0f )
            {
                // A roll above 50 extends the start time by up to the big offset and the end time
                // by up to the small one. Any other roll swaps the two ranges, so the copies drift
                // apart in different ways.
                int roll = Configuration.PermanentRandom.Next( 0, 100 );
                if ( roll > 50 )
                {
                    copy.MaxAnimationTimeAtStart += Configuration.PermanentRandom.NextFloat( 0.0f, MaxStartOffsetBig );
                    copy.MaxAnimationTimeAtEnd += Configuration.PermanentRandom.NextFloat( 0.0f, MaxStartOffsetSmall );
                }
                else
                {
                    copy.MaxAnimationTimeAtStart += Configuration.PermanentRandom.NextFloat( 0.0f, MaxStartOffsetSmall );
                    copy.MaxAnimationTimeAtEnd += Configuration.PermanentRandom.NextFloat( 0.0f, MaxStartOffsetBig );
                }
            }
        }
    }

    /// <summary>
    /// Marks images as high priority before queueing them. Null entries in the animator's list are
    /// skipped.
    /// </summary>
    public void PreloadImages()
    {
        if ( img != null )
        {
            this.img.IsHighPriorityLoad = true;
            this.img.QueueForLoading();
        }
        if ( this.animator == null )
            return;
        foreach ( GameImage image in this.animator.ImageList )
        {
            if ( image == null )
                continue;
            image.IsHighPriorityLoad = true;
            image.QueueForLoading();
        }
    }

    public void ClearTransitionalData()
    {
        LastCoordinatesDrawnAt = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        TransitionalCoordinates = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        InTransition = false;
    }

    /// <summary>
    /// OtherSpriteDisplay must not be null. When this display has an animator, only the animators'
    /// image lists are compared. Otherwise both displays need a fixed image, and the images must
    /// have equal filenames.
    /// </summary>
    public bool GetUsesSameResourceAs(SceneSpriteDisplay OtherSpriteDisplay)
    {
        if ( this.animator != null )
        {
            if ( OtherSpriteDisplay.animator == null || !this.animator.HasSameImageListAs( OtherSpriteDisplay.animator ) )
                return false;
            return true;
        }
        if ( this.img == null || OtherSpriteDisplay.img == null || this.img.Filename != OtherSpriteDisplay.img.Filename )
            return false;
        return true;
    }

    /// <summary>
    /// Walks Phases forward, subtracting each duration until a phase is longer than the time left,
    /// and returns the remainder through the ref parameter. The last phase targets index 0 when
    /// looping and -1 otherwise. Worked example: phases of 2s and 3s with 4s elapsed gives current
    /// phase 1, next phase 0, and 2s into phase 1. The number of passes grows with the elapsed time
    /// divided by the total of all durations.
    /// </summary>
    private void GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds(ref float CurrentSegmentSecondsElapsed, out int CurrentPhaseIndex, out int NextPhaseIndex)
    {
        bool Reverse = false;
        while ( true )
        {
            // Comparing against this snapshot shows whether the pass consumed any time. This is
            // what ends the loop when all durations are zero.
            float secondsAtPassStart = CurrentSegmentSecondsElapsed;
            if ( !Reverse )
            {
                for ( int index = 0; index < this.Phases.Count; ++index )
                {
                    if ( (double) this.Phases[index].DurationInSeconds > (double) CurrentSegmentSecondsElapsed )
                    {
                        CurrentPhaseIndex = index;
                        if ( CurrentPhaseIndex == this.Phases.Count - 1 )
                        {
                            if ( this.LoopsMovement )
                                NextPhaseIndex = 0;
                            else
                                NextPhaseIndex = -1;
                        }
                        else
                            NextPhaseIndex = index + 1;
                        return;
                    }
                    CurrentSegmentSecondsElapsed = CurrentSegmentSecondsElapsed - this.Phases[index].DurationInSeconds;
                }
            }
            else
            {
                for ( int index = this.Phases.Count - 1; index >= 0; --index)
                {
                    if ( (double) this.Phases[index].DurationInSeconds > (double) CurrentSegmentSecondsElapsed )
                    {
                        CurrentPhaseIndex = index;
                        if ( index == 0 )
                        {
                            if ( this.LoopsMovement )
                                NextPhaseIndex = this.Phases.Count - 1;
                            else
                                NextPhaseIndex = -1;
                        }
                        else
                            NextPhaseIndex = index - 1;
                        // A backward pass counts time from the end of the phase. Worked example:
                        // phases of 2s and 3s, looping, with 6s elapsed. The forward pass leaves
                        // 1s, and the backward pass stops at phase 1 with 3-1 = 2s, blending from
                        // phase 1 toward phase 0.
                        CurrentSegmentSecondsElapsed = this.Phases[index].DurationInSeconds - CurrentSegmentSecondsElapsed;
                        return;
                    }
                    CurrentSegmentSecondsElapsed = CurrentSegmentSecondsElapsed - this.Phases[index].DurationInSeconds;
                }
            }
            // Without looping, or when a whole pass uses up no time, time past the last phase holds
            // at the last phase with no target, freezing every value at its start.
            if ( LoopsMovement && CurrentSegmentSecondsElapsed < secondsAtPassStart )
                Reverse = !Reverse;
            else
            {
                // With an empty Phases list this yields -1. The public getters test for that and
                // return their fallback values.
                CurrentPhaseIndex = Phases.Count - 1;
                NextPhaseIndex = -1;
                return;
            }
        }
    }

    /// <summary>
    /// Returns 0 when there are no phases or no next phase, so a display held at its last phase
    /// reports no motion.
    /// </summary>
    public float GetAverageSpeed(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 || ToIndex == -1 )
            return 0.0f;
        return GetAverageSpeed( FromIndex, ToIndex );
    }

    /// <summary>
    /// Adds the Manhattan distance between the two phases' starting locations to the wave
    /// magnitude, then divides by the current phase's duration in seconds. The magnitude counts for
    /// every type except NO_MOVEMENT. Worked example: a path from (0,0) to (30,40) over 2s with no
    /// movement type gives 70/2 = 35.
    /// </summary>
    private float GetAverageSpeed(int FromIndex, int ToIndex)
    {
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        int deltaX = fromPhase.StartingLocation.X - toPhase.StartingLocation.X;
        if ( deltaX < 0 )
            deltaX = -deltaX;
        int deltaY = fromPhase.StartingLocation.Y - toPhase.StartingLocation.Y;
        if ( deltaY < 0 )
            deltaY = -deltaY;
        int totalDistance = deltaX + deltaY;
        if ( fromPhase.MovementType != SceneSpriteMovementType.NO_MOVEMENT )
            totalDistance += fromPhase.SpecialMovementMaximumMagnitude;
        if ( totalDistance == 0 )
            return 0.0f;
        float speed = (float) totalDistance / fromPhase.DurationInSeconds;
        return speed;
    }

    /// <summary>
    /// Returns the origin when Phases is empty, and the phase's starting location when there is no
    /// next phase.
    /// </summary>
    public Vector2 GetPosition(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return ZenmevelPoint.ZeroZeroPoint.ToVector2();
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingLocation.ToVector2();
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        // The lookup leaves the seconds spent inside the current phase, so this ratio runs from 0
        // at the phase start toward 1 at its end.
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        Vector2 position;
        position.x = 0.0f;
        position.y = 0.0f;
        float deltaX = (float) toPhase.StartingLocation.X - (float) fromPhase.StartingLocation.X;
        float offsetX = deltaX * progress;
        position.x = (float) fromPhase.StartingLocation.X + offsetX;
        float deltaY = (float) toPhase.StartingLocation.Y - (float) fromPhase.StartingLocation.Y;
        float offsetY = deltaY * progress;
        position.y = (float) fromPhase.StartingLocation.Y + offsetY;
        // The sine covers one full period across the phase, so the wave offset is 0 at both ends
        // of the phase and peaks at progress 0.25. For example, with magnitude 10, x is shifted by
        // +10 there and by -10 at progress 0.75.
        if ( fromPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_X || fromPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
            position.x += fromPhase.SpecialMovementMaximumMagnitude * (float) System.Math.Sin( 6.283185307179586 * progress );
        if ( fromPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_Y || fromPhase.MovementType == SceneSpriteMovementType.TRIGONOMETRIC_WAVE_BOTH )
            position.y += fromPhase.SpecialMovementMaximumMagnitude * (float) System.Math.Sin( 6.283185307179586 * progress );
        return position;
    }

    /// <summary>
    /// Blends linearly from this phase's alpha toward the next phase's alpha. Fully opaque is
    /// returned when Phases is empty.
    /// </summary>
    public float GetAlpha(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingAlpha;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingAlpha - fromPhase.StartingAlpha;
        float offset = delta * progress;
        return fromPhase.StartingAlpha + offset;
    }

    public float GetRotation(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        // With no phases the result is 1, the same fallback that the scale and UV getters use.
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingRotationDegrees;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingRotationDegrees - fromPhase.StartingRotationDegrees;
        float offset = delta * progress;
        return fromPhase.StartingRotationDegrees + offset;
    }

    /// <summary>
    /// The anchor is not blended: it switches at phase boundaries and falls back to the center when
    /// there are no phases.
    /// </summary>
    public AnchorLocation GetRotationAnchor(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return AnchorLocation.Center;
        return this.Phases[FromIndex].RotationAnchorType;
    }

    /// <summary>
    /// Like the anchor, flipping switches per phase instead of blending.
    /// </summary>
    public bool GetFlipHorizontally(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return false;
        return this.Phases[FromIndex].FlipHorizontally;
    }

    public bool GetFlipVertically(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return false;
        return this.Phases[FromIndex].FlipVertically;
    }

    /// <summary>
    /// A scale of 1 is returned with no phases. Between phases the scale blends linearly, like
    /// alpha.
    /// </summary>
    public float GetHorizontalScale(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingHorizontalScale;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingHorizontalScale - fromPhase.StartingHorizontalScale;
        float offset = delta * progress;
        return fromPhase.StartingHorizontalScale + offset;
    }

    public float GetVerticalScale(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingVerticalScale;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingVerticalScale - fromPhase.StartingVerticalScale;
        float offset = delta * progress;
        return fromPhase.StartingVerticalScale + offset;
    }

    /// <summary>
    /// The integer UV sizes are blended as floats, so results between phases can be fractional.
    /// </summary>
    public float GetUVWidth(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingUVWidth;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingUVWidth - fromPhase.StartingUVWidth;
        float offset = delta * progress;
        return fromPhase.StartingUVWidth + offset;
    }

    public float GetUVHeight(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        if ( FromIndex == -1 )
            return 1f;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingUVHeight;
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float delta = toPhase.StartingUVHeight - fromPhase.StartingUVHeight;
        float offset = delta * progress;
        return fromPhase.StartingUVHeight + offset;
    }

    /// <summary>
    /// Each axis of the UV offset is blended like position but without any wave. The zero vector is
    /// returned when Phases is empty.
    /// </summary>
    public Vector2 GetUVOffset(float CurrentSegmentSecondsElapsed)
    {
        int FromIndex;
        int ToIndex;
        this.GetCurrentAndNextPhaseIndicesAndEffectiveSegmentSeconds( ref CurrentSegmentSecondsElapsed, out FromIndex, out ToIndex );
        Vector2 uvOffset;
        uvOffset.x = 0.0f;
        uvOffset.y = 0.0f;
        if ( FromIndex == -1 )
            return uvOffset;
        SceneSpriteDisplayPhase fromPhase = this.Phases[FromIndex];
        if ( ToIndex == -1 )
            return fromPhase.StartingUV.ToVector2();
        SceneSpriteDisplayPhase toPhase = this.Phases[ToIndex];
        float progress = CurrentSegmentSecondsElapsed / fromPhase.DurationInSeconds;
        float deltaX = (float) toPhase.StartingUV.X - (float) fromPhase.StartingUV.X;
        float offsetX = deltaX * progress;
        uvOffset.x = (float) fromPhase.StartingUV.X + offsetX;
        float deltaY = (float) toPhase.StartingUV.Y - (float) fromPhase.StartingUV.Y;
        float offsetY = deltaY * progress;
        uvOffset.y = (float) fromPhase.StartingUV.Y + offsetY;
        return uvOffset;
    }
}
