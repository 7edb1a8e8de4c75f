/*
 * A singleton editor window that shows every adventure as a button with its title and icon.
 * Picking one makes it the current adventure and switches the game into adventure editor mode. A
 * Back button returns to the editors menu. The button list is rebuilt from GameAdventure each time
 * the window is about to show.
 */
using UnityEngine;

public class AdventureEditorMenu : AbstractZenmevelWindow {

	public static AdventureEditorMenu Instance = new AdventureEditorMenu();

	private ZenmevelButtonSet< GameAdventure > adventureButtonSet = null;

	private AdventureEditorMenu() {
		
	}

	protected override void SubclassInit() {
		this.AddLabel( 190, 20, Language.Current.GetValue( "AdventurePaletteH" ) );
		this.AddButton( 190, 26, Language.Current.GetValue( "Back" ), delegate {
			ZenmevelGUIManager.Instance.HideAllWindows();
			ZenmevelGUIManager.Instance.ShowWindow( EditorsMenu.Instance );
		} );
		// The click handler ignores null items and does not read the double-click or right-click
		// flags, so any click opens the adventure.
		this.adventureButtonSet = this.AddButtonSet< GameAdventure >( 190, 336, 56, null, delegate(GameAdventure item, bool IsDoubleClick, bool IsRightClick) {
			if ( item != null ) {
				Game.Instance.SetCurrentAdventureAndState( item, null, false );
				Game.Instance.GameMode = GameMode.AdventureEditor;
			}
		}, delegate(GameAdventure item) {
			GUIContent nextFreeGUIContent;
			// An item with a null or empty title gets the shared blank content and no icon.
			if ( item.AdventureTitle != null && item.AdventureTitle != "" ) {
				nextFreeGUIContent = ZenmevelGUIManager.Instance.GetNextFreeGUIContent( item.AdventureTitle );
			} else {
				return ZenmevelGUIManager.BlankContent;
			}
			if ( item.Icon != null ) {
				// An icon that has not loaded is queued, and the title shows alone; the image is
				// attached only on a call after its texture exists.
				if ( item.Icon.Texture == null ) {
					item.Icon.QueueForLoading();
				} else {
					nextFreeGUIContent.image = item.Icon.Texture;
				}
			}
			return nextFreeGUIContent;
		} );
		this.SetFromControls();
		this.CenterWindow();
	}

	protected override void SubclassPreShow() {
		// The list is reset before it is handed to the button set, so the buttons match the
		// adventure list as it stands at each showing.
		GameAdventure.ResetAdventuresList();
		this.adventureButtonSet.SetItems( GameAdventure.AdventureList );
	}
}
