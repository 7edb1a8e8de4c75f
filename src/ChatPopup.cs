/*
 * Shows a single shared chat input window with a label, a text box and Cancel/Send buttons.
 * SubclassInit builds the controls once, SubclassPreShow copies Content into the top label, and
 * Show clears and focuses the text box after hiding any visible interrupt windows. Sending hands
 * the text box contents to NetworkHandling and then hides the window.
 */
using UnityEngine;

public class ChatPopup : AbstractZenmevelWindow
{
    private ZenmevelLabel label;
    public ZenmevelTextbox txtInput;
    private ZenmevelButton btnConfirm;
    private ZenmevelButton btnCancel;
    
    public string Content = string.Empty;
    
    private ChatPopup()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_ChatPopup;
    }
    
    public static ChatPopup Instance = new ChatPopup();

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
    }
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("WindowHeader_Chat");
        // The label starts with whatever Content holds when it is built; SubclassPreShow later
        // replaces its text.
        label = AddLabel(70, 20, Content);
        this.CanBeAutoClosed = false;
        
        this.Content = string.Empty;
        this.txtInput = AddTextbox(700, 26, string.Empty);
        // Keeps keyboard input going to the text box whenever the window is visible.
        this.txtInput.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        BeginRow();
        // An empty spacer label that pushes the two buttons to the right within the row.
        AddLabel(300, 20, Content);
        btnCancel = AddButton(200, 26, Language.Current.GetValue("Cancel"), ChatPopup_Cancel);
        btnConfirm = AddButton(200, 26, Language.Current.GetValue("Send"), ChatPopup_Send);
        EndRow();
        SetFromControls();

        CenterWindow();
    }
    public void ChatPopup_Cancel(bool WasRightClick)
    {
        this.ShouldBeDrawnNextGUIFrame = false;
    }
    public void ChatPopup_Send(bool WasRightClick)
    {
        // Sent over the board game's network messages; an empty line is not sent.
        NetworkHandling.Instance.SendChatMessage(txtInput.GetText());
        this.ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassPreShow()
    {
        
        label.SetText(Content, BitmapFontType.ZektonWhiteSmall, 14f);
    }
    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Only acts when the window is hidden; each opening starts with an empty, focused text box,
    /// and the window's own focus is taken last.
    /// </summary>
    public void Show()
    {
        if (!ShouldBeDrawnNextGUIFrame)
        {
            if (!this.HasInitialized)
                this.PreShow();
            
            ZenmevelGUIManager.Instance.HideAnyVisibleInterruptWindows();
            this.ShouldBeDrawnNextGUIFrame = true;
            this.txtInput.SetText(string.Empty);
            this.txtInput.SetFocus();
            this.SetFocus();
        }
    }
}
