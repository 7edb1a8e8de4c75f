/*
 * Singleton window that sets its toolbar title from the language table once during init, and on
 * every show clears its content, re-sizes itself and centres.
 */
using Zenmevel.Universal;
using UnityEngine;
public class UpdaterLaunchWindow : AbstractZenmevelWindow
{
    private UpdaterLaunchWindow()
    {

    }

    static public UpdaterLaunchWindow Instance = new UpdaterLaunchWindow();
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue( "UpdateLaunchWindowH" );
    }

    protected override void SubclassPreShow()
    {
        // Content is cleared first so the size that SetFromControls computes reflects the emptied
        // window.
        this.ClearAndResetWindowContent();

        this.SetFromControls();
        this.CenterWindow();
    }






}
