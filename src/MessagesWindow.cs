/*
 * Message log panel pinned near the top-right corner. It takes no mouse input, does not count as
 * blocking other windows, and still shows alongside interrupt windows. Each frame
 * SubclassPreRender picks a height cap and header text from the effective log scale. It sizes the
 * width to the widest of the header and the message lines, then hands the shared static
 * messageTextLines list to the button textline set. The list is cleared when a new game starts.
 */
using System.Collections.Generic;
using Zenmevel.HotM.Core;
using Zenmevel.Universal;
using UnityEngine;

public class MessagesWindow : AbstractZenmevelWindow
{
    private MessagesWindow()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.IsTooltipStyleWindow = true;
        this.DoesNotImpactOtherWindows = true;
        this.CanReceiveMouseInput = false;
        this.ShowsEvenWhenHasInterruptWindow = true;
        this.CanBeAutoClosed = false;
        this.OverrideBackgroundStyle = Game.defPanelTextDarker;

        this.DrawLayer = DrawLayer.GUI_MessagesWindow;
        this.CanBeAutoClosed = false;
    }
    public static MessagesWindow Instance = new MessagesWindow();
    
    ZenmevelLabel header;
    ZenmevelButtonTextlineSet buttonSet;
    
    protected override void SubclassReinitializeForNewGame()
    {
        messageTextLines.Clear();
    }
    protected override void SubclassInit()
    {
        this.header = this.AddLabel( 300, 12, string.Empty, BitmapFontType.ZektonWhiteBold, 11f );
        this.header.CenterHorizontally = true;
        this.header.InnerColor = ColorMath.White;
        // A 300x115 starting size. SubclassPreRender resets both dimensions every frame.
        this.buttonSet = this.AddButtonTextlineSet( 300, 115, null, null );
        this.buttonSet.CenterTextHorizontally = false;
        this.SetFromControls();
    }

    public void ResetScrollPosition()
    {
        if ( this.buttonSet != null )
            this.buttonSet.ResetScrollPosition();
    }

    /// <summary>
    /// An open chat popup forces the full log regardless of the GUI manager's current scale.
    /// </summary>
    public MessageLogScale EffectiveMessageLogScale
    {
        get
        {
            if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame )
                return MessageLogScale.Full;
            return ZenmevelGUIManager.Instance.CurrentMessageLogScale;
        }
    }

    private static int lastNumberOfMissingImages = 0;
    private static TextLine errorLine;
    private static TextLine missingImagesLine1;
    private static TextLine missingImagesLine2;
    private static TextLine latencySimLine;
    private static TextLine fpsDisplayLine;
    private static TextLine remainingTimeToPlayLine;
    private static TextLine trialExpiredLine;
    /// <summary>
    /// Static, so the lines live independently of the window's init. Only
    /// SubclassReinitializeForNewGame clears them.
    /// </summary>
    private static readonly List<TextLine> messageTextLines = new List<TextLine>();
    
    protected override bool SubclassPreRender()
    {
        // Starts from the content height the button set last measured, then each scale caps it.
        float maxHeight = this.buttonSet.LastMaxInnerY;
        
        switch (this.EffectiveMessageLogScale)
        {
            case MessageLogScale.Full:
                // Example: a 720-high screen with 900 of content caps at 680. Shorter content
                // keeps its own height.
                if (maxHeight > Game.Instance.ActualHeight - 40)
                    maxHeight = Game.Instance.ActualHeight - 40;
                this.header.SetText(string.Format(Language.Current.GetValue("FullMessageLog"), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)));
                break;
            case MessageLogScale.Normal:
                if (maxHeight > 115)
                    maxHeight = 115;
                this.header.SetText(string.Format(Language.Current.GetValue("NormalMessageLog"), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)));
                break;
            case MessageLogScale.Disappears:
                if (maxHeight > 115)
                    maxHeight = 115;
                this.header.SetText(string.Format(Language.Current.GetValue("DisappearsMessageLog"), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)));
                break;
            // Off sets no cap, so the height stays at the measured content height.
            case MessageLogScale.Off:
                this.header.SetText(string.Format(Language.Current.GetValue("OffMessageLog"), Game.Instance.GameSettings.GetHumanReadableBindingDescription(KeyBind.MarkAllLocalMessagesAsNew)));
                break;
        }
        this.buttonSet.SetHeight(maxHeight);
        // The window is at least 100 wide before padding. The header and every message line can
        // only widen it.
        int windowWidthWithoutPadding = 100;
        int measuredHeaderWidth = Game.Instance.renderer.MeasureSpriteText(this.header.GetText(), this.header.FontType, this.header.CharacterSize).Width;
        if (windowWidthWithoutPadding < measuredHeaderWidth)
            windowWidthWithoutPadding = measuredHeaderWidth;
        foreach (TextLine line in messageTextLines)
        {
            if (line.TextSize.Width > windowWidthWithoutPadding)
                windowWidthWithoutPadding = line.TextSize.Width;
        }
        windowWidthWithoutPadding = Mat.RoundToMultiple(windowWidthWithoutPadding, 40);
        // Adds 26 of padding plus 5 for the scrollbar to both controls so they share one width.
        // Example: text 200 wide that stays 200 after rounding gives 231.
        this.buttonSet.SetWidth(windowWidthWithoutPadding + 26 + 5); //5 is for the scrollbar
        this.header.SetWidth(windowWidthWithoutPadding + 26 + 5); //5 is for the scrollbar
        this.SetFromControls();
        int yMod = 14;

        // Positioned after SetFromControls so Bounds.width reflects the new size: 12 in from the
        // right edge and 14 down from the top.
        this.SetPosition(Game.Instance.ActualWidth - this.Bounds.width - 12, yMod );

        this.buttonSet.SetItems( messageTextLines );

        return true;
    }
}
