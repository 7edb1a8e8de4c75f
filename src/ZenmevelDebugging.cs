/*
 * Sends assertion failures, developer notices, timing reports and exceptions through the
 * four-argument ZenmevelDebugLog. When Game.Instance.IsInAbilityDeserializationOrProcessing is
 * set, ProcessAssertionFailure and TellTheDeveloper first add details of that queued ability use
 * to the message. A single static stopwatch and its start counter are shared by every caller.
 * Repeated StartStopwatch/StopStopwatch pairs add up until ResetStopwatch clears both, and
 * WriteStopwatchTime reports the total.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// Central logging and assertion routing. Every log overload ends in the four-argument
/// ZenmevelDebugLog, which writes to the Unity console, to a file, or both.
/// </summary>
public static class ZenmevelDebugging {
public enum WhatToDoWhenAssertionFailsMode {
ThrowException,
LogToDebugLogAndLocalMessages,
LogToDebugLog,
Nothing
}

/// <summary>
/// The default logs silently and shows a red local message. ThrowException instead raises the
/// failure as an exception in whoever called ProcessAssertionFailure.
/// </summary>
public static WhatToDoWhenAssertionFailsMode AssertionFailureMode = WhatToDoWhenAssertionFailsMode.LogToDebugLogAndLocalMessages;

private static Stopwatch sw = new Stopwatch();
/// <summary>
/// Counts Start calls since the last reset, so an accumulated time can be reported together with
/// how many intervals produced it.
/// </summary>
private static int swClickOns = 0;

/// <summary>
/// The ability details are added before the mode switch, so every mode, including the thrown
/// exception, carries them; the Nothing mode still pays for building them.
/// </summary>
public static void ProcessAssertionFailure(string Message) {
    if (Game.Instance.IsInAbilityDeserializationOrProcessing != null)
        Message = AddCurrentQueuedAbilityUseInfo(Message, "ProcessAssertionFailure");

    switch (AssertionFailureMode) {
        case WhatToDoWhenAssertionFailsMode.Nothing: break;
        case WhatToDoWhenAssertionFailsMode.LogToDebugLog:
            ZenmevelDebugging.ZenmevelDebugLog(Message, Verbosity.Silent);
            break;
        case WhatToDoWhenAssertionFailsMode.LogToDebugLogAndLocalMessages:
            ZenmevelDebugging.ZenmevelDebugLog(Message, Verbosity.Silent);
            ZenmevelGUIManager.Instance.AddLocalMessage(Message, ColorMath.LightRed);
            break;
        case WhatToDoWhenAssertionFailsMode.ThrowException:
            throw new Exception(Message);
    }
}

public static void StartStopwatch() {
    sw.Start();
    swClickOns++;
}

public static void StopStopwatch() {
    sw.Stop();
}

public static void ResetStopwatch() {
    sw.Reset();
    swClickOns = 0;
}

/// <summary>
/// ElapsedMilliseconds is a whole-number long, so the returned float never has a fractional part.
/// </summary>
public static float GetStopwatchMilliseconds() {
    return sw.ElapsedMilliseconds;
}

/// <summary>
/// The single-line form goes through an overload that omits the stack trace; both forms pass
/// Verbosity.Displayed, so the time also appears as a local message.
/// </summary>
public static void WriteStopwatchTime(bool SingleLine) {
    if (SingleLine)
        ZenmevelDebugging.ZenmevelDebugLogSingleLine(sw.ElapsedMilliseconds + "ms   " + swClickOns + " click-ons", Verbosity.Displayed);
    else
        ZenmevelDebugging.ZenmevelDebugLog(sw.ElapsedMilliseconds + "ms   " + swClickOns + " click-ons", Verbosity.Displayed);
}

/// <summary>
/// The magnitude, origin and target lines are only added when nonzero, so a zero value reads the
/// same as an absent one; an origin of (0,0) is left out, while (3,0) prints as "3,0".
/// </summary>
private static string AddCurrentQueuedAbilityUseInfo(string Message, string FromMethodName) {
    QueuedAbilityUse QU = Game.Instance.IsInAbilityDeserializationOrProcessing;

    ZenmevelCharacterBuffer Buffer = new ZenmevelCharacterBuffer();
    Buffer.Add(FromMethodName).Add(" while IsInAbilityDeserializationOrProcessing, Message:").Add(Message);

    Buffer.Add(Environment.NewLine).Add("QueuedAbilityUse.AbilityType:").Add(QU.AbilityTypeData.Type.ToString());
    Buffer.Add(Environment.NewLine).Add("QueuedAbilityUse.MessageID:").Add(QU.MessageID);
    Buffer.Add(Environment.NewLine).Add("Game.Instance.NumberOfQueuedAbilityUsesProcessedThisStep:").Add(Game.Instance.NumberOfQueuedAbilityUsesProcessedThisStep);
    if (QU.IntMagnitude != 0)
        Buffer.Add(Environment.NewLine).Add("QueuedAbilityUse.Magnitude:").Add(QU.IntMagnitude);
    if (QU.OriginPoint.X != 0 || QU.OriginPoint.Y != 0)
        Buffer.Add(Environment.NewLine).Add("QueuedAbilityUse.OriginPoint:").Add(QU.OriginPoint.X).Add(',').Add(QU.OriginPoint.Y);
    if (QU.TargetPoint.X != 0 || QU.TargetPoint.Y != 0)
        Buffer.Add(Environment.NewLine).Add("QueuedAbilityUse.TargetPoint:").Add(QU.TargetPoint.X).Add(',').Add(QU.TargetPoint.Y);

    Message = Buffer.ToString();
    return Message;
}

public static void TellTheDeveloper(string Message) {
    if (Game.Instance.IsInAbilityDeserializationOrProcessing != null)
        Message = AddCurrentQueuedAbilityUseInfo(Message, "TellTheDeveloper");

    ZenmevelDebugging.ZenmevelDebugLog(Message, Verbosity.Silent);
    ZenmevelGUIManager.Instance.AddLocalMessage(Message, ColorMath.LightYellow);
}

public static void ZenmevelDebugLog(Exception Exception) {
    // The three-argument overload turns on IncludeStackTrace, so an exception entry holds both the
    // exception's own stack trace and the stack of this logging call.
    ZenmevelDebugLog(Exception.ToString() + Environment.NewLine + Environment.NewLine + Exception.StackTrace, DebugLogDestination.ZenmevelDebugLog, Verbosity.Displayed);
}
public static void ZenmevelDebugLog(string Message) {
    ZenmevelDebugLog(Message, Verbosity.Silent);
}
public static void ZenmevelDebugLog(string Message, Verbosity Verbosity) {
    ZenmevelDebugLog(Message, DebugLogDestination.ZenmevelDebugLog, Verbosity);
}
/// <summary>
/// Skips the stack trace but still shows the message on screen.
/// </summary>
public static void QuickDebug(string Message) {
    ZenmevelDebugLog(Message, DebugLogDestination.ZenmevelDebugLog, false, Verbosity.Displayed);
}
public static void ZenmevelDebugLogSingleLine(string Message, Verbosity Verbosity) {
    ZenmevelDebugLog(Message, DebugLogDestination.ZenmevelDebugLog, false, Verbosity);
}
public static void ZenmevelDebugLog(string Message, DebugLogDestination Destination, Verbosity Verbosity) {
    ZenmevelDebugLog(Message, Destination, true, Verbosity);
}

/// <summary>
/// In the Windows editor the message reaches the Unity console here and, if CurrentDirectory is
/// empty, a second time below. Otherwise it is appended to CurrentDirectory plus the destination's
/// enum name plus ".txt", prefixed by the current time.
/// </summary>
public static void ZenmevelDebugLog(string Message, DebugLogDestination Destination, bool IncludeStackTrace, Verbosity Verbosity) {
    if (Configuration.GetApplicationPlatform() == RuntimePlatform.WindowsEditor)
        UnityEngine.Debug.Log(Message);

    try {
        if (Configuration.CurrentDirectory == string.Empty) {
            UnityEngine.Debug.Log(Message);
        } else {
            // Without a stack trace, entries are separated by five spaces instead of blank lines.
            string LogString = Message + (IncludeStackTrace ? (Environment.NewLine + Environment.NewLine + Environment.StackTrace + Environment.NewLine + Environment.NewLine) : "     ");
            Configuration.AppendTextToFile(Configuration.CurrentDirectory + Destination.ToString() + ".txt", DateTime.Now + Environment.NewLine + LogString, 2097152);
            // The on-screen message shows the stack-trace text when included, but not the
            // timestamp.
            if (Verbosity == global::Verbosity.Displayed) {
                ZenmevelGUIManager.Instance.AddLocalMessage(LogString, ColorMath.LightRed);
            }
        }
    } catch {
        //um, I doubt we can do anything useful here. This may be due to file system limits, or in the worst case, because of
        //a recursive error, so just quietly swallow this up. At least the game itself won't crash.
    }
}

/// <summary>
/// Same output as TellTheDeveloper, but it never reads IsInAbilityDeserializationOrProcessing, so
/// no ability details are added.
/// </summary>
public static void TellTheDeveloperWithoutAbilityInfo(string Message) {
    ZenmevelDebugLog(Message, Verbosity.Silent);
    ZenmevelGUIManager.Instance.AddLocalMessage(Message, ColorMath.LightYellow);
}

}
