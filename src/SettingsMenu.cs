/*
 * Edits game, graphics, audio and extra settings in a tabbed window whose controls are built once,
 * then loaded from GameSettings and written back to it. SubclassInit adds one button per tab and
 * files each control under the tab being built, so a tab switch can hide every list and show one.
 * SubclassPreShow copies the settings into the controls and records the starting volumes.
 * ProcessClick_Save copies them back, saves to disk and applies the resolution. Moving a volume
 * slider changes the live volumes, and the Cancel button restores the recorded ones.
 */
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
  /// The values double as indexes into tabButtons, and Length sizes that array, so any new tab must
  /// come before Length.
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
  /// <summary>
  /// The tab whose list AddControlToCurrentTab appends to. StartAddingControlsToTab sets it.
  /// </summary>
  private SettingsWindowTab tabCurrentlyAddingControlsTo;
  private readonly ZenmevelButton[] tabButtons = new ZenmevelButton[(int)SettingsWindowTab.Length];

  // controls
  private ZenmevelTextbox gameDataDirectoryTextbox;

  private ZenmevelToggle useGameWindowSizeToggle;
  private ZenmevelTextbox gameWindowWidthTextbox;
  private ZenmevelTextbox gameWindowHeightTextbox;

  private ZenmevelToggle isFullscreenToggle;
  private ZenmevelSingleSelectDropdown<ScreenResolutionData> fullscreenResolutionDropdown;
  /// <summary>
  /// The dropdown's latest choice. It stays null when the saved fullscreen size matches no listed
  /// resolution, and then Save leaves the stored size unchanged.
  /// </summary>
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
  /// <summary>
  /// Volumes captured at PreShow, so that Cancel can undo slider previews.
  /// </summary>
  private int StartingSoundVolume, StartingMusicVolume, StartingAmbientTrackVolume, StartingVoiceTrackVolume;

  /// <summary>
  /// SubclassInit gives each tab of the enum a list here. ShowElementsForTab uses the indexer
  /// directly, so a tab without a list would throw KeyNotFoundException.
  /// </summary>
  private Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>> tabSpecificControls = new Dictionary<SettingsWindowTab, List<AbstractZenmevelControl>>();

  protected override void SubclassReinitializeForNewGame()
  {
  }

  private void SwitchToTab( SettingsWindowTab NewTab, bool IsForPreShow )
  {
    // IsForPreShow forces the restyle even when the tab is unchanged, so the highlight and
    // visibility are applied again on every showing.
    if ( this.currentTab != NewTab || IsForPreShow )
    {
      // The old tab's button is restyled before currentTab changes, so only one button stays
      // highlighted.
      this.tabButtons[(int)currentTab].RevertTextColorToDefault();
      this.tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTab;
      this.currentTab = NewTab;
      this.tabButtons[(int)currentTab].TextColor = ColorMath.Yellow;
      this.tabButtons[(int)currentTab].UnselectedStyle = Game.defMenuTabHighlighted;
      this.HideAllTabSpecificElements();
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
    // A second call for the same tab keeps the existing list instead of replacing it.
    if ( !this.tabSpecificControls.ContainsKey( this.tabCurrentlyAddingControlsTo ) )
      this.tabSpecificControls.Add( this.tabCurrentlyAddingControlsTo, new List<AbstractZenmevelControl>() );
    this.StartNewAlternateContentForUnionedArea();
  }

  /// <summary>
  /// Adds control to the internal list of controls attached to the current tab.
  /// </summary>
  private void AddControlToCurrentTab( AbstractZenmevelControl Control )
  {
    this.tabSpecificControls[ this.tabCurrentlyAddingControlsTo ].Add( Control );
  }

  private void HideAllTabSpecificElements()
  {
    // Hides the controls of every tab, not only those of the current one.
    foreach ( KeyValuePair<SettingsWindowTab, List<AbstractZenmevelControl>> kvp in this.tabSpecificControls )
      foreach ( AbstractZenmevelControl control in kvp.Value )
      {
        control.IsVisible = false;
      }
  }

  private void ShowElementsForTab( SettingsWindowTab Tab )
  {
    List<AbstractZenmevelControl> controlsForTab = this.tabSpecificControls[ Tab ];
    foreach ( AbstractZenmevelControl control in controlsForTab )
      control.IsVisible = true;
  }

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

  private void TemporarilyChangeRealVolume()
  {
    // Writes the slider positions straight into the live settings, so the new levels apply before
    // Save. RevertToStartingVolume undoes this.
    Game.Instance.GameSettings.SoundVolume = this.soundVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.MusicVolume = this.musicVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.AmbientTrackVolume = this.ambientTrackVolumeSlider.GetSelectedItem();
    Game.Instance.GameSettings.VoiceTrackVolume = this.voiceTrackVolumeSlider.GetSelectedItem();
  }


  // Each control of a tab is filed under it; labels read "Settings_" + the setting's name.
  private ZenmevelToggle TabToggle( string Key )
  {
    ZenmevelToggle toggle = AddToggle( 400, 20, Language.Current.GetValue( "Settings_" + Key ), null );
    AddControlToCurrentTab( toggle );
    return toggle;
  }

  private ZenmevelHorizontalSlider<T> TabSlider<T>( string Key, IEnumerable<T> Items, ZenmevelHorizontalSliderSelectionChangedDelegate<T> Changed )
  {
    // The slider's caption label is also filed under the tab, so it hides and shows together with
    // the slider.
    AddControlToCurrentTab( AddLabel( 400, 26, Language.Current.GetValue( "Settings_" + Key ) ) );
    ZenmevelHorizontalSlider<T> slider = AddHorizontalSlider<T>( 300, 20, 50, Items, Changed );
    AddControlToCurrentTab( slider );
    return slider;
  }

  /// <summary>
  /// Builds Count items from their index. For example, Steps(12, i =&gt; (i + 1) * 0.25f) gives
  /// 0.25, 0.5, and so on up to 3.0.
  /// </summary>
  private static List<T> Steps<T>( int Count, System.Func<int, T> Item )
  {
    List<T> items = new List<T>();
    for ( int i = 0; i < Count; i++ ) items.Add( Item( i ) );
    return items;
  }

  protected override void SubclassInit()
  {
    this.ToolbarText = Language.Current.GetValue( "Settings" );
    this.BeginRow();
    for ( SettingsWindowTab tab = 0; tab < SettingsWindowTab.Length; tab++ )
    {
      // A copy made on each pass, so every button's delegate captures its own tab instead of the
      // shared loop variable.
      SettingsWindowTab tabForDelegate = tab;
      // The caption key uses the enum name, for example "SettingsWindowTab_Graphics".
      this.tabButtons[(int)tab] = this.AddButton( 140, 26, Language.Current.GetValue( "SettingsWindowTab_" + tab ), delegate { this.SwitchToTab( tabForDelegate, false ); } );
      this.tabButtons[(int)tab].UnselectedStyle = Game.defMenuTab;
    }
    this.EndRow();
    this.EndLayoutHorizontalSectionAndStartAnother();
    this.BeginUnionedArea();

    this.StartAddingControlsToTab( SettingsWindowTab.Game );
    // Twelve battle speeds, from 0.25 to 3.0 in steps of 0.25.
    this.battleSpeedSlider = TabSlider( "BattleSpeed", Steps( 12, i => ( i + 1 ) * 0.25f ), null );
    this.chkShowBattlePopups = TabToggle( "ShowBattlePopups" );
    this.chkSuppressOneLineBootstrappingHints = TabToggle( "SuppressOneLineBootstrappingHints" );
    this.showFPSInChatLogToggle = TabToggle( "ShowFPSInChatLog" );
    this.DarkenChatterScrollToggle = TabToggle( "DarkenChatterScroll" );
    AddControlToCurrentTab( AddButton( 250, 26, Language.Current.GetValue( "Settings_KeyBindingsH" ), delegate {
      // The next PreShow skips reloading, so unsaved edits in the controls survive while the key
      // bindings menu is open.
      this.DoNotReinitializeOnNextPreShow = true;
      InputBindingsMenu.Instance.IsVisible = true;
    } ) );

    this.StartAddingControlsToTab( SettingsWindowTab.Graphics );
    this.isFullscreenToggle = TabToggle( "chkIsFullscreen" );
    AddControlToCurrentTab( AddLabel( 400, 26, Language.Current.GetValue( "Settings_FullscreenResolution" ) ) );
    this.fullscreenResolutionDropdown = AddSingleSelect<ScreenResolutionData>( 270, 26, null, delegate( ScreenResolutionData NewSelection ) {
      this.currentlySelectedFullscreenResolutionData = NewSelection;
    }, Item => Item.Name );
    AddControlToCurrentTab( this.fullscreenResolutionDropdown );
    // Refresh rates are the integers 0 to 299.
    this.fullscreenRefreshSlider = TabSlider( "FullscreenRefresh", Steps( 300, i => i ), null );
    this.useGameWindowSizeToggle = TabToggle( "SizeWindow" );
    AddControlToCurrentTab( AddLabel( 400, 26, Language.Current.GetValue( "Settings_WindowedResolution" ) ) );
    // The width and height textboxes share one row. They are filed under the tab after the row
    // closes.
    this.BeginRow();
    this.gameWindowWidthTextbox = AddTextbox( 100, 26, string.Empty );
    this.gameWindowHeightTextbox = AddTextbox( 100, 26, string.Empty );
    this.EndRow();
    AddControlToCurrentTab( this.gameWindowWidthTextbox );
    AddControlToCurrentTab( this.gameWindowHeightTextbox );
    this.useVSyncToggle = TabToggle( "UseVSync" );
    this.disableFogToggle = TabToggle( "DisableFog" );
    this.DisableContrailsToggle = TabToggle( "DisableContrails" );
    this.disableAdditiveBlendingToggle = TabToggle( "DisableAdditiveBlending" );
    this.disableExplosionsToggle = TabToggle( "DisableExplosions" );
    this.enableSlightlyFurtherBattleZoomToggle = TabToggle( "EnableSlightlyFurtherBattleZoom" );
    // Eleven brightness steps, from 0.0 to 1.0 in tenths.
    this.CombatBackgroundBrightnessSlider = TabSlider( "CombatBackgroundBrightness", Steps( 11, i => i / 10f ), null );

    this.StartAddingControlsToTab( SettingsWindowTab.Audio );
    // One shared handler for all four volume sliders. Moving any of them pushes all four slider
    // values into GameSettings.
    ZenmevelHorizontalSliderSelectionChangedDelegate<int> preview = delegate { this.TemporarilyChangeRealVolume(); };
    // Volume sliders offer the integers 0 to 100.
    this.musicVolumeSlider = TabSlider( "MusicVolume", Steps( 101, i => i ), preview );
    this.ambientTrackVolumeSlider = TabSlider( "AmbientTrackVolume", Steps( 101, i => i ), preview );
    this.voiceTrackVolumeSlider = TabSlider( "VoiceTrackVolume", Steps( 101, i => i ), preview );
    this.soundVolumeSlider = TabSlider( "SoundVolume", Steps( 101, i => i ), preview );
    this.disableMusicToggle = TabToggle( "DisableMusic" );
    this.disableSoundToggle = TabToggle( "DisableSound" );

    this.StartAddingControlsToTab( SettingsWindowTab.Extras );
    this.destroyMaterialsBetweenFramesToggle = TabToggle( "DestroyMaterialsBetweenFrames" );
    this.destroySpriteObjectsBetweenFramesToggle = TabToggle( "DestroySpriteObjectsBetweenFrames" );
    AddControlToCurrentTab( AddLabel( 400, 26, Language.Current.GetValue( "Settings_GameDataDirectory" ) ) );
    this.gameDataDirectoryTextbox = AddTextbox( 500, 26, string.Empty );
    AddControlToCurrentTab( this.gameDataDirectoryTextbox );
    this.EndUnionedArea();

    this.BeginRow();
    AddButton( 150, 26, Language.Current.GetValue( "Save" ), delegate { this.ProcessClick_Save(); } );
    // Cancel restores only the previewed volumes. The other controls never touched GameSettings,
    // and the next PreShow reloads them.
    AddButton( 150, 26, Language.Current.GetValue( "Cancel" ), delegate { this.RevertToStartingVolume(); this.Close(); } );
    this.EndRow();
    this.SetFromControls();
  }

  /// <summary>Writes every control into the settings, saves them and applies the resolution.</summary>
  private void ProcessClick_Save()
  {
    GameSettings s = Game.Instance.GameSettings;
    s.BattleSpeed = this.battleSpeedSlider.GetSelectedItem();
    s.ShowBattlePopups = this.chkShowBattlePopups.GetIsOn();
    s.SuppressOneLineBootstrappingHints = this.chkSuppressOneLineBootstrappingHints.GetIsOn();
    s.ShowFPSInChatLog = this.showFPSInChatLogToggle.GetIsOn();
    s.DarkenChatterScroll = this.DarkenChatterScrollToggle.GetIsOn();
    s.IsFullscreen = this.isFullscreenToggle.GetIsOn();
    // The fullscreen size is written only when a resolution is selected.
    if ( this.currentlySelectedFullscreenResolutionData != null )
    {
      s.FullscreenWidth = this.currentlySelectedFullscreenResolutionData.Width;
      s.FullscreenHeight = this.currentlySelectedFullscreenResolutionData.Height;
    }
    s.FullscreenPreferredRefreshRate = this.fullscreenRefreshSlider.GetSelectedItem();
    s.SizeWindow = this.useGameWindowSizeToggle.GetIsOn();
    int parsed;
    // Text that does not parse leaves the stored value unchanged. For example, "abc" keeps the
    // previous width.
    if ( int.TryParse( this.gameWindowWidthTextbox.GetText(), out parsed ) ) s.WindowedWindowWidth = parsed;
    if ( int.TryParse( this.gameWindowHeightTextbox.GetText(), out parsed ) ) s.WindowedWindowHeight = parsed;
    s.UseVSync = this.useVSyncToggle.GetIsOn();
    s.DisableFog = this.disableFogToggle.GetIsOn();
    s.DisableContrails = this.DisableContrailsToggle.GetIsOn();
    s.DisableAdditiveBlending = this.disableAdditiveBlendingToggle.GetIsOn();
    s.DisableExplosions = this.disableExplosionsToggle.GetIsOn();
    s.EnableSlightlyFurtherBattleZoom = this.enableSlightlyFurtherBattleZoomToggle.GetIsOn();
    s.CombatBackgroundBrightness = this.CombatBackgroundBrightnessSlider.GetSelectedItem();
    // Volumes are written by the same method the slider preview uses.
    this.TemporarilyChangeRealVolume();
    s.DisableMusic = this.disableMusicToggle.GetIsOn();
    s.DisableSound = this.disableSoundToggle.GetIsOn();
    s.DestroyMaterialsBetweenFrames = this.destroyMaterialsBetweenFramesToggle.GetIsOn();
    s.DestroySpriteObjectsBetweenFrames = this.destroySpriteObjectsBetweenFramesToggle.GetIsOn();
    s.SaveToDisk();
    // The resolution is applied only after every setting is assigned and saved.
    Startup.SetScreenResolution();
    this.Close();
  }

  /// <summary>
  /// Set by a sub-window returning here; consumed by the next PreShow (which keeps this window's
  /// state either way).
  /// </summary>
  public bool DoNotReinitializeOnNextPreShow;
  protected override void SubclassPreShow()
  {
    // Clearing the flag here means it skips exactly one PreShow.
    if ( DoNotReinitializeOnNextPreShow )
    {
      DoNotReinitializeOnNextPreShow = false;
      return;
    }
    GameSettings s = Game.Instance.GameSettings;
    this.battleSpeedSlider.SetSelectedItem( s.BattleSpeed );
    this.chkShowBattlePopups.SetIsOn( s.ShowBattlePopups );
    this.chkSuppressOneLineBootstrappingHints.SetIsOn( s.SuppressOneLineBootstrappingHints );
    this.showFPSInChatLogToggle.SetIsOn( s.ShowFPSInChatLog );
    this.DarkenChatterScrollToggle.SetIsOn( s.DarkenChatterScroll );
    this.isFullscreenToggle.SetIsOn( s.IsFullscreen );
    // Find returns null when no listed resolution has the saved width and height.
    this.currentlySelectedFullscreenResolutionData = ScreenResolutionData.List.Find( r => r.Width == s.FullscreenWidth && r.Height == s.FullscreenHeight );
    this.fullscreenResolutionDropdown.SetItems( ScreenResolutionData.List );
    this.fullscreenResolutionDropdown.SetSelectedItem( this.currentlySelectedFullscreenResolutionData );
    this.fullscreenRefreshSlider.SetSelectedItem( s.FullscreenPreferredRefreshRate );
    this.useGameWindowSizeToggle.SetIsOn( s.SizeWindow );
    this.gameWindowWidthTextbox.SetText( s.WindowedWindowWidth.ToString() );
    this.gameWindowHeightTextbox.SetText( s.WindowedWindowHeight.ToString() );
    this.useVSyncToggle.SetIsOn( s.UseVSync );
    this.disableFogToggle.SetIsOn( s.DisableFog );
    this.DisableContrailsToggle.SetIsOn( s.DisableContrails );
    this.disableAdditiveBlendingToggle.SetIsOn( s.DisableAdditiveBlending );
    this.disableExplosionsToggle.SetIsOn( s.DisableExplosions );
    this.enableSlightlyFurtherBattleZoomToggle.SetIsOn( s.EnableSlightlyFurtherBattleZoom );
    this.CombatBackgroundBrightnessSlider.SetSelectedItem( s.CombatBackgroundBrightness );
    // The starting volumes come from the saved settings before the sliders are set.
    this.RememberStartingVolume();
    this.musicVolumeSlider.SetSelectedItem( s.MusicVolume );
    this.ambientTrackVolumeSlider.SetSelectedItem( s.AmbientTrackVolume );
    this.voiceTrackVolumeSlider.SetSelectedItem( s.VoiceTrackVolume );
    this.soundVolumeSlider.SetSelectedItem( s.SoundVolume );
    this.disableMusicToggle.SetIsOn( s.DisableMusic );
    this.disableSoundToggle.SetIsOn( s.DisableSound );
    this.destroyMaterialsBetweenFramesToggle.SetIsOn( s.DestroyMaterialsBetweenFrames );
    this.destroySpriteObjectsBetweenFramesToggle.SetIsOn( s.DestroySpriteObjectsBetweenFrames );
    this.gameDataDirectoryTextbox.SetText( Configuration.GetLocalApplicationDataFolder() );
    // Passing true makes SwitchToTab restyle and show the Game tab even when it is already
    // current.
    this.SwitchToTab( DEFAULT_TAB, true );
  }

  protected override bool SubclassPreRender()
  {
    CenterWindow();

    return base.SubclassPreRender();
  }

  /// <summary>
  /// Windows hidden by ShowAndReturnToCurrentWindowWhenDone. Close shows them again and then clears
  /// the list.
  /// </summary>
  private readonly System.Collections.Generic.List<AbstractZenmevelWindow> windowsVisibleOnLastShow = new System.Collections.Generic.List<AbstractZenmevelWindow>();
  /// <summary>
  /// Records the other visible windows before hiding them, so Close shows them again.
  /// </summary>
  public void ShowAndReturnToCurrentWindowWhenDone()
  {
    windowsVisibleOnLastShow.Clear();
    // This window is left out, so Close does not show it again.
    foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
      if ( window.IsVisible && window != this )
        windowsVisibleOnLastShow.Add( window );
    ZenmevelGUIManager.Instance.HideAllWindows();
    ZenmevelGUIManager.Instance.ShowWindow( this );
  }

  public void Close()
  {
    ShouldBeDrawnNextGUIFrame = false;
    // When the window was opened some other way the list is empty, and Close only hides the
    // window.
    foreach ( AbstractZenmevelWindow window in windowsVisibleOnLastShow )
      ZenmevelGUIManager.Instance.ShowWindow( window );
    windowsVisibleOnLastShow.Clear();
  }

  protected override bool CustomHandleKeyboard( KeyBind Bind )
  {
    // The cancel key calls Close directly, so previewed volumes stay in effect, unlike the Cancel
    // button, which reverts them first.
    if (Bind == KeyBind.OpenMenuSlashCancel)
    {
      this.Close();
      return true;
    }
    return false;
  }

}
