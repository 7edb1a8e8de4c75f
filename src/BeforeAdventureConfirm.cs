/*
 * Builds and shows a modal confirmation popup before an adventure starts. The popup lists the
 * adventure's title, the chosen savegame and its progress, with buttons to reject or accept. Show
 * rebuilds the whole window on every call and sets it visible only after all labels and buttons
 * are laid out. Each button hides the window and forwards the choice over the network: as a global
 * message when this instance runs the server, or as a message to the server when it runs as a
 * client. SetAllLocalAsViewed separately marks locally controlled and AI boards as having seen the
 * starting screen, and sends that out the same way.
 */
using UnityEngine;


/// <summary>
/// The first time the client decides to run an adventure, this will pop up to make sure they're really, really sure.
/// </summary>
public class BeforeAdventureConfirm : AbstractZenmevelWindow
{
    /// <summary>
    /// Shared single instance; the constructor is protected, so other code reaches the window only
    /// through this field.
    /// </summary>
    public static BeforeAdventureConfirm Instance = new BeforeAdventureConfirm();

    const int WINDOW_LEFT_INDENT = 10;
    const int WINDOW_RIGHT_INDENT = 50;

    const int BUTTON_PADDING = 10;
    const int BUTTON_PADDING_LARGE = BUTTON_PADDING * 2;
    const int BUTTON_PADDING_SMALL = BUTTON_PADDING;


    protected BeforeAdventureConfirm()
    {
        IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;
        CanBeAutoClosed = false;
        IsCenteredDarkness = true;
        IsPopupAndShouldPreventOtherInput = true;
        IsInterruptWindow = true;
    } // Ctr

    protected override void SubclassInit()
    {
        // The window is 730 wide and 550 tall; CenteringOffsetX is subtracted again when Show
        // centres the title and buttons.
        SetSize(
            730,
            (int) (500 + 50) );
        CenteringOffsetX = 30;
    } // SubclassInit
    

