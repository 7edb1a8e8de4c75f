/*
 * A full-screen help menu with buttons for an online wiki page, the game manual and a return to
 * the tutorials menu. The layout is recomputed on every render: the window refills the screen and
 * restacks its controls from the bottom right, above the bottom button row.
 */
using System.IO;
using UnityEngine;

public class OtherHelpMenu : AbstractZenmevelWindow
{
    public static OtherHelpMenu Instance = new OtherHelpMenu();

	private OtherHelpMenu()
	{
		this.AllowsTitleScreenWindowOpeningButtons = true;
	}

	protected override void SubclassInit()
	{
		this.AddLabel( 200, 20, Language.Current.GetValue( "OtherHelpMenuH" ), FontType.BlackSemiSmall );
		AddFreestandingButton( Language.Current.GetValue( "OtherHelpMenu_OnlineWiki" ), 2, ColorMath.FreeButtonOrange, delegate {
			// Opens the online wiki page through the engine.
			Application.OpenURL( "http://wiki.example/index.php?title=Tidalis" );
		} );
		AddFreestandingButton( Language.Current.GetValue( "OtherHelpMenu_GameManual" ), 2, ColorMath.FreeButtonOrange, delegate {
			// A vendor manual is tried first, then the standard manual; if neither exists an error
			// popup shows. Addresses and files open through the engine (the shell opens them).
			string MyDocs = Configuration.CurrentBaseDirectory + "TidalisVendorManual.pdf";
			if ( System.IO.File.Exists( MyDocs ) )
				Application.OpenURL( MyDocs );
			else 
			{
				MyDocs = Configuration.CurrentBaseDirectory + "TidalisManual.pdf";
				if ( System.IO.File.Exists( MyDocs ) )
					Application.OpenURL( MyDocs );
				else
					GameDisplay.Instance.ShowInternalPopup( Language.Current.GetValue( "Err_GeneralH" ), Language.Current.GetValue( "OtherHelpMenu_GameManualError" ) );
			}
		} );
		// The lambda ignores the click argument and calls ProcessClick_Back.
		this.AddFreestandingButton( Language.Current.GetValue( "Back" ), 3, ColorMath.RoyalBlue, new ZenmevelButtonClickDelegate( _ => ProcessClick_Back() ) );
		// Two empty labels follow the buttons and take part in the staggered layout like any other
		// control.
		AddLabel( 200, 60, "", FontType.BlackSemiSmall );
		AddLabel( 200, 60, "", FontType.BlackSemiSmall );
		
		// With no window background, only the controls themselves are drawn.
		this.IsWindowBackgroundDrawn = false;
		FillScreen();
	}
	
	protected override bool SubclassPreRender() {
		FillScreen();
		// Runs on every render, so the fill and placement follow the current screen size.
		StaggerControlsFromBottomBottomRight( GameDisplay.Instance.bottomButtonMinY, 600, 130, 45, 15, 200, 60, true, false, false );
		return true;
	}
	
    private void ProcessClick_Back()
    {
		ZenmevelGUIManager.Instance.HideAllWindows();
		// Back closes every window and opens the tutorials menu, whichever window led here.
		ZenmevelGUIManager.Instance.ShowWindow( TutorialsMenu.Instance );
	}
	
	protected override void SubclassPreShow() {
	}
}
