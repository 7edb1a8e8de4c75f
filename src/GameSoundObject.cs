using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One audio channel of the sound pool that GameSoundGroup plays through. A channel is busy from
/// Play until CheckSoundPoolPerFrame finds its clip finished; with every channel busy a further
/// sound is dropped.
/// </summary>
public class GameSoundObject {
    private const int PoolSize = 32;
    private static readonly List<GameSoundObject> pool = new List<GameSoundObject>();

    private AudioSource source;
    private bool isBusy;

    public static void Initialize() {
        if ( pool.Count > 0 ) return;
        for ( int i = 0; i < PoolSize; i++ ) {
            GameSoundObject channel = new GameSoundObject();
            channel.source = new GameObject( "GameSoundObject" + i ).AddComponent<AudioSource>();
            channel.source.panLevel = 0f; //flat 2D sound
            channel.source.loop = false;
            pool.Add( channel );
        }
    }

    /// <summary>Plays the clip on the first free channel; false when all channels are busy.</summary>
    public static bool PlayOnFreeChannel( AudioClip Clip, float Volume ) {
        for ( int i = 0; i < pool.Count; i++ ) {
            GameSoundObject channel = pool[i];
            if ( channel.isBusy ) continue;
            channel.isBusy = true;
            channel.source.clip = Clip;
            channel.source.volume = Volume;
            channel.source.Play();
            return true;
        }
        return false;
    }

    /// <summary>Frees the channels whose sound has finished.</summary>
    public static void CheckSoundPoolPerFrame() {
        for ( int i = 0; i < pool.Count; i++ ) {
            GameSoundObject channel = pool[i];
            if ( channel.isBusy && !channel.source.isPlaying ) {
                channel.isBusy = false;
                channel.source.clip = null;
            }
        }
    }
}
