using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Settings Menu lets the player set a number of in-game configuration and graphical settings.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
  public static SettingsMenu Instance = new SettingsMenu();

  private SettingsMenu()
  {
    this.AllowsDragging = false;
    this.SuppressesGameHUD = true;
    this.AllowsKeyboardNavigation = false;
  }

  /// <summary>
  /// Values double as indexes into tabButtons; Length must stay last and equal the number of tabs.
  /// </summary>
  private enum SettingsWindowTab : int
  {
    Game = 0,
    Graphics = 1,
    Audio = 2,
    Extras = 3,

    Length = 4  //force break
  }
  private const SettingsWindowTab DEFAULT_TAB = SettingsWindowTab.Game;
  private SettingsWindowTab currentTab;
  private SettingsWindowTab tabCurrentlyAddingControlsTo;
  private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];

  // controls
  private ZenmevelTextbox gameDataDirectoryTextbox;

  private ZenmevelToggle useGameWindowSizeToggle;
  private ZenmevelTextbox gameWindowWidthTextbox;
  private ZenmevelTextbox gameWindowHeightTextbox;

  private ZenmevelToggle isFullscreenToggle;
  private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown;
  private ScreenResolutionData currentlySelectedFullscreenResolutionData;
  private ZenmevelHorizontalSlider<int> fullscreenRefreshSlider;

  private ZenmevelHorizontalSlider<float> battleSpeedSlider;

  private ZenmevelToggle useVSyncToggle;
  private ZenmevelToggle disableFogToggle;
  private ZenmevelToggle DisableContrailsToggle;
  private ZenmevelToggle disableAdditiveBlendingToggle;
  private ZenmevelToggle disableExplosionsToggle;
  private ZenmevelToggle enableSlightlyFurtherBattleZoomToggle;
  private ZenmevelToggle destroyMaterialsBetweenFramesToggle, destroySpriteObjectsBetweenFramesToggle;
  private ZenmevelToggle showFPSInChatLogToggle;
  private ZenmevelToggle DarkenChatterScrollToggle;
  public ZenmevelHorizontalSlider<float> CombatBackgroundBrightnessSlider;

  private ZenmevelToggle chkShowBattlePopups;
  private ZenmevelToggle chkSuppressOneLineBootstrappingHints;

  private ZenmevelHorizontalSlider<int> musicVolumeSlider;
  private ZenmevelHorizontalSlider<int> ambientTrackVolumeSlider;
  private ZenmevelHorizontalSlider<int> voiceTrackVolumeSlider;
  private ZenmevelHorizontalSlider<int> soundVolumeSlider;
  private ZenmevelToggle disableMusicToggle;
  private ZenmevelToggle disableSoundToggle;
  private int StartingSoundVolume, StartingMusicVolume, StartingAmbientTrackVolume, StartingVoiceTrackVolume;

  private Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();

  protected override void SubclassReinitializeForNewGame()
  {
  }

  private void SwitchToTab( SettingsWindowTab NewTab, bool IsForPreShow )
  {
    // IsForPreShow forces a refresh even when the tab is unchanged, so styles and visibility are
    // re-applied on opening.
    if ( this.currentTab != NewTab || IsForPreShow )
    {
      // The old tab button is restored before currentTab changes; the order matters because both
      // use the same field.
      this.tabButtons[(int)currentTab].RevertTextColorToDefault();
      this.tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTab;
      this.currentTab = NewTab;
      this.tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
      this.tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTabHighlighted;
      this.HideAllTabSpecificElements();
      // Closes any open dropdown or active textbox so it does not stay floating over a hidden tab.
      ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
      this.ShowElementsForTab( currentTab );
    }
  }

  /// <summary>
  /// Initializes the internal collection of Controls for the given tab, allowing controls to be added to it with AddControlToCurrentTab.
  /// Must be called before calling AddControlToCurrentTab.
  /// </summary>
  private void StartAddingControlsToTab( SettingsWindowTab Tab )
  {
    this.tabCurrentlyAddingControlsTo = Tab;
    if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
      this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
    // Each tab gets its own alternate content inside a shared area, so tabs overlap rather than
    // stack.
    this.StartNewAlternateContentForUnionedArea();
  }

  /// <summary>
  /// Adds control to the internal list of controls attached to the current tab.
  /// </summary>
  private void AddControlToCurrentTab( AbstractZenmevelControl Control )
  {
    // Throws if StartAddingControlsToTab was never called for the current tab, because the list
    // would not exist.
    this.tabSpecificControls[ this.tabCurrentlyAddingControlsTo ].Add( Control );
  }

  private void HideAllTabSpecificElements()
  {
    foreach ( KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls )
      foreach ( AbstractZenmevelControl control in kvp.Value )
      {
        control.IsVisible = false;
      }
  }

  private void ShowElementsForTab( SettingsWindowTab Tab )
  {
    // Throws for a tab that never had controls added.
    List<AbstractZenmevelControl> controlsForTab = this.tabSpecificControls[ Tab ];
    foreach ( AbstractZenmevelControl control in controlsForTab )
      control.IsVisible = true;
  }

  /// <summary>
  /// Snapshot of the volumes before previewing, so cancelling can restore them.
  /// </summary>
  private void RememberStartingVolume()
  {
    GameSettings settings = Game.Instance.GameSettings;
    this.StartingSoundVolume = settings.SoundVolume;
    this.StartingMusicVolume = settings.MusicVolume;
    this.StartingAmbientTrackVolume = settings.AmbientTrackVolume;
    this.StartingVoiceTrackVolume = settings.VoiceTrackVolume;

  }

  private void RevertToStartingVolume()
  {
    Game.Instance.GameSettings.SoundVolume = this.StartingSoundVolume;
    Game.Instance.GameSettings.MusicVolume = this.StartingMusicVolume;
    Game.Instance.GameSettings.AmbientTrackVolume = this.StartingAmbientTrackVolume;
    Game.Instance.GameSettings.VoiceTrackVolume = this.StartingVoiceTrackVolume;
  }

  /// <summary>
  /// Writes the slider values into the live settings so changes are heard at once;
  /// RevertToStartingVolume undoes this.
  /// </summary>
  private void TemporarilyChangeRealVolume()
  {
    Game.Instance.GameSettings.SoundVolume = this.soundVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.AmbientTrackVolume = this.ambientTrackVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.VoiceTrackVolume = this.voiceTrackVolumeSlider.GetSelectedItem();
  }


  protected override void SubclassInit()
  {
  }

  /// <summary>
  /// Set by a sub-window returning here; consumed by the next PreShow (which keeps this window's
  /// state either way).
  /// </summary>
  public bool DoNotReinitializeOnNextPreShow;
  protected override void SubclassPreShow()
  {
    DoNotReinitializeOnNextPreShow = false;
  }

  protected override bool SubclassPreRender()
  {
    CenterWindow();

    return base.SubclassPreRender();
  }

  private readonly System.Collections.Generic.List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new System.Collections.Generic.List<AbstractZenmevelWindow>();
  /// <summary>
  /// Records the other visible windows before hiding them, so Close shows them again.
  /// </summary>
  public void ShowAndReturnToCurrentWindowWhenDone()
  {
    windowsVisibleOnLastShow.Clear();
    foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
      if ( window.IsVisible && window != this )
        windowsVisibleOnLastShow.Add( window );
    ZenmevelGUIManager.Instance.HideAllWindows();
    ZenmevelGUIManager.Instance.ShowWindow( this );
  }

  public void Close()
  {
    ShouldBeDrawnNextGUIFrame = false;
    foreach ( AbstractZenmevelWindow window in windowsVisibleOnLastShow )
      ZenmevelGUIManager.Instance.ShowWindow( window );
    windowsVisibleOnLastShow.Clear();
  }

  protected override bool CustomHandleKeyboard( KeyBind Bind )
  {
    // The menu/cancel key closes the window and is reported as handled.
    if (Bind == KeyBind.OpenMenuSlashCancel)
    {
      this.Close();
      return true;
    }
    return false;
  }

}
