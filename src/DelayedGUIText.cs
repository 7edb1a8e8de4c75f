using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// This object provides a way to do some level of pooling of GUI elements, but for text.  
/// GUI.Label and GUI.Box can only be called within an OnGUI call, so instead the text and 
/// its coordinates are stored in a list (items are only added as needed, to avoid unnecessary 
/// allocations).  Then when it is time to render a frame, RenderAll should be called, which 
/// calls each used item's Render method; ResetUsage then marks the list as unused until it 
/// is again requested.
/// </summary>
public class DelayedGUIText
{
    private string Text;
    private int X, Y;
    private float Width, Height;
    private UnityEngine.Color TextColor;
    private FontType Type;
    /// <summary>
    /// The position of this item within the list.
    /// </summary>
    public int DelayedIndex = 0;
    /// <summary>
    /// If above zero, this is an index into the custom styles of the main camera's current skin, 
    /// used to draw a box behind the text.
    /// </summary>
    private int GUIStyleIndex = -1;
    public DelayedGUIText(int DelayedIndex)
    {
        this.DelayedIndex = DelayedIndex;
    }
    /// <summary>
    /// The working index, for how many items are currently in use.  Everything up through this index can be rendered,
    /// everything after it is expired and may be reused.
    /// </summary>
    private static int lastUsedIndex = -1;
    public static void ResetUsage()
    {
        DelayedGUIText.lastUsedIndex = -1;
    }
    private static List<DelayedGUIText> baseList = new List<DelayedGUIText>();
    public static DelayedGUIText GetNextFree()
    {
        // Items are handed out by position, so every GetNextFree after a ResetUsage reuses the
        // same instances in the same order.
        DelayedGUIText.lastUsedIndex++;
        if (DelayedGUIText.lastUsedIndex >= baseList.Count)
        {
            //This is the only time that we'll need to make one of these.  If you always mark them as free at the end 
            //of a given frame, then you should never hit this more than is needed for a given screen.
            DelayedGUIText newItem = new DelayedGUIText(DelayedGUIText.lastUsedIndex);
            baseList.Add(newItem);
        }

        DelayedGUIText toReturn = baseList[DelayedGUIText.lastUsedIndex];
        // The text is blanked so a reused item that never gets SetTextToDisplay renders nothing,
        // rather than last frame's text.
        toReturn.Text = "";

        return toReturn;
    }
    public void SetTextToDisplay(string Text, int X, int Y, float Width, float Height, Color TextColor, FontType Type, int GUIStyleIndex)
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.TextColor = TextColor;
        this.Type = Type;
        this.GUIStyleIndex = GUIStyleIndex;
    }
    public void Render()
    {
        // Skipping empty text also avoids drawing the background box for blank items.
        if (this.Text == null || this.Text.Length <= 0)
            return; //nothing to render

        if (this.GUIStyleIndex > 0)
        {
            // The shared GUIStyle's colour is overwritten, so every later user of that font style
            // sees this colour until it is set again.
            GUIStyle style = UnityRenderer.GetGUIStyle(this.Type);
            style.normal.textColor = this.TextColor;

            GUI.Box(new Rect(X - 4, Y - 2, Width + 8, Height + 2), "", MainCameraLogic.Instance.CurrentSkin.customStyles[this.GUIStyleIndex]);
            GUI.Label(new Rect(X, Y, Width + 1, Height + 1), Text, style);
        }
        else
        {
            GUIStyle style = UnityRenderer.GetGUIStyle(this.Type);
            style.normal.textColor = this.TextColor;

            GUI.Label(new Rect(X, Y, Width + 1, Height + 1), Text, style);
        }
    }

    /// <summary>
    /// This should be called from OnGUI; it will handle the deferred rendering of GUI.Label calls, which are 
    /// not allowed anywhere but in OnGUI.  Instead of doing that, we'll just save the coordinates, and then render 
    /// them together later, when we are back in the right part of the game loop.
    /// </summary>
    public static void RenderAll()
    {
        DelayedGUIText next;
        // Only items up to lastUsedIndex are drawn; ResetUsage must follow, or the same items draw
        // again next frame.
        for (int i = 0; i <= DelayedGUIText.lastUsedIndex; i++)
        {
            next = DelayedGUIText.baseList[i];
            next.Render();
        }
    }
}
