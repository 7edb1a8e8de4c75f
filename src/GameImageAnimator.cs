/*
 * Plays a list of images as a frame-by-frame animation, and keeps spare non-global animators in a
 * static pool for reuse. Callers get an animator from GetNextFree or GetCopy, then call
 * SetAnimation once per update. SetAnimation counts down the current frame's hold time and, when
 * it runs out, advances LastAnimation and swaps CurrentImage. Destroy returns the animator to the
 * pool, and the next GetNextFree pops it and Resets it. Global animators never enter the pool:
 * Reset and Release throw for them, and GetCopy throws unless CanCopyGlobal is true.
 */
using System;
using System.Collections.Generic;

public class GameImageAnimator
{
	public GameImage CurrentImage;
	public List<GameImage> ImageList;
	/// <summary>
	/// Extra hold time, keyed by frame index, added on top of MaxAnimationTimePerFrame whenever
	/// that frame becomes current.
	/// </summary>
	public Dictionary<int, float> SpecialTimingsForFrames;
	public string BaseImageName;
	public float MaxAnimationTimePerFrame = 0.1f;
	public bool IsAnimationLooping = true;
	public float MaxAnimationTimeAtStart = 0;
	/// <summary>
	/// A pause served once when a looping animation runs past its last frame, or when a non-looping
	/// one runs back below frame 0.
	/// </summary>
	public float MaxAnimationTimeAtEnd = 0;
	public int StartingAnimation = 0;
	public bool IsGlobal = false;

	public bool HasReachedEnd;
	public int LastAnimation = 0;
	/// <summary>
	/// Countdown for the frame on screen; SetAnimation subtracts game delta time until it reaches
	/// zero or below.
	/// </summary>
	float AnimationRemainingTimeForThisFrame = 0;
	/// <summary>
	/// False while a non-looping animation is playing its frames backwards.
	/// </summary>
	bool IsAnimationUp = true;
	/// <summary>
	/// Set while the end pause is being served, so that the next expiry wraps the index instead of
	/// pausing again.
	/// </summary>
	bool HasJustSkippedAtEnd;

	public GameImageAnimator( List<GameImage> ImageList, bool IsGlobal )
	{
		// A null list is ignored, so the pool's constructor call leaves ImageList null.
		this.AssignImageList(ImageList);
		
		this.IsGlobal = IsGlobal;
	}

	public void AssignImageList(List<GameImage> ImageList)
	{
		if ( ImageList == null )
			return;

		this.ImageList = ImageList;
		
		if ( ImageList.Count > 0 )
		{

			this.CurrentImage = ImageList[0];
		}
		else
		{
			this.CurrentImage = null;
		}
	}

	public void Reset()
	{
		if ( this.IsGlobal )
			throw new Exception("Tried to Reset global GameImageAnimator " + this.BaseImageName );

		this.CurrentImage = null;
		this.ImageList = null;
		this.BaseImageName = string.Empty;
		MaxAnimationTimePerFrame = 0.1f;
		IsAnimationLooping = true;
		MaxAnimationTimeAtStart = 0f;
		MaxAnimationTimeAtEnd = 0f;
		StartingAnimation = 0;
		this.SpecialTimingsForFrames = null;
		// StartingAnimation was just zeroed, so this leaves LastAnimation at 0.
		this.LastAnimation = this.StartingAnimation;
		AnimationRemainingTimeForThisFrame = 0;
		IsAnimationUp = true;
		HasJustSkippedAtEnd = false;
		HasReachedEnd = false;
	}

