/*
 * Shows a single shared modal question box with OK, Cancel and an optional "opt out and OK"
 * button, whose actions are passed in by the caller. Each Show overload forwards to the
 * eight-argument Show, which can skip the box entirely if the user has opted out, and otherwise
 * stores the caller's delegates and button texts and redoes the layout. SubclassPreShow wraps the
 * text to 450 pixels, stacks the buttons under it, sizes the window and builds the keyboard map.
 * The click handlers run the stored delegate and then hide the box.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfirmPopup : AbstractZenmevelWindow
{
    private OptOutType OptOutType;
    private ZenmevelLabel label;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    private ZenmevelButton btnConfirmAndOptOut;
    private ZenmevelButtonClickDelegate ConfirmClickedDelegate;
    private ZenmevelButtonClickDelegate CancelClickedDelegate;

    public string Content = string.Empty;

    /// <summary>
    /// Filled on every real show with the other windows that were visible at that moment.
    /// </summary>
    private readonly List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new List<AbstractZenmevelWindow>();

    private ConfirmPopup()
    {
        this.IsPopupAndShouldPreventOtherInput = true;
        this.IsPaletteStyleWindow = true;
        this.IsInterruptWindow = true;
        this.ShouldDrawUnderlyingBox = true;
        this.AllowsKeyboardNavigation = true;
        this.DrawLayer = DrawLayer.GUI_ConfirmPopups;
        this.OverrideBackgroundStyle = Game.defPanelDark;
    }
    
    public static ConfirmPopup Instance = new ConfirmPopup();

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
        this.windowsVisibleOnLastShow.Clear();
        this.OptOutType = OptOutType.None;
    }
    protected override void SubclassInit()
    {
        label = AddLabel(20, 20, Content);//w is set in preshow
        btnConfirm = AddButton(450, 26, Language.Current.GetValue("OK"), HandleConfirmClick);
        btnCancel = AddButton(450, 26, Language.Current.GetValue("Cancel"), HandleCancelClick);
        this.btnConfirmAndOptOut = AddButton(450, 26, Language.Current.GetValue("OptOutAndOKButton"), HandleConfirmAndOptOutClick);
        SetFromControls();

        CenterWindow();
    }
    
    protected override void SubclassPreShow()
    {
        // The text is wrapped into a copy, so Content keeps the caller's unwrapped text.
        string WorkingContent = Content;
        ZenmevelSize Size = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref WorkingContent, 450f, BitmapFontType.ZektonWhiteBold, 13f);

        label.childBounds.x = 20;
        label.childBounds.y = 20;
        label.childBounds.width = Size.Width;
        label.childBounds.height = Size.Height;
        label.SetText(WorkingContent, BitmapFontType.ZektonWhiteBoldForParagraphs, 13);
        // The buttons stack downward with 10-pixel gaps, and the opt-out button is placed only
        // when an opt-out type is set.
        btnConfirm.childBounds.y = label.childBounds.yMax + 10;
        btnConfirm.childBounds.x = label.childBounds.x;
        btnCancel.childBounds.y = btnConfirm.childBounds.yMax + 10;
        btnCancel.childBounds.x = btnConfirm.childBounds.x;
        btnConfirmAndOptOut.IsEnabled = btnConfirmAndOptOut.IsVisible = !(OptOutType == OptOutType.None);
        if (btnConfirmAndOptOut.IsVisible)
        {
            btnConfirmAndOptOut.childBounds.y = btnCancel.childBounds.yMax + 10;
            btnConfirmAndOptOut.childBounds.x = btnCancel.childBounds.x;
        }
        // SetFromControls resizes the window around the stacked controls before the buttons are
        // centred, because the centring reads Bounds.width.
        SetFromControls(20, 20, true);

        // Centres each button horizontally; for example, a 490-wide window with a 450-wide button
        // gives x = 20.
        btnConfirm.childBounds.x = (Bounds.width - btnConfirm.childBounds.width) / 2;
        btnCancel.childBounds.x = (Bounds.width - btnCancel.childBounds.width) / 2;
        if (btnConfirmAndOptOut.IsVisible)
            btnConfirmAndOptOut.childBounds.x = (Bounds.width - btnConfirmAndOptOut.childBounds.width) / 2;

        // Rebuilt on each layout so the map includes the opt-out button only while it is visible.
        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
    }
    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// A question with no header.
    /// </summary>
    public void Show(string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
    {
        this.Show(string.Empty, Content, OptOutType.None, ConfirmClickedDelegate, CancelClickedDelegate, null, null, false);
    }
    public void Show(string Header, string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate)
    {
        this.Show(Header, Content, OptOutType.None, ConfirmClickedDelegate, CancelClickedDelegate, null, null, false);
    }
    public void Show(string Header, string Content, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate, string CustomConfirmButtonContent, string CustomCancelButtonContent)
    {
        this.Show(Header, Content, OptOutType.None, ConfirmClickedDelegate, CancelClickedDelegate, CustomConfirmButtonContent, CustomCancelButtonContent, false);
    }
    
    /// <summary>
    /// Ignored while the box is already showing; a null custom text falls back to the localized OK
    /// or Cancel.
    /// </summary>
    public void Show(string Header, string Content, OptOutType OptOutType, ZenmevelButtonClickDelegate ConfirmClickedDelegate, ZenmevelButtonClickDelegate CancelClickedDelegate, string CustomConfirmButtonContent, string CustomCancelButtonContent, bool OmitMouseSupport)
    {
        if (!ShouldBeDrawnNextGUIFrame)
        {
            this.ToolbarText = Header;
            if (!this.HasInitialized)
                this.PreShow();

            if (OptOutType != OptOutType.None && World.Instance.GetOptOut(OptOutType))
            {//we have opted out of the window, go ahead and just skip straight to the button
                if (ConfirmClickedDelegate != null)
                    ConfirmClickedDelegate.Invoke(false);
                return;
            }

            // Only reached when the box will actually be drawn, so an opted-out call leaves this
            // list untouched.
            this.windowsVisibleOnLastShow.Clear();
            foreach (AbstractZenmevelWindow Window in ZenmevelGUIManager.Instance.AllWindows)
                if (Window.ShouldBeDrawnNextGUIFrame && Window != this)
                    this.windowsVisibleOnLastShow.Add(Window);

            this.Content = Content;
            this.ConfirmClickedDelegate = ConfirmClickedDelegate;
            this.CancelClickedDelegate = CancelClickedDelegate;
            if (CustomConfirmButtonContent == null)
                this.btnConfirm.SetText(Language.Current.GetValue("OK"));
            else
                this.btnConfirm.SetText(CustomConfirmButtonContent);
            if (CustomCancelButtonContent == null)
                this.btnCancel.SetText(Language.Current.GetValue("Cancel"));
            else
                this.btnCancel.SetText(CustomCancelButtonContent);
            this.btnConfirm.OmitMouseSupport = OmitMouseSupport;
            this.btnCancel.OmitMouseSupport = OmitMouseSupport;
            this.btnConfirmAndOptOut.OmitMouseSupport = OmitMouseSupport;
            this.ShouldBeDrawnNextGUIFrame = true;
            // OptOutType must be set before SubclassPreShow below, since it decides whether the
            // opt-out button is shown and mapped.
            this.OptOutType = OptOutType;
            // The layout is redone here because the first PreShow call ran before the new Content
            // and button texts were set.
            if (this.HasInitialized)
                this.SubclassPreShow();
        }
    }

    /// <summary>
    /// Without an opt-out type this acts as a plain confirm; otherwise the setting is written and
    /// saved to disk only when it changes, and the confirm runs afterwards.
    /// </summary>
    public void HandleConfirmAndOptOutClick(bool WasRightClick)
    {
        if (OptOutType == OptOutType.None)
        {
            this.HandleConfirmClick(WasRightClick);
            return;
        }
        //This differs from showing the message with the checkbox and then OK-ing that, in that it will only
        //  count this sort of opt-out if you have gone through the prompting screen
        if (!Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType])
        {
            Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType] = true;
            Game.Instance.GameSettings.SaveToDisk();
        }
        this.HandleConfirmClick(WasRightClick);
    }
    public void HandleConfirmClick(bool WasRightClick)
    {
        // The session-wide opt-out is recorded even if the box was already hidden and the delegate
        // is never run.
        if (OptOutType != OptOutType.None)
            World.Instance.ThisSessionOptOutStatuses[(int)OptOutType] = true;

        if (!this.ShouldBeDrawnNextGUIFrame) return;//just to be safe

        // The delegate runs while the box still counts as visible, so a delegate that calls Show
        // on this popup again is ignored, and the box is then hidden.
        if (ConfirmClickedDelegate != null)
            ConfirmClickedDelegate(WasRightClick);
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void HandleCancelClick(bool WasRightClick)
    {
        if (!this.ShouldBeDrawnNextGUIFrame) return;//just to be safe

        if (CancelClickedDelegate != null)
            CancelClickedDelegate(WasRightClick);
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    /// <summary>
    /// Confirm, Cancel and opt-out sit in one column at rows 0, 1 and 2.
    /// </summary>
    private WindowKeyNavigationMap GetKeyboardNavigationMap()
    {
        WindowKeyNavigationMap Map = WindowKeyNavigationMap.Create();
        Map.AddControl(this.btnConfirm, 0, 0, 1, 1, false);
        Map.AddControl(this.btnCancel, 0, 1, 1, 1, true);
        if (this.btnConfirmAndOptOut.IsVisible)
            Map.AddControl(this.btnConfirmAndOptOut, 0, 2, 1, 1, true);
        return Map;
    }
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch (Bind)
        {
            // With nothing selected, the confirm key acts as OK; any selected control other than
            // OK or the opt-out button acts as Cancel.
            case KeyBind.Ingame_ConfirmOrAction2_UKB1:
                AbstractZenmevelControl CurrentControl = this.KeyboardNavigationMap.GetCurrentControl();
                if (CurrentControl == null)
                    this.HandleConfirmClick(false);
                else if (CurrentControl == this.btnConfirm)
                    this.HandleConfirmClick(false);
                else if (CurrentControl == this.btnConfirmAndOptOut)
                    this.HandleConfirmAndOptOutClick(false);
                else
                    this.HandleCancelClick(false);
                return true;
            case KeyBind.OpenMenuSlashCancel:
                this.HandleCancelClick(false);
                return true;
        }
        return false;
    }
}
