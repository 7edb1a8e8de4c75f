/*
 * Full-screen page display for narrative scenes, shown whenever NarrativeSceneHandler reports an
 * active scene. Page 0 of World.Instance.QueuedNarrativePages is the current page.
 * SubclassPreRender sizes the window and sets the button text to hurry, next or OK, depending on
 * whether the page has finished drawing and whether more pages are queued. It also pins the button
 * and the opt-out toggle to the page's text area. DoOKButtonClickBehavior either reveals the whole
 * page or asks the handler to advance.
 */
using System;
using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using UnityEngine;

public class NarrativeWindow : AbstractZenmevelWindow
{
    private NarrativeWindow()
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ToolbarTextCharacterSize = 14f;
        this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
        this.ShouldDrawUnderlyingBox = false;
        this.ShowEvenDuringCutscene = true;
        this.IsPaletteStyleWindow = true;
    }
    public static NarrativeWindow Instance = new NarrativeWindow();
    
    public ZenmevelButton OKButton;
    public ZenmevelToggle OptOutToggle;

    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        // The button text starts blank. SubclassPreRender sets it every frame, and the text is
        // raised 12 inside the button.
        this.OKButton = this.AddButton( 100, 26, string.Empty, BitmapFontType.EarthADGradient, delegate( bool _ignored )
            {
                this.DoOKButtonClickBehavior();
            } );
        this.OKButton.TextOffset.Y -= 12;
        // Flips the stored opt-out for the current page's type instead of using NewValue, and
        // saves settings on every change. With no page queued it returns false and changes
        // nothing.
        this.OptOutToggle = this.AddToggle( 200, 26, string.Empty,
                                            delegate( bool NewValue ) //newValue is actually ignored
            {
                if ( World.Instance.QueuedNarrativePages.Count <= 0 )
                {
                    return false;
                }
                // Example: if that type's status is false, one click makes it true and the next
                // makes it false again.
                Game.Instance.GameSettings.OptOutStatuses[ (int)World.Instance.QueuedNarrativePages[0].OptOutType ] = !Game.Instance.GameSettings.OptOutStatuses[ (int)World.Instance.QueuedNarrativePages[0].OptOutType ];
                Game.Instance.GameSettings.SaveToDisk();
                return true;
            } );
        this.OptOutToggle.FontType = BitmapFontType.EarthADGradient;
    }

    public override void PerformPreGUILogic()
    {
        // Visibility follows the scene handler alone, checked every frame.
        this.ShouldBeDrawnNextGUIFrame = NarrativeSceneHandler.GetIsActive();
    }
    
    protected override bool SubclassPreRender()
    {
        // Returns before any layout when no page is queued, since everything below reads page 0.
        if ( World.Instance.QueuedNarrativePages.Count <= 0 )
        {
            return false;
        }
        this.SetX( 20 );
        this.SetY( 20 );
        this.SetWidth( Game.Instance.ActualWidth - 40 );
        this.SetHeight( Game.Instance.ActualHeight - 40 );
        this.CenterWindow();

        // The toggle appears only for pages that carry an opt-out type, and then shows that page's
        // OptOutString.
        this.OptOutToggle.IsVisible = this.OptOutToggle.IsEnabled = !( World.Instance.QueuedNarrativePages[0].OptOutType == OptOutType.None );
        if ( this.OptOutToggle.IsVisible )
            this.OptOutToggle.SetLabelText( World.Instance.QueuedNarrativePages[0].OptOutString );

        // A page still drawing its text offers to hurry. A finished page offers Next while more
        // pages are queued, and OK on the last one.
        if ( !World.Instance.QueuedNarrativePages[ 0 ].DrewFullTextLastFrame )
            this.OKButton.SetText( Language.Current.GetValue( "HurryUp" ) );
        else if ( World.Instance.QueuedNarrativePages.Count > 1 )
            this.OKButton.SetText( Language.Current.GetValue( "Next" ) );
        else
            this.OKButton.SetText( Language.Current.GetValue( "OK" ) );

        // The text area's Y is measured from the bottom, so it is flipped against the screen
        // height. Example: screen 720, area X 50, width 600, Y 100 gives a corner at 640, 625. A
        // 100x26 button then lands at 536, 595.
        ZenmevelRectangle textAreaFromBottom = World.Instance.QueuedNarrativePages[ 0 ].TextAreaWithXYFromBottomLeft;
        int bottomRightX = textAreaFromBottom.X + textAreaFromBottom.Width;
        int bottomRightY = Game.Instance.ActualHeight - textAreaFromBottom.Y;
        bottomRightX -= 10;
        bottomRightY += 5;
        this.OKButton.childBounds.x = bottomRightX - this.OKButton.childBounds.width - 4;
        this.OKButton.childBounds.y = bottomRightY - this.OKButton.childBounds.height - 4;
        // The toggle sits 50 left of the button and 3 lower, so it moves with the button.
        this.OptOutToggle.childBounds.x = this.OKButton.childBounds.x - this.OptOutToggle.childBounds.width-50;
        this.OptOutToggle.childBounds.y = this.OKButton.childBounds.y + 3;
        return base.SubclassPreRender();
    }

    public void DoOKButtonClickBehavior()
    {
        if ( World.Instance.QueuedNarrativePages.Count <= 0 )
            return;

        // The first click on an unfinished page shows all its characters. Only a click on a fully
        // drawn page advances.
        if ( !World.Instance.QueuedNarrativePages[ 0 ].DrewFullTextLastFrame )
            World.Instance.QueuedNarrativePages[ 0 ].NumberOfCharactersToShow = World.Instance.QueuedNarrativePages[ 0 ].Text.Length;
        else
            NarrativeSceneHandler.AdvanceToNextPage();
    }

    private static ZenmevelToggleChangedDelegate optOutToggleChangedDelegate;
}