	public void SetAnimation()
	{
		// With one frame or none there is nothing to step to, and the timer is not touched.
		if ( ImageList.Count <= 1 )
			return;
		
		if ( AnimationRemainingTimeForThisFrame > 0f )
		{
			// Leftover negative time is not carried into the next frame; the hold below restarts
			// at the full per-frame time.
			AnimationRemainingTimeForThisFrame -= World.Instance.GetGameDeltaTime( false );
			return;
		}
		AnimationRemainingTimeForThisFrame = MaxAnimationTimePerFrame;

		// Example with three frames, looping and a 0.5 end pause: the index goes 1, then 2, then
		// 3, which starts the pause and returns with the index still at 3. On the next expiry the
		// index becomes 4, the flag is cleared and the index wraps to 0.
		if ( IsAnimationUp )
		{
			LastAnimation++;
			if ( LastAnimation >= ImageList.Count )
			{
				if ( IsAnimationLooping )
				{
					if ( MaxAnimationTimeAtEnd > 0 )
					{
						if ( HasJustSkippedAtEnd )
						{
							HasJustSkippedAtEnd = false;
						}
						else
						{
							AnimationRemainingTimeForThisFrame = MaxAnimationTimeAtEnd;
							HasJustSkippedAtEnd = true;
							
							return;
						}
					}
					LastAnimation = 0;
				}
				else
				{
					// Non-looping animations bounce: the direction flips and the last frame is
					// shown again, so three frames play 0, 1, 2, 2, 1, 0, 1 and so on.
					// HasReachedEnd is never cleared here.
					IsAnimationUp = false;
					LastAnimation = ImageList.Count - 1;

					HasReachedEnd = true;
				}
			}
		}
		else
		{
			LastAnimation--;
			if ( LastAnimation < 0 )
			{
				if ( MaxAnimationTimeAtEnd > 0 )
				{
					if ( HasJustSkippedAtEnd )
					{
						HasJustSkippedAtEnd = false;
					}
					else
					{
						AnimationRemainingTimeForThisFrame = MaxAnimationTimeAtEnd;
						HasJustSkippedAtEnd = true;
						
						return;
					}
				}
				
				IsAnimationUp = true;
				// Index 0 was already shown on the way down, so the upward pass resumes at 1.
				LastAnimation = 1;

			}	
		}
		
		// With reduced visual stimulation, the index and the timing still advance, but the
		// displayed image stays as it was.
		if ( !Game.Instance.GameSettings.ReducedVisualStimulation )
			this.CurrentImage = ImageList[LastAnimation];

		// The start hold applies whenever frame 0 comes up, whether by the looping wrap or by the
		// backward pass.
		if ( LastAnimation == 0 && MaxAnimationTimeAtStart > 0 )
		{
			AnimationRemainingTimeForThisFrame += MaxAnimationTimeAtStart;
		}
		
		if ( SpecialTimingsForFrames != null && SpecialTimingsForFrames.ContainsKey( LastAnimation ) )
		{
			AnimationRemainingTimeForThisFrame += SpecialTimingsForFrames[LastAnimation];
		}
	}

	public GameImageAnimator GetCopy( bool CanCopyGlobal )
	{
		if ( !CanCopyGlobal && this.IsGlobal )
			throw new Exception("Tried to GetCopy global GameImageAnimator " + this.BaseImageName );

		// The copy comes from the non-global pool path, so it is never global, whatever this
		// animator is.
		GameImageAnimator Toret = GameImageAnimator.GetNextFree( false );

		// The image list and the timing dictionary are shared by reference, so a change to either
		// one affects both animators.
		Toret.AssignImageList(this.ImageList);
		Toret.SpecialTimingsForFrames = this.SpecialTimingsForFrames;
		Toret.BaseImageName = this.BaseImageName;
		Toret.MaxAnimationTimePerFrame = this.MaxAnimationTimePerFrame;
		Toret.IsAnimationLooping = this.IsAnimationLooping;
		Toret.MaxAnimationTimeAtStart = this.MaxAnimationTimeAtStart;
		Toret.MaxAnimationTimeAtEnd = this.MaxAnimationTimeAtEnd;
		Toret.StartingAnimation = this.StartingAnimation;
		Toret.LastAnimation = this.StartingAnimation;

		return Toret;
	}
	public bool HasSameImageListAs( GameImageAnimator OtherAnimator )
	{
		// Order matters and images are matched by Filename; two null lists count as different.
		if (this.ImageList == null || OtherAnimator.ImageList == null || this.ImageList.Count != OtherAnimator.ImageList.Count)
			return false;
		for ( int i = 0; i < this.ImageList.Count; i++ )
		{
			if ( this.ImageList[i].Filename != OtherAnimator.ImageList[i].Filename )
				return false;
		}

		return true;
	}

	public void Destroy()
	{
		GameImageAnimator.Release( this );
	}
	#region Reusable Pool
	static List<GameImageAnimator> released = new List<GameImageAnimator>();
	/// <summary>
	/// Pops the most recently released animator and resets it. A global request always builds a new
	/// instance, which the pool never holds.
	/// </summary>
	public static GameImageAnimator GetNextFree( bool IsGlobal )
	{
		if ( released.Count > 0 && !IsGlobal )
		{
			GameImageAnimator Toret = ( GameImageAnimator )released[released.Count-1];
			released.RemoveAt( released.Count -1 );
			Toret.Reset();
			return Toret;
		}
		else
		{
			GameImageAnimator Toret = new GameImageAnimator( null, IsGlobal );
			return Toret;
		}
	}
	public static void ReleaseAll()
	{
		// Drops every pooled instance; animators already handed out are unaffected.
		released.Clear();
	}
	public static void Release(GameImageAnimator Item)
	{
		if ( Item.IsGlobal )
			throw new Exception("Tried to Release global GameImageAnimator " + Item.BaseImageName );

		released.Add(Item);
	}

	#endregion
}