    public void SetAllLocalAsViewed()
    {
        // A board counts here when it is the current board, is bound to the secondary keyboard,
        // tertiary keyboard or mouse, or has an AI; all other boards are left untouched.
        foreach (GameBoard Board in Game.Instance.GameBoards)
            if (Board == Game.Instance.CurrentGameBoard || Board == InputHandling.Instance.BoardSecondaryKeyboard ||
                Board == InputHandling.Instance.BoardTertiaryKeyboard || Board == InputHandling.Instance.BoardMouse || Board.AI != null)
            {
                Board.HasViewedStartingScreen = true;
                // When neither a server nor a client is running, only the local flag is set and
                // nothing is sent; the board is identified by its index as a string.
                if (NetworkServerWrapper.Instance.IsServerRunning)
                    //we're the server, so just directly update
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_BoardHasViewedStartingScreen, Board.BoardIndex.ToString());
                else if (NetworkClientWrapper.Instance.IsClientRunning)
                    //tell the server about this (if we're a client)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_BoardHasViewedStartingScreen, Board.BoardIndex.ToString());
            }
    }

    public void Show(GameAdventure Adventure, SavedAdventureState AdventureState, string MessageFrom, bool IsWaitingForOtherConfirm)
    {
        // The old content is cleared before the null check, so a null adventure leaves an emptied
        // window and returns before IsVisible is set.
        ClearAndResetWindowContent();
        if (Adventure == null)
            return;
        #region LowerMatter
        string adventureModeString = Language.Current.GetValue( "AdventureMode" );
        UnityEngine.Color titleColor = ColorMath.AlmostWhite;
        ZenmevelSize size = GameDisplay.Instance.renderer.MeasureGUIText( adventureModeString, 580, FontType.BlackNormal, 2);
        ZenmevelLabel title = AddLabel( size.Width, size.Height, adventureModeString, FontType.BlackNormal );
        title.InnerColor = titleColor;
        // Centres the title in the width left after CenteringOffsetX; for example, with
        // Bounds.width 730 and a title 200 wide, x is (730 - 30 - 200) / 2 = 250.
        title.childBounds.x = ( Bounds.width - CenteringOffsetX - title.childBounds.width ) / 2;

        int usableScrollableWidth = 700;
        // The scroll area starts just under the title and ends 10 above y 510, where the buttons
        // are placed; 2000 is a provisional inner height that is corrected once the labels are
        // added.
        BeginVerticallyScrollableArea(
              0,
              Mathf.RoundToInt(title.childBounds.yMax),
              usableScrollableWidth,
              510 - Mathf.RoundToInt(title.childBounds.yMax + 10), 2000);

        
        // Running y position inside the scroll area, starting at 8; each
        // AddSizedLabelForScrollArea call advances it through the ref parameter, so the labels
        // stack in call order.
        float scrollingBits = 8;
        if (IsWaitingForOtherConfirm)
            AddSizedLabelForScrollArea(Language.Current.GetValue("WaitingForOtherPlayer"), FontType.BlackMedium, usableScrollableWidth, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref scrollingBits);
        else
            AddSizedLabelForScrollArea(Language.Current.GetValue("WouldYouLikeToPlayThis"), FontType.BlackMedium, usableScrollableWidth, UnityEngine.Color.yellow, ColorMath.AlmostBlack, 10, ref scrollingBits);

        AddSizedLabelForScrollArea(Language.Current.GetValue("AdventureFolder"), FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);
        AddSizedLabelForScrollArea(Adventure.AdventureTitle, FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);

        AddSizedLabelForScrollArea(Language.Current.GetValue("AdventureSavegame"), FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);
        // With no saved state, placeholder text replaces the save name, and the same happens for
        // the progress line below.
        AddSizedLabelForScrollArea(AdventureState == null ? Language.Current.GetValue("AdventureSavegameNone") : AdventureState.PlayerSpecifiedName, FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);

        AddSizedLabelForScrollArea(Language.Current.GetValue("AdventureSavegameProgress"), FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);
        AddSizedLabelForScrollArea(AdventureState == null ? Language.Current.GetValue("AdventureSavegameProgressNone") : AdventureState.GetPercentageString(Adventure), FontType.BlackMedium, usableScrollableWidth, ColorMath.AlmostWhite, ColorMath.AlmostBlack, 10, ref scrollingBits);


        EndVerticallyScrollableArea();
        // Resizes the inner plane to the height the labels actually used, so the scroll range
        // matches the content.
        AmendVerticallyScrollableAreaHeightOfInternalPlane(Mathf.RoundToInt(scrollingBits));

        #endregion

        {
            // This button is always added; it reads cancel while waiting for the other player and
            // reject otherwise, but both versions send the same reject message.
            string text = Language.Current.GetValue(IsWaitingForOtherConfirm ? "CANCEL_CAPS" : "REJECT");
            int intensity = 2;
            UnityEngine.Color color = ColorMath.FreeButtonOrange;
            ZenmevelButtonClickDelegate deleg = delegate
            {
                IsVisible = false;
                if (NetworkServerWrapper.Instance.IsServerRunning)
                    NetworkServerWrapper.Instance.SendGlobalMessage(false, NetworkMessageType.C_RejectAdventure, "");
                else if (NetworkClientWrapper.Instance.IsClientRunning)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_RejectAdventure, "");
            };
            AddFreestandingButton(text, intensity, color, deleg);
        }
        // Accept is offered only while this player still has to decide.
        if (!IsWaitingForOtherConfirm)
        {
            string text = Language.Current.GetValue("ACCEPT");
            int intensity = 2;
            UnityEngine.Color color = ColorMath.FreeButtonOrange;
            ZenmevelButtonClickDelegate deleg = delegate
            {
                IsVisible = false;
                // MessageFrom is passed along unchanged as the payload of the play message.
                if (NetworkServerWrapper.Instance.IsServerRunning)
                    NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_DefinitelyPlayAdventure, MessageFrom);
                else if (NetworkClientWrapper.Instance.IsClientRunning)
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_DefinitelyPlayAdventure, MessageFrom);
            };
            AddFreestandingButton(text, intensity, color, deleg);
        }

        //calculate the amount of width we need
        float width = 0.0f;
        // The row width is the sum of the button widths plus BUTTON_PADDING between neighbours;
        // for buttons 150 and 120 wide that is 150 + 10 + 120 = 280.
        foreach (ZenmevelButton button in freestandingButtons)
        {
            if (width > 0f)
                width += BUTTON_PADDING;

            width += button.childBounds.width;
        }
        //position the buttons
        float buttonY = 510;
        // The row is centred the same way as the title; with the 280 example and a width of 730,
        // it starts at (730 - 30 - 280) / 2 = 210, and the second button lands at 210 + 150 + 10 =
        // 370.
        float buttonX = (Bounds.width - CenteringOffsetX - width) / 2;
        foreach (ZenmevelButton button in freestandingButtons)
        {
            button.childBounds.x = buttonX;
            buttonX += button.childBounds.width + BUTTON_PADDING;
            button.childBounds.y = buttonY;
        }

        // The window is shown only after content and layout are complete.
        IsVisible = true;
    } // Show
} // BeforeAdventureConfirm
