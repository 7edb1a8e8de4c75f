using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// A named sound from the data folder's Sounds/&lt;Name&gt;.ogg (Name may hold a subfolder, as in
/// "Block3/Chain2"). The clip loads in the background; Play before it has loaded, or with sound
/// turned off, plays nothing.
/// </summary>
public class GameSoundGroup {
    public readonly string Name;
    private AudioClip clip;

    public GameSoundGroup( string Name ) {
        this.Name = Name;
        string path = Configuration.CurrentDirectory + "Sounds/" + Name + ".ogg";
        if ( File.Exists( path ) && MainCameraLogic.Instance != null )
            MainCameraLogic.Instance.StartCoroutine( LoadClip( path ) );
    }

    private IEnumerator LoadClip( string Path ) {
        WWW www = new WWW( "file://" + Path );
        Game.Instance.inProgressWWWCount++;
        yield return www;
        Game.Instance.inProgressWWWCount--;
        if ( string.IsNullOrEmpty( www.error ) )
            this.clip = www.GetAudioClip( false );
        else
            ZenmevelDebugging.ZenmevelDebugLog( "Sound " + this.Name + ": " + www.error, Verbosity.Silent );
        www.Dispose();
    }

    public void Play() {
        if ( this.clip == null || Game.Instance.GameSettings == null || Game.Instance.GameSettings.DisableSound ) return;
        GameSoundObject.PlayOnFreeChannel( this.clip, Game.Instance.GameSettings.EffectiveSoundVolume );
    }
}
