/*
 * Holds the arguments of one GUI.Window call so the window can be drawn later with Draw.
 */
using UnityEngine;

public class QueuedUnityWindow
{
    public readonly int WindowID;
    public readonly Rect WindowBounds;
    public readonly GUI.WindowFunction WindowFunction;
    public readonly string Content;
    public QueuedUnityWindow(int WindowID, Rect WindowBounds, GUI.WindowFunction WindowFunction, string Content) { this.WindowID = WindowID; this.WindowBounds = WindowBounds; this.WindowFunction = WindowFunction; this.Content = Content; }
    public void Draw(bool BringToFront, bool BringToBack)
    {

        // The tooltip window is drawn with custom skin style 5; every other window uses the
        // default style.
        if (WindowID == ZenmevelGUIManager.Instance.TooltipWindowID)
            GUI.Window(WindowID, WindowBounds, WindowFunction, Content, MainCameraLogic.Instance.CurrentSkin.customStyles[5]);
        else GUI.Window(WindowID, WindowBounds, WindowFunction, Content);
        // If both flags are set, BringToBack runs last and wins.
        if (BringToFront) GUI.BringWindowToFront(WindowID);
        if (BringToBack) GUI.BringWindowToBack(WindowID);
    }
}
