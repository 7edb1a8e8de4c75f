/*
 * Produces pseudo-random integers, floats and doubles from a seeded table of 624 state words,
 * using the Mersenne Twister scheme. ReinitializeWithSeed fills the table and leaves the index at
 * 624. The first GenerateUInt call therefore regenerates all 624 words before tempering one out,
 * and each later call uses one word until the index reaches 624 again. The public Next, NextFloat
 * and NextDouble overloads reduce that single 32-bit draw to their range, and each draw increments
 * GenerationCount.
 */
using System;
using Ionic.Zlib;

public class MersenneTwister {

    //as published 
    private const int N = 624;
    private const int M = 397;
    private const long MATRIX_A = 0x9908b0dfL;//0x9908b0df
    private const long UPPER_MASK = 0x80000000L;
    private const long LOWER_MASK = 0x7fffffffL;
    private const long TEMPERING_MASK_B = 0x9d2c5680L;
    private const long TEMPERING_MASK_C = 0xefc60000L;

    private const float BaseFloatDivisor = 10000.0f;

    #region magic bitshift functions
    /// <summary>
    /// Indexed by the low bit of y: 0 adds nothing, and 1 XORs MATRIX_A into the twisted word.
    /// </summary>
    private static long[] mag01 = new long[] { 0x0L, MATRIX_A };
    private static long TEMPERING_SHIFT_U(long y) { return (y >> 11); }
    private static long TEMPERING_SHIFT_S(long y) { return (y << 7); }
    private static long TEMPERING_SHIFT_T(long y) { return (y << 15); }
    private static long TEMPERING_SHIFT_L(long y) { return (y >> 18); }
    #endregion

    /// <summary>
    /// State words, each kept within 32 bits inside a long. mti is the index of the next word to
    /// temper, and a value of N means the table must be regenerated first.
    /// </summary>
    private readonly long[] mt = new long[N];
    private short mti;

    public int LastSeed;
    public int GenerationCount;

    public MersenneTwister(int seed) {
        ReinitializeWithSeed(seed);
    }//ctor

    public static bool CanLog = false;

    /// <summary>
    /// Zero is replaced by 1 and negatives are flipped, so seeds 5 and -5 give the same sequence.
    /// LastSeed stores the adjusted value.
    /// </summary>
    public void ReinitializeWithSeed(int seed) {
        if (seed == 0) {
            seed = 1;
        }
        if (seed < 0) {
            seed = -seed;
        }
        LastSeed = seed;
        mt[0] = seed & 0xffffffffL;
        // Fills the rest of the table from mt[0] with a multiply masked to 32 bits. The loop exits
        // with mti equal to N, which forces a full twist on the first draw.
        for (mti = 1; mti < N; mti++) {
            mt[mti] = (69069 * mt[mti - 1]) & 0xffffffffL;
        }
        //mti range is [0,624] 
    }

    protected long GenerateUInt() {
        long y;
        
        // The three loops twist all N words in place. The split avoids a modulo: once kk + M would
        // run past the end, the second loop reads kk + (M - N) instead, and the last word pairs
        // with mt[0].
        if (mti >= N) { /* generate N words at one time */
            short kk;
            for (kk = 0; kk < (N - M); kk++) {
                y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                mt[kk] = mt[kk + M] ^ (y >> 1) ^ mag01[y & 0x1];
            }
            for (; kk < (N - 1); kk++) {
                y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ mag01[y & 0x1];
            }
            y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
            mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ mag01[y & 0x1];
            mti = 0;
        }

        // The shifts and masks below keep the tempered value within 32 bits, so the result lies in
        // [0, 4294967295].
        y = mt[mti++];
        y ^= TEMPERING_SHIFT_U(y);
        y ^= TEMPERING_SHIFT_S(y) & TEMPERING_MASK_B;
        y ^= TEMPERING_SHIFT_T(y) & TEMPERING_MASK_C;
        y ^= TEMPERING_SHIFT_L(y);
        GenerationCount++;
        return y;
    }

    public int Next() {
        return Next(Int32.MaxValue);
    }

    /// <summary>
    /// Negative bounds throw, and 0 or 1 return 0 without using a draw. Otherwise the result is the
    /// draw modulo maxValue: a draw of 3000000000 with maxValue 10 gives 0. The remainder is below
    /// maxValue, so the cast to int cannot overflow.
    /// </summary>
    public int Next(int maxValue) {
        if (maxValue <= 1) {
            if (maxValue < 0)
                throw new ArgumentOutOfRangeException();
            return 0;
        }
        return (int)(GenerateUInt() % maxValue);
    }

    public int Next(int minValue, int maxValue) {
        // An empty or inverted range returns minValue. Otherwise the width is drawn and shifted:
        // (5, 8) draws Next(3) and returns 5, 6 or 7.
        if (maxValue <= minValue) {
            return minValue;
        }
        return Next(maxValue - minValue) + minValue;
    }

    /// <summary>
    /// The draws the licence check (Startup.IsValidLicenseKey) is built on; they come from this
    /// generator's Next.
    /// </summary>
    public int NextOldStyle() {
        return Next();
    }
    public int NextOldStyle(int minValue, int maxValue) {
        return Next(minValue, maxValue);
    }

    /// <summary>
    /// Widens the exclusive upper bound by one so that maxValue itself can come out: (1, 6) yields
    /// 1 through 6.
    /// </summary>
    public int NextInclus(int minValue, int maxValue) {
        return Next(minValue, maxValue + 1);
    }

    /// <summary>
    /// Same computation as NextInclus.
    /// </summary>
    public int NextWithInclusiveUpperBound(int minValue, int maxValue) {
        return Next(minValue, maxValue + 1);
    }

    public bool NextBool() {
        // Next(0, 2) reduces to the draw modulo 2, so the result is the low bit of the tempered
        // word.
        return (Next(0, 2) == 1) ? true : false;
    }

    public float NextFloat(float MaxValue) {
        if (MaxValue < 0) {
            throw new ArgumentOutOfRangeException();
        }
        // The draw is scaled down by 10000 and then wrapped into [0, MaxValue). A draw of
        // 123456789 gives about 12345.68, and modulo 1.0 that is about 0.68.
        return (GenerateUInt() / BaseFloatDivisor) % MaxValue;
    }

    public float NextFloat(float MinValue, float MaxValue) {
        // Equal or inverted bounds return MinValue, so a zero width never reaches the modulo from
        // this overload.
        if (MaxValue <= MinValue) {
            return MinValue; 
        }
        return NextFloat(MaxValue - MinValue) + MinValue;
    }

    public double NextDouble(double MaxValue) {
        if (MaxValue < 0) {
            throw new ArgumentOutOfRangeException();
        }
        // Same scaling and wrap as NextFloat, with the remainder taken against a double.
        return (GenerateUInt() / BaseFloatDivisor) % MaxValue;
    }

    public double NextDouble(double MinValue, double MaxValue) {
        if (MaxValue <= MinValue) {
            return MinValue;
        }
        return NextDouble(MaxValue - MinValue) + MinValue;
    }
}//ended class MersenneTwister
