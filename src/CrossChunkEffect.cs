using Ionic.Zip;
using UnityEngine;
/// <summary>
/// One screen fade between world areas: a fade-out drives the light level from its current value
/// down to 0, a fade-in drives it up to 1.
/// </summary>
public class CrossChunkEffect {
	public bool IsFadingOut;
	public float CurrentPercentLight;
	public bool HasFinished;
	public int InitialFramesSkipped;
	public string SoundToPlayOnStart = string.Empty;
	public CrossChunkEffect( bool IsFadingOut ) {
		this.IsFadingOut = IsFadingOut;
		// Starts from the level the previous effect ended at, held in a static, so a fade-in after
		// a finished fade-out starts dark instead of jumping.
		this.CurrentPercentLight = LastPercentLight;
	}
	private static float LastPercentLight;
	private static bool LastHasFinished;
	public static float TimeSinceWasLastFinished;
	public static bool LastWasFadingOut = true;
	/// <summary>
	/// Advances the fade by one non-sim update and returns true once it has reached its end. The
	/// static copies below are refreshed on every call, even while waiting.
	/// </summary>
	public bool UpdateNonSim() {
		if ( !this.IsFadingOut && Game.Instance.RemainingItems > 0 )
			return false; //only show the fade-in after all the stuff has been loaded in, so we don't get weird in-between states
		// The first 10 calls after loading only count frames; the sound and the light change start
		// on the 11th.
		if ( InitialFramesSkipped < 10 ) {
			InitialFramesSkipped++;
			//skip some updates for non-sim updates, so that we have time to render a frame before starting on the cross-chunk effect, so that we don't get weird flashes
		} else {
			if ( SoundToPlayOnStart != string.Empty ) {
				Game.Instance.PlaySound( SoundToPlayOnStart, SoundType.GeneralSound );
				SoundToPlayOnStart = string.Empty;
			}
			if ( this.IsFadingOut ) {
				// At 8 per second of game time a full fade takes about 1/8 s; for example, a 0.016
				// s frame moves the light by 0.128.
				this.CurrentPercentLight -= ( 8f * World.Instance.GetGameDeltaTime( false ) );
				if ( this.CurrentPercentLight <= 0f ) {
					this.CurrentPercentLight = 0f;
					HasFinished = true;
				}
			} else {
				this.CurrentPercentLight += ( 8f * World.Instance.GetGameDeltaTime( false ) );
				if ( this.CurrentPercentLight >= 1f ) {
					this.CurrentPercentLight = 1f;
					HasFinished = true;
				}
			}
		}
		LastPercentLight = this.CurrentPercentLight;
		LastWasFadingOut = this.IsFadingOut;
		LastHasFinished = this.HasFinished;
		return HasFinished;
	}
	/// <summary>
	/// Both branches set the same value, so TimeSinceWasLastFinished stays at 0 whatever the queue
	/// holds.
	/// </summary>
	public static void UpdateStaticNonSim() {
		if ( Game.Instance.QueuedCrossChunkEffects.Count > 0 )
			TimeSinceWasLastFinished = 0f;
		else
			TimeSinceWasLastFinished = 0f;
	}
	/// <summary>
	/// Pushes the last light level to the renderer as a grey diffuse colour while effects are
	/// queued. A finished fade-in instead turns the override off and resets text alpha to 1.
	/// </summary>
	public static void SetRenderVariablesFromLastCrossChunkEffect() {
		if ( LastHasFinished && !LastWasFadingOut ) {
			LastPercentLight = 1f;
			//if we're done with a fade-IN, stay where the fade-in wound up, forever
			Game.Instance.renderer.BaseUseDiffuseAlternative = false;
			Game.Instance.renderer.DiffuseAlternative = ColorMath.White;
			Game.Instance.renderer.TextAlpha = 1f;
			return;
		} else {
			// With no queued effect and no finished fade-in, the renderer is left exactly as it
			// was.
			if ( Game.Instance.QueuedCrossChunkEffects.Count == 0 )
				return;
		}
		if ( Game.Instance.renderer == null )
			Game.Instance.renderer = new UnityRenderer();
		float shade = LastPercentLight;
		Game.Instance.renderer.BaseUseDiffuseAlternative = true;
		Game.Instance.renderer.DiffuseAlternative = new Color( shade, shade, shade );
	}
}
