/*
 * A single shared developer palette window whose two buttons show the ghost-mode and
 * internal-numbers settings as On or Off. Show marks the window for drawing only outside the
 * starting menu and only in developer mode. Close clears that mark. Before each render, the button
 * captions are rebuilt from World.Instance and Game.Instance, so they always mirror the live
 * flags.
 */
using System.Linq.Expressions;
using UnityEngine;
using Ionic.Zlib;
using Ionic.Zip;
using Lidgren.Network;

public class DeveloperHijinksWindow : AbstractZenmevelWindow {
    /// <summary>
    /// The constructor is private, so this field is the only instance.
    /// </summary>
    public static DeveloperHijinksWindow Instance = new DeveloperHijinksWindow();

    public ZenmevelButton ghostModeButton;
    public ZenmevelButton toggleShowInternalNumbersButton;
    
    private DeveloperHijinksWindow() {
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;

    }
    protected override void SubclassReinitializeForNewGame() {
    }
    protected override void SubclassInit() {
    }
    protected override bool SubclassPreRender() {
        
        // The captions are rebuilt on every frame rather than when a setting changes, so a flag
        // toggled elsewhere still shows correctly.
        this.ghostModeButton.SetText(World.Instance.GhostMode ? "Ghost Mode:On" : "Ghost Mode:Off");
        this.toggleShowInternalNumbersButton.SetText(Game.Instance.ShowInternalNumbers ? "Show Internal Numbers: On" : "Show Internal Numbers: Off");
        
        return base.SubclassPreRender();
    }

    public void Show() {
        if (Game.Instance.RunStatus == RunStatus.GameStart )
            return; //nothing to show while in the menu


        if (Game.Instance.IsDeveloperMode == false)
            return; //in case someone hits it when they shouldn't

        
        // Drawing is requested for the next GUI frame only; nothing else is done here.
        this.ShouldBeDrawnNextGUIFrame = true;
    }
    public void Close() {
            this.ShouldBeDrawnNextGUIFrame = false;
    }
}
