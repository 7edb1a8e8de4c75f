using System;
using System.Diagnostics;
using System.Collections.Generic;

/**
    These are useful for recording the amount of time a specific set of samples take to complete.

    while (true) {
        StopwatchSet_GameUpdate.StartRecordingAgainstSample("InnerLoop");
        ...
        StopwatchSet_GameUpdate.StartRecordingAgainstSample("Render");
        ...
        StopwatchSet_GameUpdate.StopRecordingAgainstCurrentSample("Render");
        ...
        StopwatchSet_GameUpdate.StartRecordingAgainstSample("Update");
        ...
        StopwatchSet_GameUpdate.StartRecordingAgainstSample("Input");
        ...
        StopwatchSet_GameUpdate.StopRecordingAgainstCurrentSample("Input");
        ....
        StopwatchSet_GameUpdate.StopRecordingAgainstCurrentSample("Update");
        ....
        StopwatchSet_GameUpdate.StartRecordingAgainstSample("Other");
        ....
        StopwatchSet_GameUpdate.StopRecordingAgainstCurrentSample("Other");
        StopwatchSet_GameUpdate.StopRecordingAgainstCurrentSample("InnerLoop");
    }
    StopwatchSet_GameUpdate.DiscardSamples();
**/
public class ZenmevelProfilingStopwatchSet {

/// <summary>
/// Each sample name maps to its own stopwatch plus an optional child set. The child set holds the
/// samples started while this one was running.
/// </summary>
private readonly ZenmevelSparseLookup<String, RefPair<ZenmevelProfilingStopwatch,ZenmevelProfilingStopwatchSet>> Samples = ZenmevelSparseLookup<string, RefPair< ZenmevelProfilingStopwatch,ZenmevelProfilingStopwatchSet>>.Create();
/// <summary>
/// Empty means no sample is running at this level.
/// </summary>
private String CurrentSample = String.Empty;
/// <summary>
/// Keeps first-start order. It drives the unsorted report order and hides samples not started since
/// the last clear.
/// </summary>
private readonly List<string> SamplesEncounteredSinceLastClear = new List<string>();

private readonly bool LogInUnityToo = true;


private ZenmevelProfilingStopwatchSet() {}

//use this in a local scope so that we're not reallocating permanently every clear
private readonly static ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();

public static ZenmevelProfilingStopwatchSet Create() {
    return new ZenmevelProfilingStopwatchSet();
}

/**
 * Call this before doing some section of code, with the name of that sample
 * 
 * So, if your sample is this:
 * 
 * ZoneExportData.WriteAllZones(writer);
 * 
 * then:
 * writer.WriteLine(INDENT + "<Zones>");
 * ZenmevelProfilingStopwatchSet.StartRecordingAgainstSample("ZoneExportData");
 * ->ZoneExportData.WriteAllZones(writer);
 * ZenmevelProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ZoneExportData");
 * writer.WriteLine(INDENT + "</Zones>");
 * 
 * 
 * **/
public void StartRecordingAgainstSample(string SampleName) {
    // If a sample is already running here, the new one nests under it, and the recursion reaches
    // the deepest running sample. For example, starting "Input" while "Update" runs inside
    // "InnerLoop" records Input under InnerLoop, then Update.
    if ( CurrentSample != string.Empty ) {
        if ( Samples[CurrentSample].RightItem == null )
            Samples[CurrentSample].RightItem = ZenmevelProfilingStopwatchSet.Create();
        Samples[CurrentSample].RightItem.StartRecordingAgainstSample(SampleName);
        return;
    }
    // A name not seen before reads as null and gets a fresh stopwatch with no children.
    if ( Samples[SampleName] == null ) {
        Samples[SampleName] = RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>.Create(new ZenmevelProfilingStopwatch(), null);
    }
    Samples[SampleName].LeftItem.Start();
    CurrentSample = SampleName;
    if (!SamplesEncounteredSinceLastClear.Contains(SampleName)) {
        SamplesEncounteredSinceLastClear.Add(SampleName);
    }
}

/** Call this after running a sample, which should have a matching sample string **/
public void StopRecordingAgainstCurrentSample(string SampleName) {
    // Stopping also goes to the deepest running level, so only the innermost running sample can be
    // stopped, and its name must match.
    if ( Samples[CurrentSample].RightItem != null && Samples[CurrentSample].RightItem.CurrentSample != string.Empty ) {
        Samples[CurrentSample].RightItem.StopRecordingAgainstCurrentSample(SampleName);
        return;
    }
    // On a mismatch only this set and its children are reset. Parent sets keep their counts and
    // their running samples.
    if ( CurrentSample != SampleName ) {
        DiscardSamples(); //clean out this potentially toxic pile of samples
        throw new Exception("ZenmevelProfilingStopwatchSet.StopRecordingAgainstCurrentSample: tried to stop sample \"" + SampleName + "\" but CurrentSample is \"" + CurrentSample + "\"");
    }

    Samples[SampleName].LeftItem.Stop();
    CurrentSample = string.Empty;
}

/**
 * This gets the samples, with one sample per line
 * Each line has the format SampleName<TAB>MillisecondsOfRunning<TAB>NumberOfTimesStarted
 * 
 * SortByMagnitudeDescending: pass in true to have the sample with the most time spent at the top. this is generally what you want to see
 * OmitIfFewerThanThisManyMilliseconds: pass in 0 if you want to see everything. 
 * ClearSamples: pass in true if you want to reset the counters that have recorded how long things took
 * 
 * Note that this is a recursive method! Because of that it should never be run
 * inside a non-discard enumeration loop.
 **/
public string GetSamplesAsString(bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples) {
    // Cleared before and after, so the shared buffer never mixes text from another report.
    tempBuffer.Clear();
    GetSamplesAsString_Inner(tempBuffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, 0);
    string toReturn = tempBuffer.ToString();
    tempBuffer.Clear();
    return toReturn;
}

/** NOT THREAD SAFE! That doesn't mean that calling this from a thread will crash the game or anything, but it may
 * give bizarre results. This is because it's a recursive method that doesn't own the string buffer it's returning. 
 **/
private void GetSamplesAsString_Inner(ZenmevelCharacterBuffer Buffer, bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples, int Depth) {
    // Sorting reorders this set in place. Ticks are compared rather than milliseconds, so samples
    // under one millisecond still order correctly.
    if ( SortByMagnitudeDescending )
        Samples.Sort((Left,Right) => Right.Value.LeftItem.ElapsedTicks.CompareTo( Left.Value.LeftItem.ElapsedTicks ));
    else
        Samples.Sort((Left,Right) => SamplesEncounteredSinceLastClear.IndexOf(Left.Key).CompareTo( SamplesEncounteredSinceLastClear.IndexOf(Right.Key) ));
    //the previous order is whatever order we tried to use them in the last time.

    for (int i = 0; i < Samples.GetPairCount(); i++) {
        ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch,ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex(i);
        // Samples below the threshold or not started since the last clear are hidden together with
        // all of their children.
        if ( pair.Value.LeftItem.ElapsedMilliseconds >= OmitIfFewerThanThisManyMilliseconds && SamplesEncounteredSinceLastClear.Contains(pair.Key) ) {
            // Nesting depth is shown as leading asterisks, for example "** Input" at depth 2.
            for (int j = 0; j < Depth; j++) 
                Buffer.Add("*");
            if ( Depth > 0 )
                Buffer.Add(" ");

            Buffer.Add(pair.Key).Add('\t').Add(pair.Value.LeftItem.ElapsedMilliseconds.ToString()).Add('\t').Add(pair.Value.LeftItem.TimesStartedSinceReset);
            // The fourth column is the average milliseconds per start, rounded to a whole number.
            // For example, 250 ms over 3 starts prints "83".
            Buffer.Add('\t').Add( ( ((double)pair.Value.LeftItem.ElapsedMilliseconds) / ((double)pair.Value.LeftItem.TimesStartedSinceReset) ).ToString("0") );
            Buffer.Add(Environment.NewLine);
            if ( pair.Value.RightItem != null ) {
                pair.Value.RightItem.GetSamplesAsString_Inner(Buffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, Depth + 1);
            }
        } else if ( ClearSamples && pair.Value.RightItem != null ) {
            pair.Value.RightItem.DiscardSamples();
        }
        if ( ClearSamples )
            pair.Value.LeftItem.Reset();
    }
    if ( ClearSamples )
        SamplesEncounteredSinceLastClear.Clear();
}

/**
 * Resets all sample stopwatches, including nested ones, and clears the list of encountered samples
 **/
public void DiscardSamples() {
    for (int i = 0; i < Samples.GetPairCount(); i++) {
        ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch,ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex(i);
        if ( pair.Value.RightItem != null )
            pair.Value.RightItem.DiscardSamples();
        pair.Value.LeftItem.Reset();
        SamplesEncounteredSinceLastClear.Clear();
    }
}



/// <summary>
/// Wraps a Stopwatch and counts Start calls since the last reset. Stop never changes the count.
/// </summary>
private class ZenmevelProfilingStopwatch {
    public int TimesStartedSinceReset;
    private readonly Stopwatch internalStopwatch = new Stopwatch();
    public ZenmevelProfilingStopwatch() {}
    public void Reset() {
        internalStopwatch.Reset();
        TimesStartedSinceReset = 0;
    }
    public void Start() {
        internalStopwatch.Start();
        TimesStartedSinceReset++;
    }
    public void Stop() {
        internalStopwatch.Stop();
    }
    public long ElapsedTicks {
        get { return internalStopwatch.ElapsedTicks; }
    }
    public long ElapsedMilliseconds {
        get { return internalStopwatch.ElapsedMilliseconds; }
    }
}
}
