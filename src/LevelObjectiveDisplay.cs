/*
 * Draws a transparent, chrome-less HUD panel listing the in-game win and loss objective lines
 * inside a scroll view. SubclassCustomRender picks the source lists (every board's objectives in
 * puzzle style, otherwise only the current board's) and passes them to DrawObjectiveProgressText,
 * which writes headers and lines through RenderGUIHUDTextLine. Each line moves a shared y cursor,
 * passed by ref, and widens LastMaxXInner, so after a render the Last* fields hold the measured
 * content size. That size is only used on the next render, as the scroll content rectangle, so the
 * scrollable area trails the text by one frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelObjectiveDisplay : AbstractZenmevelWindow {

    /// <summary>
    /// Built by the private constructor, which reads MainCameraLogic.Instance.CurrentSkin, so that
    /// skin must exist when this class is first touched.
    /// </summary>
    public static LevelObjectiveDisplay Instance = new LevelObjectiveDisplay();

    /// <summary>
    /// Content extents measured on the last render; the Inner pair sizes the scroll content and the
    /// Total pair adds the panel margins.
    /// </summary>
    public Int32 LastMaxYInner = 0;
    public Int32 LastMaxXInner = 0;
    public Int32 LastMaxYTotal = 0;
    public Int32 LastMaxXTotal = 0;

    public Vector2 ScrollPosition = new Vector2(0, 0);

    private LevelObjectiveDisplay()
    {
        this.IsPaletteStyleWindow = true;
        this.CountsAsMainMenuWindow = false;

        // Uses the skin's transparent panel style, so only the text lines are visible and no window
        // chrome is drawn.
        this.OverrideGUIStyle = MainCameraLogic.Instance.CurrentSkin.customStyles[GameDisplay.STYLE_PANEL_TRANS];
    }

    protected override void SubclassInit()
    {
        this.SetBounds(new Rect(6, 6, 200, 50));
        this.ToolbarText = "";
        this.ShouldRepositionAutomaticallyWithChangeInControlSize = false;
    }

    public void Reset() {
        this.ScrollPosition = new Vector2(0, 0);
    }

    protected override void SubclassCustomRender(UnityRenderer R)
    {
        // The content rect uses sizes from the previous render, because this render's lines have
        // not been measured yet.
        ScrollPosition = GUI.BeginScrollView(new Rect(6, 6, this.Bounds.width, this.Bounds.height),
                                             this.ScrollPosition,
                                             new Rect(0, 0, this.LastMaxXInner, this.LastMaxYInner));
        Int32 yPos = 0;
        // Cleared before drawing so the width can shrink when text gets shorter;
        // RenderGUIHUDTextLine raises it to the widest line drawn.
        LastMaxXInner = 0;
        if (Game.Instance.CurrentGameBoard != null)
        {
            if (Game.Instance.CurrentGameBoard.GameStyles.Contains(GameStyle.Puzzle))
            {
                foreach (GameBoard Board in Game.Instance.GameBoards)
                {
                    yPos = DrawObjectiveProgressText(R, yPos, Board.SpecialWinObjective.GetProgressDescriptionForBoard(Board), Board.SpecialWinObjective.extraDisplayStrings,
                                                                Board.SpecialLossObjective.GetProgressDescriptionForBoard(Board), Board.SpecialLossObjective.extraDisplayStrings);
                }
            }
            else
            {
                yPos = DrawObjectiveProgressText(R, yPos, Game.Instance.CurrentGameBoard.SpecialWinObjective.ProgressDescription, Game.Instance.CurrentGameBoard.SpecialWinObjective.extraDisplayStrings,
                                                                Game.Instance.CurrentGameBoard.SpecialLossObjective.ProgressDescription, Game.Instance.CurrentGameBoard.SpecialLossObjective.extraDisplayStrings);
            }
        }

        // A zero cursor means no line was drawn, either because there is no current board or
        // because every win and loss list was empty, so a win header and a no-objectives line
        // replace an empty panel.
        if (yPos == 0) {
            RenderGUIHUDTextLine(R, Language.Current.GetValue("SpecialWinObjectives_Ingame"), FontType.BlackSmall, ColorMath.LightGreen, Color.black, ref yPos);
            RenderGUIHUDTextLine(R, Language.Current.GetValue("OBJ_NO_WIN_OBJECTIVES"), FontType.BlackSmall, ObjectiveProgressDescription.GetColorForExtraDescription(true, !Game.Instance.GetIsOverallGameOver(false)), Color.black, ref yPos);
        }
        GUI.EndScrollView();          
              
        LastMaxYInner = yPos;

        // Totals add the 6-pixel inset on both sides plus 20 more; for example, 40 pixels of lines
        // give a LastMaxYTotal of 72.
        LastMaxYTotal = this.LastMaxYInner + 6 + 6 + 20;
        LastMaxXTotal = this.LastMaxXInner + 6 + 6 + 20;
    }

    /// <summary>
    /// A block appears only if its progress list or its extra-string list is non-empty, and each
    /// block starts with a localized header. Returns the cursor below the last line, so puzzle
    /// boards stack one after another.
    /// </summary>
    private Int32 DrawObjectiveProgressText(UnityRenderer R, Int32 itemY, List<ObjectiveProgressDescription> winConditionProgressText, List<String> winConditionExtraText,
                                                               List<ObjectiveProgressDescription> lossConditionProgressText, List<String> lossConditionExtraText) {
        //Win
        if (winConditionProgressText.Count > 0 || winConditionExtraText.Count > 0)
        {
            RenderGUIHUDTextLine(R, Language.Current.GetValue("SpecialWinObjectives_Ingame"), FontType.BlackSmall, ColorMath.LightGreen, Color.black, ref itemY);
            foreach (ObjectiveProgressDescription ObjPD in winConditionProgressText)
            {
                this.RenderGUIHUDTextLine(R, ObjPD.Text, FontType.BlackSmall,
                                          ObjectiveProgressDescription.GetColorForProgressDescription(ObjPD, true, !Game.Instance.GetIsOverallGameOver(false)),
                                          Color.black, ref itemY);
            }
            foreach (String extraString in winConditionExtraText)
            {
                this.RenderGUIHUDTextLine(R, extraString, FontType.BlackSmall,
                                          ObjectiveProgressDescription.GetColorForExtraDescription(true, !Game.Instance.GetIsOverallGameOver(false)),
                                          Color.black, ref itemY);
            }
        }

        //Lose
        if (lossConditionProgressText.Count > 0 || lossConditionExtraText.Count > 0)
        {
            // The 10-pixel gap is added only when a win block was drawn in this same call;
            // otherwise the loss header starts at the incoming cursor.
            if (winConditionProgressText.Count > 0 || winConditionExtraText.Count > 0)
                itemY += 10;

            RenderGUIHUDTextLine(R, Language.Current.GetValue("SpecialLossObjectives_Ingame"), FontType.BlackSmall, ColorMath.LightRed, Color.black, ref itemY);
            foreach (ObjectiveProgressDescription ObjPD in lossConditionProgressText)
            {
                this.RenderGUIHUDTextLine(R, ObjPD.Text, FontType.BlackSmall,
                                          ObjectiveProgressDescription.GetColorForProgressDescription(ObjPD, false, !Game.Instance.GetIsOverallGameOver(false)),
                                          Color.black, ref itemY);
            }
            foreach (String extraString in lossConditionExtraText)
            {
                this.RenderGUIHUDTextLine(R, extraString, FontType.BlackSmall,
                                          ObjectiveProgressDescription.GetColorForExtraDescription(false, !Game.Instance.GetIsOverallGameOver(false)),
                                          Color.black, ref itemY);
            }
        }

        return itemY;
    }

    /// <summary>
    /// Draws one bordered line at x 2 and two pixels below Y, then moves Y down by the measured
    /// height. Width is measured with the same border of 2 used for drawing. Corners are drawn for
    /// every font except BlackNormal.
    /// </summary>
    private void RenderGUIHUDTextLine(UnityRenderer R, String Text, FontType Type,
                                      Color C1, Color C2, ref Int32 Y)
    {
        ZenmevelSize size = R.MeasureGUIText(Text, Type, 2);
        R.DrawGUITextBorderedOffset(Text, 2, Y + 2,
                                    1000, 1000,
                                    C1,
                                    C2,
                                    Type,
                                    (Type != FontType.BlackNormal),
                                    2);
        Y += size.Height;
        if (size.Width > LastMaxXInner)
            LastMaxXInner = size.Width;
    }

}
