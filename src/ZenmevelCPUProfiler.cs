/*
 * Static CPU profiling hooks: callers bracket work by name with BeginSample and EndSample, then
 * call CheckForUnclosedSamples. The shown bodies do nothing.
 */
using System.Collections.Generic;

public static class ZenmevelCPUProfiler
{
    static readonly Stack<string> SampleNames = new Stack<string>();
    static ZenmevelCharacterBuffer logSinceLastCleanup = new ZenmevelCharacterBuffer();

    public static void BeginSample( string SampleName )
    {
    }

    public static void EndSample( string SampleName )
    {
    }

    public static void CheckForUnclosedSamples()
    {
    }
}
