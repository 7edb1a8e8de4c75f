/*
 * Level-editor window that edits how often each block color and each special block type appears on
 * the current board. Textboxes are built once in SubclassInit, filled from the board's frequency
 * arrays in SubclassPreShow, and written back on Save, which first creates either array if it is
 * null. Each box accepts integers up to 1000 minus the sum of all other boxes, which keeps the
 * total across both groups within 1000 as long as each edit respects it. Color boxes also get a
 * minimum that keeps at least one counted color above zero.
 */
using System;

public class LevelProperties_SpecialFrequencies : AbstractZenmevelWindow
{
    public static LevelProperties_SpecialFrequencies Instance = new LevelProperties_SpecialFrequencies();

    /// <summary>
    /// Indexed by special block ordinal minus one, so the box for type t sits at [(int)t - 1].
    /// </summary>
    private ZenmevelTextbox[] SpecialTypeFrequencyTextboxes = null;
    /// <summary>
    /// One box for each of the first nine entries of BlockColor.AllColors, at the same index.
    /// </summary>
    private ZenmevelTextbox[] ColorFrequencyTextboxes = null;

    private LevelProperties_SpecialFrequencies()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("EditBoardSpecialFrequenciesH");
        this.CountsAsMainMenuWindow = false;
        SetSize(760, 475); // NOTE: This takes up a huge proportion of the screen on 800x600

        BeginVerticallyScrollableArea(0, 25, 750, 350, 778);

        AddLabel(180, 40, Language.Current.GetValue("EditBoardSpecialFrequencies_ToolTip2"));
        //Color Frequencies
        ColorFrequencyTextboxes = new ZenmevelTextbox[9];
        // Every color box gets the shared min and max delegates, which find the box by reference
        // to work out its bounds.
        for (int i = 0; i < ColorFrequencyTextboxes.Length; i++)
        {
            BlockColor Color = BlockColor.AllColors[i];
            BeginRow();
            AddLabel(140, 26, Color.ColorName(ColorContext.Normal));
            ColorFrequencyTextboxes[i] = this.AddTextbox(50, 26, "0");
            ColorFrequencyTextboxes[i].ValidationType = ZenmevelTextboxValidationType.INTEGER;
            ColorFrequencyTextboxes[i].MinimumValueDelegate = GetMinValueForTextbox;
            ColorFrequencyTextboxes[i].MaximumValueDelegate = GetMaxValueForTextbox;
            EndRow();
        }

        EndLayoutColumnAndStartAnother();
        AddLabel(20, 20, "");
        EndLayoutColumnAndStartAnother();

        AddLabel(180, 40, Language.Current.GetValue("EditBoardSpecialFrequencies_ToolTip"));
        //Special Types Frequencies
        //There are 49 types
        this.SpecialTypeFrequencyTextboxes = new ZenmevelTextbox[49];
        // The special types are split into two columns. This loop takes every second type starting
        // at Glass, and the later loop takes every second type starting at Stone. Save and
        // SubclassPreShow read a box for every type from Glass to Length, so the two loops
        // together must create all of them.
        for (SpecialBlockType i = SpecialBlockType.Glass;
            i < SpecialBlockType.Length;
            i += 2)
        {
            this.AddSpecialBlockFrequencyControl(i);
        }

        EndLayoutColumnAndStartAnother();
        AddLabel(20, 20, "");
        EndLayoutColumnAndStartAnother();

        for (SpecialBlockType i = SpecialBlockType.Stone;
            i < SpecialBlockType.Length;
            i += 2)
        {
            this.AddSpecialBlockFrequencyControl(i);
        }

        EndVerticallyScrollableArea();

        //At the end
        AddLabel(20, 30, "");
        // Clearing drops only the special type frequencies. Color frequencies are left as they
        // are, and the window closes without saving the textboxes.
        AddButton(140, 26, Language.Current.GetValue("EditBoardClearSpecialFrequencies"), delegate
        {
            Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies = null;
            ZenmevelGUIManager.Instance.HideAllWindows();
        });

        BeginRow();
        AddButton(70, 26, Language.Current.GetValue("Back"), delegate
        {
            ZenmevelGUIManager.Instance.HideAllWindows();
        });

        AddButton(70, 26, Language.Current.GetValue("Save"), delegate
        {
            // A board with no frequency arrays gets new zeroed ones before the textbox values are
            // copied in.
            if (Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies == null)
                Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies = new int[(int)SpecialBlockType.Length];
            if (Game.Instance.CurrentGameBoard.ColorFrequencies == null)
                Game.Instance.CurrentGameBoard.ColorFrequencies = new int[9];

            for (SpecialBlockType i = SpecialBlockType.Glass;
               i < SpecialBlockType.Length;
               i++)
            {
                // The box index is one less than the ordinal, while the board array is indexed by
                // the ordinal itself and sized by Length.
                ZenmevelTextbox Field = SpecialTypeFrequencyTextboxes[(int)i - 1];
                // Convert.ToInt32 throws a FormatException if a box holds text that is not an
                // integer.
                int Frequency = Convert.ToInt32(Field.GetText());
                Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies[(int)i] = Frequency;
            }
            for (int i = 0; i < ColorFrequencyTextboxes.Length; i++)
            {
                ZenmevelTextbox Field = ColorFrequencyTextboxes[i];
                int Frequency = Convert.ToInt32(Field.GetText());
                Game.Instance.CurrentGameBoard.ColorFrequencies[i] = Frequency;
            }
            ZenmevelGUIManager.Instance.HideAllWindows();
        });
        EndRow();

