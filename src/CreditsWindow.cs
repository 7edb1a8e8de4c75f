/*
 * Shows a fixed-size, centered credits panel with three text columns: static lists on the left and
 * in the center, and a right column that scrolls upward. Each list is built the first time it is
 * drawn, from localized headings and literal lines, and is then reused. Show resets the scroll
 * offset. SubclassUpdateNonSim advances the offset by game delta time while the window is drawn,
 * and SubclassCustomRender draws the three columns each frame. The window takes no mouse input, so
 * the shown way to close it is the key bound to OpenMenuSlashCancel.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreditsWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The single shared instance. The private constructor stops other code from creating more, so
    /// every caller of Instance shares the same scroll offset and cached lists.
    /// </summary>
    public static CreditsWindow Instance = new CreditsWindow();

    /// <summary>
    /// Scroll speed, in screen units per second of game time. Lines are spaced 20 units apart, so
    /// at 10 each line moves up one slot every two seconds.
    /// </summary>
    private const float storyScrollProgressStepPerSecond = 10;

    private CreditsWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
        // With mouse input off, closing goes through CustomHandleKeyboard.
        this.CanReceiveMouseInput = false;
    }

    /// <summary>
    /// How far the right column has scrolled upward, in screen units. Show sets it to 0 and
    /// SubclassUpdateNonSim increases it.
    /// </summary>
    private float storyScrollProgress;

    /// <summary>
    /// PopulateAlphaTesters appends to this list. It is called only while scrollingStringsRight is
    /// still null, so the names are added once.
    /// </summary>
    private List<string> alphaTesterStrings = new List<string>();

    /// <summary>
    /// These column caches are null until their Get method first runs. After that, the same list
    /// and the localized text looked up at that moment are reused on every draw.
    /// </summary>
    private List<string> stringsLeft;

    private List<string> stringsCenter;

    private List<string> scrollingStringsRight;

    private static readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    protected override void SubclassReinitializeForNewGame()
    {

    }

    protected override void SubclassInit()
    {
        // The 1000 by 700 size holds columns placed at x offsets 40, 300 and 684 from the window's
        // left edge.
        this.SetWidth(1000);
        this.SetHeight(700);
    }

    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        // Hides the window, then runs the base ReinitializeForNewGame path. The
        // SubclassReinitializeForNewGame override in this class does nothing.
        this.ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // Centering runs before each render; the base class then decides whether rendering goes
        // on.
        this.CenterWindow();
        return base.SubclassPreRender();
    }

    public void Show()
    {
        // Init runs only the first time Show finds the window uninitialized, so the size is set
        // once.
        if (!this.HasInitialized)
        {
            this.Init();
        }

        // Every Show restarts the scroll, so the right column begins again from the bottom of its
        // band.
        this.storyScrollProgress = 0f;
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    public override void SubclassUpdateNonSim(bool ShouldBeDrawnNextGUIFrame)
    {
        // Progress does not advance while the window is hidden, so it counts only time on screen.
        if (!ShouldBeDrawnNextGUIFrame)
        {
            return;
        }

        // Example: a 0.5 s frame adds 5 units. Nothing stops the growth, so once every line has
        // passed the top of the band, the right column draws nothing.
        this.storyScrollProgress += World.Instance.GetGameDeltaTime(false) * storyScrollProgressStepPerSecond;
    }

    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
    }

    #region Keyboard Handling

    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        switch (Bind)
        {
            // The menu/cancel key closes the window and reports the key as handled. Every other
            // bind returns false.
            case KeyBind.OpenMenuSlashCancel:
                this.Close();
                return true;
        }
        return false;
    }
    #endregion Keyboard Handling
    
    public override bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R )
    {
        return false;
    }
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
    }
    
    protected override void SubclassCustomRender( UnityRenderer R )
    {
        this.DrawLeft( R );
        this.DrawCenter( R );
        this.DrawRight( R );
    }

    public void DrawLeft( UnityRenderer R )
    {
        // Lines start 80 units below the window top and 40 units right of its left edge, 20 units
        // apart, with no clipping or fading. The 22 entries end at 80 + 21*20 = 500 units down,
        // inside the 700-unit height.
        List<string> stringsToDraw = GetStringsLeft();
        float topStandardYLimit = windowBoxBounds.y;
        float currentStandardY = topStandardYLimit + 80f;
        for ( int i = 0; i < stringsToDraw.Count; i++ )
        {
            float relativeY = currentStandardY - topStandardYLimit;
            Color c = ColorMath.White;
            float xOffset = 0 + (0f);
            int finalX = (int)(xOffset );
            int finalY = (int)(currentStandardY);
            R.DrawSpriteText( stringsToDraw[i], Mathf.RoundToInt( windowBoxBounds.x ) + finalX + 40, finalY, 15f, c, BitmapFontType.ZektonColoredSmall, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

            currentStandardY += 20;
        }
    }

    public void DrawCenter( UnityRenderer R )
    {
        // Same layout as the left column, but 300 units from the left edge. Its 19 entries end at
        // 80 + 18*20 = 440 units down.
        List<string> stringsToDraw = GetStringsCenter();
        float topStandardYLimit = windowBoxBounds.y + 80f;
        float currentStandardY = topStandardYLimit;
        for ( int i = 0; i < stringsToDraw.Count; i++ )
        {
            float relativeY = currentStandardY - topStandardYLimit;
            
            Color c = ColorMath.White;
            float xOffset = 0 + (0f);
            int finalX = (int)(xOffset );
            int finalY = (int)(currentStandardY);
            R.DrawSpriteText( stringsToDraw[i], Mathf.RoundToInt( windowBoxBounds.x ) + finalX + 300, finalY, 15f, c, BitmapFontType.ZektonColoredSmall, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

            currentStandardY += 20;
        }
    }

    public void DrawRight( UnityRenderer R )
    {
        List<string> stringsToDraw = GetScrollingStringsRight();
        // Lines are drawn only inside a 500-unit band running from 30 to 530 units below the
        // window top.
        float topStandardYLimit = windowBoxBounds.y + 30f;
        float bottomStandardYLimit = windowBoxBounds.y + 30f + 500f;
        // The first line starts 20 units above the band's bottom and rises by storyScrollProgress.
        // At progress 0 it sits at y+510; at progress 50 it sits at y+460.
        float currentStandardY = bottomStandardYLimit - storyScrollProgress - 20;

        float xBase = windowBoxBounds.x + 684f;
        for ( int i = 0; i < stringsToDraw.Count; i++ )
        {
            float relativeTop = currentStandardY - topStandardYLimit;
            float relativeBottom = bottomStandardYLimit - currentStandardY;
            // smaller is the line's distance to the nearer edge of the band. A value of zero or
            // less means the line is outside the band and is skipped.
            float smaller = relativeTop > relativeBottom ? relativeBottom : relativeTop;
            if ( smaller > 0f )
            {
                Color c;
                // Lines within 40 units of either edge fade linearly. Example: at progress 0 the
                // first line is 20 units from the bottom, so its alpha is 20/40 = 0.5. At progress
                // 50 it is 70 units away and fully white.
                if ( smaller < 40f )
                    c = ColorMath.FromAlphaAndColor( 
                        ColorMath.White,
                        (smaller/40f) );
                else
                    c = ColorMath.White;
                float xOffset = 0 + (0f);
                int finalX = (int) (xBase + xOffset);
                int finalY = (int) (currentStandardY);
                R.DrawSpriteText( stringsToDraw[i], finalX, finalY, 15f, c, 
                    BitmapFontType.ZektonColoredSmall, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );

            }

            // The step is taken for skipped lines too, so the spacing stays fixed whether or not a
            // line is visible.
            currentStandardY += 20;
        }
    }

    private List<string> GetStringsLeft()
    {
        if ( this.stringsLeft == null)
        {
            // The localized headings are fetched only when this list is first built.
            this.stringsLeft = new List<string>()
            {
                Language.Current.GetValue("Intro_creditsDesign"),
                "Alex R. Morgan",
                "Sam Carter",
                " ",
                Language.Current.GetValue("Intro_creditsProgramming"),
                "Jordan Blake",
                " ",
                Language.Current.GetValue("Intro_creditsMusicAndSound"),
                "Luis Moreno",
                " ",
                Language.Current.GetValue("Intro_creditsArtDirector"),
                "Dana \"Sky\" Hill",
                " ",
                Language.Current.GetValue("Intro_creditsArtwork"),
                "Dana \"Sky\" Hill",
                "Maria T Olsen",
                " ",
                Language.Current.GetValue("Intro_creditsWriting"),
                "Alex R. Morgan",
                "Peter Nolan",
                " ",
                Language.Current.GetValue("Intro_copyright"),
            };
        }

        return this.stringsLeft;
    }

    private List<string> GetStringsCenter()
    {
        if (this.stringsCenter == null)
        {
            this.stringsCenter = new List<string>()
            {
                Language.Current.GetValue("Intro_creditsMarketing"),
                "Peter Nolan",
                " ",
                Language.Current.GetValue("Intro_creditsTrailer"),
                "Brian Foster",
                " ",
                Language.Current.GetValue("Intro_creditsQALead"),
                "Sam Carter",
                " ",
                Language.Current.GetValue("Intro_creditsVoiceActing"),
                "Greg Turner",
                " ",
                Language.Current.GetValue("Intro_creditsSpecialThanks"),
                "Laura Quinn",
                "Ethan Reed",
                "Ivy Hale",
                "Beth Cole",
                "The Unity 3D Team",
                "Michael Lidgren (Networking Library)",
            };
        }

        return this.stringsCenter;
    }

    private List<string> GetScrollingStringsRight()
    {
        if (this.scrollingStringsRight == null)
        {
            this.scrollingStringsRight = new List<string>()
            {
                Language.Current.GetValue("Intro_creditsAlphaTest"),
            };

            this.PopulateAlphaTesters();
            for ( int i = 0; i < this.alphaTesterStrings.Count; i++ )
                scrollingStringsRight.Add( this.alphaTesterStrings[i] );

            scrollingStringsRight.Add( " " );
            string special = Language.Current.GetValue("Intro_creditsSpecial");
            // If the special text has no characters, neither it nor the blank line after it is
            // added; the blank lines on either side of that slot are still added.
            if ( special.Length > 0 )
            {
                scrollingStringsRight.Add( special );
                scrollingStringsRight.Add( " " );
            }
            scrollingStringsRight.Add( " " );

            scrollingStringsRight.Add(Language.Current.GetValue("Intro_copyright"));
            scrollingStringsRight.Add(Language.Current.GetValue("Intro_creditsEnd"));

        }

        return this.scrollingStringsRight;
    }

    private void PopulateAlphaTesters()
    {
        this.alphaTesterStrings.Add("Nightowl");
        this.alphaTesterStrings.Add("Quasar");
        this.alphaTesterStrings.Add("Redfern");
        this.alphaTesterStrings.Add("Pebble");
        this.alphaTesterStrings.Add("tinman77");
        this.alphaTesterStrings.Add("Silent Drift");
        this.alphaTesterStrings.Add("MarbleheadQ");
        this.alphaTesterStrings.Add("Copperleaf");
        this.alphaTesterStrings.Add("KnightOfOats");
        this.alphaTesterStrings.Add("zephyrine");
        this.alphaTesterStrings.Add("Ollo");
        this.alphaTesterStrings.Add("Bramble");
        this.alphaTesterStrings.Add("quillpen");
        this.alphaTesterStrings.Add("vantorel");
        this.alphaTesterStrings.Add("Doctor Kettle42");
        this.alphaTesterStrings.Add("harbor912");
        this.alphaTesterStrings.Add("snowmelt");
        this.alphaTesterStrings.Add("LanternFolk");

        //randomize it more
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
        Configuration.Randomize(this.alphaTesterStrings, Configuration.PermanentRandom);
    }
}
