/*
 * Loads one ambient .ogg clip from the Sounds folder asynchronously and plays it once, with a
 * fade-in, on a cloned audio object. The constructor starts a coroutine that fills Clip,
 * SourceObject and Source. Until that finishes, or if loading fails, every playback method does
 * nothing because CheckBeforeUse is false. Callers then drive the track with EnsurePlaying, which
 * raises the fade and resumes after Pause, poll HasCompleted, and call Destroy to free the clip,
 * the audio object and the request. Static counters track how many loads started and how many
 * failed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class GameAmbientTrack {
    public string PartialFilename = string.Empty;
    public string FullFilename = string.Empty;
    public AudioClip Clip;
    public GameObject SourceObject;
    public AudioSource Source;
    public WWW www;

    public float FadeInPercent;
    public float FadeInIncrement;

    public static int LoadedAmbientWWWErrors;

    public bool HasStarted;

    private bool IsPaused;

    public GameAmbientTrack(string PartialFilename, float FadeInPercent,
                            float FadeInIncrement) {
        this.PartialFilename = PartialFilename;
        this.FullFilename
            = Configuration.CurrentDirectory + "/Sounds/"
            + this.PartialFilename + ".ogg";
        this.FadeInPercent = FadeInPercent;
        this.FadeInIncrement = FadeInIncrement;
        // After a pthread error no load is attempted, and Destroy here only clears fields that are
        // still unset.
        if (Game.HasHadPThreadError) {
            this.Destroy();
            return;
        }

        // A missing file is reported and the track is left without a Source, so it never plays.
        if (!File.Exists(this.FullFilename)) {
            ZenmevelDebugging.TellTheDeveloper("Missing ambient sounds file: "
                                            + this.FullFilename);
            return;
        }

        MainCameraLogic.Instance.StartCoroutine(this.LoadMusicAsyncInner());
    }

    public static int LoadedAmbientWWWs = 0;

    private System.Collections.IEnumerator LoadMusicAsyncInner() {
        this.www = new WWW("file://" + this.FullFilename);
        GameAmbientTrack.LoadedAmbientWWWs++;
        // This count stays raised after a successful load and drops only when Destroy disposes of
        // the request.
        Game.Instance.inProgressWWWCount++;

        // Waits until the request finishes before its result is checked.
        yield return this.www;
        if (this.www == null) {
            GameAmbientTrack.LoadedAmbientWWWErrors++;
            this.Destroy();
        } else if (this.www.error == string.Empty || this.www.error == null) {
            this.Clip = this.www.GetAudioClip(false);

            this.SourceObject
                = (GameObject)UnityEngine.Object.Instantiate(Game.Instance.musicObj);
            Game.Instance.audioObjects.Add(this.SourceObject);

            this.Source = (AudioSource)this.SourceObject.GetComponent("AudioSource");
            this.Source.clip = this.Clip;
            this.Source.priority = 0;
            this.Source.panLevel = 0f;
            // Looping is off, so the clip plays once and HasCompleted can become true.
            this.Source.loop = false;
        } else {
            ZenmevelDebugging.ZenmevelDebugLog(this.www.error, Verbosity.Displayed);
            GameAmbientTrack.LoadedAmbientWWWErrors++;
            this.Destroy();
        }
    }

    private bool CheckBeforeUse() {
        return this.Source != null && this.Source.clip != null
               && this.Source.clip.isReadyToPlay;
    }

    public void IncrementFadeIn() {
        if (this.FadeInPercent >= 1f) {
            return;
        }

        // For example, 0.9 plus an increment of 0.25 gives 1.15, which is clamped to 1.
        this.FadeInPercent += this.FadeInIncrement;
        if (this.FadeInPercent > 1f) {
            this.FadeInPercent = 1f;
        }
    }

    public void EnsurePlaying() {
        if (!this.CheckBeforeUse()) {
            return;
        }
        if (this.HasStarted) {
            this.IncrementFadeIn();
            this.SetVolume();
            if (this.IsPaused) {
                this.IsPaused = false;
                this.Source.Play();
            }
            return;
        }

        this.HasStarted = true;

        this.IncrementFadeIn();
        this.SetVolume();

        if (!this.Source.isPlaying) {
            this.Source.Play();
        }
    }

    public void SetVolume() {
        float volume = 0;

        volume
            = Game.Instance.GameSettings.EffectiveVoiceTrackVolume*(0.700f*2)
              * this.FadeInPercent;

        if (this.Source.volume != volume) {
            this.Source.volume = volume;
        }
    }

    public bool HasCompleted {
        get {
            if (!this.CheckBeforeUse()) {
                return false;
            }

            // A paused or never-started track is never reported complete, even though its source
            // is not playing.
            if (!this.HasStarted || this.IsPaused) {
                return false;
            }

            if (!this.Source.isPlaying) {
                return true;
            }

            return false;
        }
    }

    public void Pause(float FadeInPercent) {
        // The fade is stored even when the track cannot play yet, so EnsurePlaying later continues
        // from this value.
        this.FadeInPercent = FadeInPercent;

        if (!this.CheckBeforeUse()) {
            return;
        }
        if (!this.Source.isPlaying) {
            return;
        }

        this.SetVolume();

        this.IsPaused = true;
        this.Source.Pause();
    }

    public void Stop() {
        if (!this.CheckBeforeUse()) {
            return;
        }
        if (!this.Source.isPlaying) {
            return;
        }

        // HasStarted is not cleared, so after Stop the HasCompleted check reports true.
        this.Source.Stop();
    }

    public void Destroy() {
        // Errors from Stop are swallowed so the rest of the cleanup still runs.
        try {
            this.Stop();
        } catch {
        }

        if (this.Clip != null) {
            UnityEngine.Object.Destroy(this.Clip);
            this.Clip = null;
        }
        if (this.Source != null) {
            UnityEngine.Object.Destroy(this.Source);
            this.Source = null;
        }
        if (this.SourceObject != null) {
            Game.Instance.audioObjects.Remove(this.SourceObject);
            UnityEngine.Object.Destroy(this.SourceObject);
            this.SourceObject = null;
        }

        if (this.www != null) {
            try {
                this.www.Dispose();
            } catch {
            }
            // Balances the increment made when the request was created.
            Game.Instance.inProgressWWWCount--;
            this.www = null;
        }
    }
}