        CenterWindow();
    }

    private void AddSpecialBlockFrequencyControl(SpecialBlockType i)
    {
        BeginRow();
        AddLabel(180, 26, Language.Current.GetValue("SBT_" + i.ToString()));
        SpecialTypeFrequencyTextboxes[((int)i) - 1] = this.AddTextbox(50, 26, "0");
        SpecialTypeFrequencyTextboxes[((int)i) - 1].ValidationType = ZenmevelTextboxValidationType.INTEGER;
        // Special type boxes have a fixed minimum of 0; only color boxes use
        // GetMinValueForTextbox.
        SpecialTypeFrequencyTextboxes[((int)i) - 1].MinimumValueDelegate = delegate(ZenmevelTextbox control) { return 0; };
        SpecialTypeFrequencyTextboxes[((int)i) - 1].MaximumValueDelegate = GetMaxValueForTextbox;
        EndRow();
    }

    protected override void SubclassPreShow()
    {
        // With no board loaded, the boxes keep whatever they last showed.
        if (Game.Instance.CurrentGameBoard == null) return;

        for (SpecialBlockType i = SpecialBlockType.Glass;
            i < SpecialBlockType.Length;
            i++)
        {
            ZenmevelTextbox Field = SpecialTypeFrequencyTextboxes[(int)i - 1];
            if (Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies == null)
                Field.SetText("0");
            else
                Field.SetText(Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies[(int)i].ToString());
        }
        for (int i = 0; i < ColorFrequencyTextboxes.Length; i++)
        {
            ZenmevelTextbox Field = ColorFrequencyTextboxes[i];
            // When the board has no color frequencies, colors 1 through 6 get 166 each only if the
            // special frequencies are also missing. That gives 6 × 166 = 996, which stays within
            // the 1000 cap. Every other color shows 0.
            if (Game.Instance.CurrentGameBoard.ColorFrequencies == null)
            {
                //There are no frequency settings, because we're a campaign board
                //For now, let's just have some type of color
                if (Game.Instance.CurrentGameBoard.SpecialBlockTypeFrequencies == null && i > 0 && i <= 6)
                    Field.SetText((166).ToString());//Equal coverage ratio
                else
                    Field.SetText("0");
            }
            else
                Field.SetText(Game.Instance.CurrentGameBoard.ColorFrequencies[i].ToString());
        }

    }

    /// <summary>
    /// A special type box gets a minimum of 0. A color box gets 1 when every other counted color
    /// box sums to zero, so the counted colors can't all be zero. Which colors count depends on
    /// SunAndMoon: without it, indices below 6 are summed; with it, indices 7 and 8 are summed;
    /// index 6 is never summed. For example, without SunAndMoon, editing box 2 while boxes 0, 1, 3,
    /// 4 and 5 all read 0 gives a minimum of 1.
    /// </summary>
    private int GetMinValueForTextbox(ZenmevelTextbox control)
    {
        //Always 0 outside of colors
        for (int i = 0; i < SpecialTypeFrequencyTextboxes.Length; i++)
        {
            ZenmevelTextbox Box = SpecialTypeFrequencyTextboxes[i];
            if (Box == control)
                return 0;
        }

        //Colors
        int Counter = 0;
        for (int i = 0; i < ColorFrequencyTextboxes.Length; i++)
        {
            ZenmevelTextbox Box = ColorFrequencyTextboxes[i];
            // The box being edited returns 0 at once when it is index 0, index 6, or in the group
            // that SunAndMoon switches off. Otherwise the loop skips it and keeps summing the
            // other boxes.
            if (Box == control)
            {
                //For the control being passed, only allow 0 if enabled for that control
                if (i == 0)
                    return 0;
                else if (i < 6)
                {
                    if (Game.Instance.CurrentGameBoard.GameStyles.Contains(GameStyle.SunAndMoon))
                        return 0;
                }
                else if (i == 7 || i == 8)
                {
                    if (!Game.Instance.CurrentGameBoard.GameStyles.Contains(GameStyle.SunAndMoon))
                        return 0;
                }
                else//Should always return 0 for disabled controls
                    return 0;
                continue;
            }
            else
            {
                //For other controls, cumulate sum
                if (i < 6)
                {
                    if (!Game.Instance.CurrentGameBoard.GameStyles.Contains(GameStyle.SunAndMoon))
                        Counter += Convert.ToInt32(Box.GetText());
                }
                else if (i == 7 || i == 8)
                {
                    if (Game.Instance.CurrentGameBoard.GameStyles.Contains(GameStyle.SunAndMoon))
                        Counter += Convert.ToInt32(Box.GetText());
                }
                else//Should always return 0 for disabled controls
                    continue;
            }
        }

        if (Counter == 0)
            return 1;
        return 0;
    }

    /// <summary>
    /// Returns 1000 minus the sum of every other box in both groups. For example, if the others
    /// total 850, this box may hold at most 150. The result is negative when the others already
    /// exceed 1000.
    /// </summary>
    private int GetMaxValueForTextbox(ZenmevelTextbox control)
    {
        //number - (sum of all other textboxes)
        int Counter = 0;
        for (int i = 0; i < SpecialTypeFrequencyTextboxes.Length; i++)
        {
            ZenmevelTextbox Box = SpecialTypeFrequencyTextboxes[i];
            if (Box == control)
                continue;
            else
                Counter += Convert.ToInt32(Box.GetText());
        }

        for (int i = 0; i < ColorFrequencyTextboxes.Length; i++)
        {
            ZenmevelTextbox Box = ColorFrequencyTextboxes[i];
            if (Box == control)
                continue;
            else
                Counter += Convert.ToInt32(Box.GetText());
        }

        return 1000 - Counter;
    }
}
