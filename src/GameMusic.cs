/*
 * Loads one Ogg music file from disk through a coroutine, then plays its clip on a fresh copy of
 * the game's music prefab. Callers resume playback through EnsurePlaying, which on each call
 * raises FadeInPercent by FadeInIncrement and scales the settings' music volume by it until it
 * reaches 1. Pause resets the fade level and halts the source. Destroy releases the clip, source,
 * spawned object and request, and lowers the shared in-progress request count.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;

public class GameMusic
{
    public String PartialFilename = String.Empty;
    public String FullFilename = String.Empty;
    
    public AudioClip Clip; 
    public GameObject SourceObject;
    public AudioSource Source;
    public WWW www;
    public float FadeInPercent;
    public float FadeInIncrement;

    public bool HasStartedPlaying = false;
    public bool HasFinishedPlaying = false;
    public MusicType MusicType;
    public static int LoadedMusicWWWErrors;
    
    public GameMusic( String FullFilename, float FadeInPercent, float FadeInIncrement )
        : this( FullFilename, MusicType.None, FadeInPercent, FadeInIncrement ) { }

    public GameMusic( String FullFilename, MusicType MusicType, float FadeInPercent, float FadeInIncrement )
    {
        this.FullFilename = FullFilename;
        this.MusicType = MusicType;
        // Strips the current directory and every ".ogg" occurrence, so with a current directory of
        // "/game/", "/game/Music/Theme.ogg" becomes "Music/Theme".
        this.PartialFilename = FullFilename.Replace( Configuration.CurrentDirectory, String.Empty ).Replace( ".ogg", String.Empty );
        this.FadeInPercent = FadeInPercent;
        this.FadeInIncrement = FadeInIncrement;
        
        // After a pthread error the instance is torn down at once and never loads; the fields set
        // above stay filled.
        if ( Game.HasHadPThreadError )
        {
            Destroy();
            return;
        }
        
        // With no file, no load is scheduled, so Source stays null and every playback call returns
        // early through CheckBeforeUse.
        if ( !File.Exists( FullFilename ) )
        {
            ZenmevelDebugging.TellTheDeveloper( "Missing music file: " + FullFilename );
            return;
        }
        
        // The coroutine runs on MainCameraLogic because this class derives from nothing that can
        // start coroutines itself.
        MainCameraLogic.Instance.StartCoroutine( LoadMusicAsyncInner() );
    }
    
    private bool isPaused = false;
    public static int LoadedMusicWWWs = 0;

    private IEnumerator LoadMusicAsyncInner()
    {
        this.www = new WWW( "file://" + FullFilename );
        LoadedMusicWWWs++;
        // Destroy is the only place that decrements this count, so it stays raised for a loaded
        // track until that track is destroyed.
        Game.Instance.inProgressWWWCount++;
        yield return this.www;
        
        // Destroy nulls www, so this catches a teardown that happened while the request was
        // pending.
        if ( this.www == null )
        {
            LoadedMusicWWWErrors++;
            Destroy();
            yield break;
        }
        
        if ( this.www.error == String.Empty || this.www.error == null ) //if there wasn't an error
        {
            // The clip is non-3D and streamed.
            this.Clip = this.www.GetAudioClip( false, true );
            
            this.SourceObject = (GameObject)GameObject.Instantiate( Game.Instance.musicObj );
            Game.Instance.audioObjects.Add( this.SourceObject );
            this.Source = (AudioSource)this.SourceObject.GetComponent( "AudioSource" );
            this.Source.clip = this.Clip;
            // Priority 0 is the highest priority, and panLevel 0 makes the sound 2D.
            this.Source.priority = 0;
            this.Source.panLevel = 0;
        }
        else //if there's an error
        {
            ZenmevelDebugging.ZenmevelDebugLog( this.www.error, Verbosity.Displayed );
            LoadedMusicWWWErrors++;
            Destroy();
        }
    }
    
    /// <summary>
    /// Returns true only when a source exists and its clip reports ready. This guards playback
    /// before loading finishes or after Destroy.
    /// </summary>
    private bool CheckBeforeUse()
    {
        if ( this.Source == null )
            return false;
        
        if ( this.Source.clip == null )
            return false;
        
        return this.Source.clip.isReadyToPlay;
    }

    public void IncrementFadeIn()
    {
        // With a start of 0.2 and an increment of 0.3, the value goes 0.5, 0.8, then 1.1, which is
        // clamped to 1.0.
        if ( this.FadeInPercent >= 1.0f )
            return;
        
        this.FadeInPercent += this.FadeInIncrement;
        if ( this.FadeInPercent > 1.0f )
            this.FadeInPercent = 1.0f;
    }
    
    /// <summary>
    /// Plays the track, or, while ShouldBePaused, holds it paused at the start of its fade-in.
    /// </summary>
    public void EnsurePlaying( bool ShouldBePaused )
    {
        // Each paused call resets the fade to 0.2, so a resumed track comes back at 20% volume and
        // fades up again.
        if ( ShouldBePaused ) this.Pause( 0.2f );
        else this.EnsurePlaying();
    }

    public void EnsurePlaying()
    {
        if ( !CheckBeforeUse() )
            return;
        
        IncrementFadeIn();
        
        SetVolume();
        
        Source.loop = true;
        
        // With looping on, isPlaying is false here only if the source was halted, for example by
        // Stop.
        if ( this.HasStartedPlaying && !this.isPaused ) //if it's already playing
        {
            if ( !Source.isPlaying ) //but then it ended
            {
                this.HasFinishedPlaying = true;
            }
        }
        else //if it's not playing, start it now
        {
            this.isPaused = false;
            this.HasStartedPlaying = true;
            if ( !Source.isPlaying )
            {
                Source.Play();
            }
        }
    }
    
    public void SetVolume()
    {
        float effectiveMusicVolume = 0.0f;
        // With a settings volume of 0.8 and a fade of 0.5, the source volume becomes 0.4.
        if ( this.FadeInPercent >= 1.0f )
            effectiveMusicVolume = Game.Instance.GameSettings.EffectiveMusicVolume;
        else
            effectiveMusicVolume = Game.Instance.GameSettings.EffectiveMusicVolume * this.FadeInPercent;
        
        if ( this.Source.volume != effectiveMusicVolume )
        {
            this.Source.volume = effectiveMusicVolume;
        }
    }
    
    public void Pause( float FadeInPercent )
    {
        // The fade level is assigned before the guard, so the reset applies even when nothing is
        // loaded or playing.
        this.FadeInPercent = FadeInPercent;
        
        if ( !CheckBeforeUse() )
            return;
        
        if ( !Source.isPlaying )
            return;
        
        SetVolume();
        this.isPaused = true;
        Source.Pause();
    }
    
    public void Stop()
    {
        if ( !CheckBeforeUse() )
            return;
        
        if ( !Source.isPlaying )
            return;
        
        Source.Stop();
    }

    public void Destroy()
    {
        try
        {
            // Stop is wrapped so that an exception does not prevent the rest of the teardown.
            this.Stop();
        }
        catch{}
        if ( this.Clip != null )
        {
            GameObject.Destroy( this.Clip );
            this.Clip = null;
        }
        
        if ( this.Source != null )
        {
            GameObject.Destroy( this.Source );
            this.Source = null;
        }
        
        if ( this.SourceObject != null )
        {
            Game.Instance.audioObjects.Remove( this.SourceObject );
            GameObject.Destroy( this.SourceObject );
            this.SourceObject = null;
        }

        if ( this.www != null )
        {
            try
            {
                this.www.Dispose();
            }
            catch{}
            // The count is decremented only when a request still exists. This matches the
            // increment in LoadMusicAsyncInner.
            Game.Instance.inProgressWWWCount--;
            this.www = null;
        }
    }
}
