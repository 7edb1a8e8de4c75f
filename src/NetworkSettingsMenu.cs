/*
 * A singleton window for viewing and changing the network port used for multiplayer. Init builds a
 * labelled port textbox that accepts only integers from 0 to 65535, plus Cancel and Save buttons.
 * Before each showing, the textbox is refilled from the current game settings. Save writes the
 * port into the settings and persists them unless a network game is running, in which case an
 * error popup appears instead. Both buttons make the multiplayer menu visible.
 */
using Lidgren.Network;
using System;
using UnityEngine;

public class NetworkSettingsMenu : AbstractZenmevelWindow
{
  /// <summary>
  /// The constructor is private, so this field holds the only instance.
  /// </summary>
  public static NetworkSettingsMenu Instance = new NetworkSettingsMenu();

  private ZenmevelTextbox txtNetworkPort = null;

  private NetworkSettingsMenu()
  {
  }

  protected override void SubclassInit()
  {
    this.ToolbarText = Language.Current.GetValue("NetworkSettings_H");
    this.BeginRow();
    this.AddLabel(300, 26, Language.Current.GetValue("NetworkSettingsPort")).SetMouseoverDelegate(delegate
    {
      ZenmevelGUIManager.Instance.AddToolTipLine(Language.Current.GetValue("NetworkSettingsPort_Tooltip"));
    }
    );

    this.txtNetworkPort = this.AddTextbox(150, 26, "");
    this.txtNetworkPort.ValidationType = ZenmevelTextboxValidationType.INTEGER;
    this.txtNetworkPort.MinimumValueDelegate = ((ZenmevelTextbox a) => 0);
    // 65535 is the largest 16-bit port number.
    this.txtNetworkPort.MaximumValueDelegate = ((ZenmevelTextbox a) => 65535);
    this.EndRow();
    this.AddLabel(100, 20, "");
    this.BeginRow();
    this.AddButton(100, 26, Language.Current.GetValue("Cancel"), new ZenmevelButtonClickDelegate(_ => this.ProcessClick_Back()));
    this.AddButton(100, 26, Language.Current.GetValue("Save"), new ZenmevelButtonClickDelegate(_ => this.ProcessClick_Save()));
    this.EndRow();
    this.SetFromControls();
    this.CenterWindow();
  }

  protected override void SubclassPreShow()
  {
    // Because the text is reloaded here on every show, an unsaved edit is gone the next time the
    // window opens.
    this.txtNetworkPort.SetText(Game.Instance.GameSettings.NetworkPort.ToString());
    this.CenterWindow();
  }

  private void ProcessClick_Back()
  {
    MultiplayerMenu.Instance.IsVisible = true;
  }

  private void ProcessClick_Save()
  {
    // While a network game is active, the stored port is left unchanged. The multiplayer menu is
    // shown together with the error popup.
    if (NetworkHandling.Instance.IsNetworkPlay)
    {
      MultiplayerMenu.Instance.IsVisible = true;
      GameDisplay.Instance.ShowInternalPopup(Language.Current.GetValue("Err_GeneralH"), Language.Current.GetValue("YouCannotEditNetworkSettings"));
    }
    else
    {
      // The in-memory setting is updated before it is written to disk. The textbox validation
      // limits input to integers from 0 to 65535.
      Game.Instance.GameSettings.NetworkPort = Convert.ToInt32(this.txtNetworkPort.GetText());
      Game.Instance.GameSettings.SaveToDisk();
      MultiplayerMenu.Instance.IsVisible = true;
    }
  }

}
