/*
 * Steps a float Count by Increment times a time delta and exposes it rounded as IntCount, which
 * stays between MinIntCount and MaxIntCount - 1 after each update. Reaching MaxIntCount sets
 * HasHitEnd and then does one of two things. It either wraps back to MinIntCount, or, when
 * CountsUpAndDown is set, turns at MaxIntCount - 1 and runs down to MinIntCount before climbing
 * again. IsReady builds a tick timer on UpdateNormal by consuming HasHitEnd.
 */
using System;
using Ionic.Zlib;
using System.Linq;
using UnityEngine;
using System.Security.Cryptography;

public class Counter {
    public float Increment;
    public int MinIntCount;
    public int MaxIntCount;
    public float Count;
    public int IntCount;
    public bool CountsUpAndDown;
    public bool IsCountingUp = true;
    /// <summary>
    /// Set only on reaching the top end, never at the bottom turnaround; it stays true until
    /// IsReady or Reset clears it.
    /// </summary>
    public bool HasHitEnd;
  
    public Counter(float Increment, int MinIntCount, int MaxIntCount, bool CountsUpAndDown) {
        this.Increment = Increment;
        this.MinIntCount = MinIntCount;
        this.MaxIntCount = MaxIntCount;
        this.CountsUpAndDown = CountsUpAndDown;
        // Reset runs last so Count, IntCount and direction all start from MinIntCount.
        this.Reset();
    }

    /// <summary>
    /// A tick counter: IsReady answers true on every Ticks-th call.
    /// </summary>
    public Counter(int Ticks) : this(1f, 0, Ticks, false) { }

    public bool IsReady() {
        this.UpdateNormal(1f);
        if (!this.HasHitEnd) return false;
        // Clearing the flag here means the next true needs another full run from MinIntCount.
        this.HasHitEnd = false;
        return true;
    }

    public void Reset() {
        this.IsCountingUp = true;
        this.Count = this.MinIntCount;
        this.IntCount = this.MinIntCount;
        this.HasHitEnd = false;
    }

    /// <summary>
    /// Value is not clamped and direction and HasHitEnd are kept; the next update applies the range
    /// checks to it.
    /// </summary>
    public void SetToValue(int Value) {
        this.Count = Value;
        this.IntCount = Value;
    }

    /// <summary>
    /// Returns the new IntCount. Example with Increment 2, MinIntCount 0, MaxIntCount 5 and
    /// CountsUpAndDown, delta 1 per call: 2, 4, then 6 turns into 4 heading down, then 2, 0, and -2
    /// clamps to 0 and turns upward again.
    /// </summary>
    public int UpdateNormal(float EffectiveDeltaTime) {
        if (this.IsCountingUp) {
            this.Count += this.Increment * EffectiveDeltaTime;
            // Mathf.RoundToInt sends halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
            this.IntCount = Mathf.RoundToInt(this.Count);
            // Guards a negative step while counting up.
            if (this.IntCount < this.MinIntCount) {
                this.IntCount = this.MinIntCount;
            }
            if (this.IntCount >= this.MaxIntCount) {
                this.HasHitEnd = true;
                if (this.CountsUpAndDown) {
                    // Turning at MaxIntCount - 1 means MaxIntCount itself is never returned.
                    this.IntCount = this.MaxIntCount - 1;
                    this.Count = this.IntCount;
                    this.IsCountingUp = false;
                }
                else {
                    this.IntCount = this.MinIntCount;
                    this.Count = this.IntCount;
                }
            }
        }
        else {
            this.Count -= this.Increment * EffectiveDeltaTime;
            this.IntCount = Mathf.RoundToInt(this.Count);
            // Mirror guard for a negative step while counting down.
            if (this.IntCount > this.MaxIntCount - 1) {
                this.IntCount = this.MaxIntCount - 1;
            }
            if (this.IntCount < this.MinIntCount) {
                this.IntCount = this.MinIntCount;
                this.Count = this.IntCount;
                this.IsCountingUp = true;
            }
        }
        return this.IntCount;
    }
  
    /// <summary>
    /// Same stepping as UpdateNormal with the step also multiplied by SpeedPercent: Increment 10,
    /// delta 0.1 and SpeedPercent 0.5 move Count by 0.5 per call.
    /// </summary>
    public int UpdateWithSpeed(float EffectiveDeltaTime, float SpeedPercent) {
        if (this.IsCountingUp) {
            this.Count += this.Increment * EffectiveDeltaTime * SpeedPercent;
            this.IntCount = Mathf.RoundToInt(this.Count);
            if (this.IntCount < this.MinIntCount) {
                this.IntCount = this.MinIntCount;
            }
            if (this.IntCount >= this.MaxIntCount) {
                this.HasHitEnd = true;
                if (this.CountsUpAndDown) {
                    this.IntCount = this.MaxIntCount - 1;
                    this.Count = this.IntCount;
                    this.IsCountingUp = false;
                }
                else {
                    this.IntCount = this.MinIntCount;
                    this.Count = this.IntCount;
                }
            }
        }
        else {
            this.Count -= this.Increment * EffectiveDeltaTime * SpeedPercent;
            this.IntCount = Mathf.RoundToInt(this.Count);
            if (this.IntCount > this.MaxIntCount - 1) {
                this.IntCount = this.MaxIntCount - 1;
            }
            if (this.IntCount < this.MinIntCount) {
                this.IntCount = this.MinIntCount;
                this.Count = this.IntCount;
                this.IsCountingUp = true;
            }
        }
        return this.IntCount;
    }
  
}
