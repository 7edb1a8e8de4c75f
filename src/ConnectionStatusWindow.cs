/*
 * Shows a modal connection status box with a Cancel button. SetStatus makes the box visible and
 * queues a text that SubclassPreRender copies into the label on the next frame; it does nothing
 * while the loading window is drawn. Cancelling closes the box and, while the game is still
 * starting, shuts the network client down and brings back the main menu.
 */
using UnityEngine;

public class ConnectionStatusWindow : AbstractZenmevelWindow
{
	private ZenmevelLabel statusLabel;
	private string statusText = string.Empty;

	private ConnectionStatusWindow()
	{
		this.IsPopupAndShouldPreventOtherInput = true;
		this.IsPaletteStyleWindow = true;
		this.IsInterruptWindow = true;
		this.ShouldDrawUnderlyingDarkness = true;
		this.ShouldDrawUnderlyingBox = false;
	}

	public static ConnectionStatusWindow Instance = new ConnectionStatusWindow();

	protected override void SubclassReinitializeForNewGame()
	{
	}

	/// <summary>
	/// An empty StatusText still shows the box, but it leaves the label's previous text in place,
	/// because SubclassPreRender skips empty text.
	/// </summary>
	public void SetStatus(string StatusText)
	{
		if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame) return;//do not draw this if that is visible
		if (!ShouldBeDrawnNextGUIFrame)
			ShouldBeDrawnNextGUIFrame = true;
		statusText = StatusText;
	}
	protected override void SubclassInit()
	{
		statusLabel = AddLabel(400, 120, Language.Current.GetValue("Connecting"), BitmapFontType.ZektonWhiteBold, 14f);
		statusLabel.InnerColor = ColorMath.White;
		AddButton(400, 52, Language.Current.GetValue("Cancel"), delegate (bool wrc) { Close(true); });
		SetFromControls();
	}
	protected override bool SubclassPreRender()
	{
		// The queued text is applied once and then cleared, so the label keeps it until the next
		// SetStatus.
		if (statusLabel != null && statusText != string.Empty)
		{
			statusLabel.SetText(statusText);
			statusText = string.Empty;
		}
		CenterWindow();
		return true;
	}

	/// <summary>
	/// Passing false only hides the box; the network shutdown also needs the run status to be
	/// GameStart.
	/// </summary>
	public void Close(bool ShutDownClientWrapperIfStillInGameStart)
	{
		ShouldBeDrawnNextGUIFrame = false;
		if (ShutDownClientWrapperIfStillInGameStart && Game.Instance.RunStatus == RunStatus.GameStart)
		{
			NetworkClientWrapper.Instance.ShutDown(false);
			MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
		}
	}
}
