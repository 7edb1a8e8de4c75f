/*
 * A single tool window for previewing hue shifts. It draws one ship image through the HSV shader,
 * using the number typed into its textbox. PerformPreGUILogic ties visibility to
 * Game.Instance.InHueShiftingMode every frame, so the Close button works by clearing that flag.
 * Each render, the label echoes the textbox text. The non-GUI draw parses that text, treating
 * anything unparsable as zero.
 */
using System;
using UnityEngine;
using System.Linq;
using Ionic.Zlib;
using Ionic.Zip;
using Lidgren.Network;

public class HueShiftingWindow : AbstractZenmevelWindow {
    /// <summary>
    /// The constructor is private, so all callers share this instance.
    /// </summary>
    public static HueShiftingWindow Instance = new HueShiftingWindow();
    private ZenmevelTextbox HueTextbox;
    private ZenmevelLabel HueLabel;
    private ZenmevelButton CloseButton;

    private HueShiftingWindow() {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;

        this.CanBeAutoClosed = false;
        this.OverrideBackgroundStyle = Game.defPanelTextWhite;
        this.ShouldDrawUnderlyingBox = true;
    }
    protected override void SubclassReinitializeForNewGame() {
    }
    protected override void SubclassInit() {
        this.KerningAdjustNextRowOfControlsYMin(400);

        // The hue amount starts at 0.99 as text; it is parsed only at draw time.
        HueTextbox = this.AddTextbox(200, 26, "0.99");
        HueTextbox.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;
        
        HueLabel = this.AddLabel(200, 20, String.Empty);
        
        CloseButton = this.AddButton(100, 26,
            "Close", delegate(bool WasRightClick) {
                // The window hides itself on the next PerformPreGUILogic, once the mode flag is
                // false.
                Game.Instance.InHueShiftingMode = false;
            });

        this.SetFromControls();

        this.SetWidth(800);
        this.CenterWindow();
    }

	public override void PerformPreGUILogic() {
		// Visibility is recomputed every frame from the flag, so setting the flag anywhere opens
		// or closes this window.
		this.ShouldBeDrawnNextGUIFrame = Game.Instance.InHueShiftingMode;
	}

    protected override bool SubclassPreRender() {
        HueLabel.SetText(HueTextbox.GetText());
        return base.SubclassPreRender();
    }

    public override void DoNonGUIRenderStuff( UnityRenderer R ) {
        // HueTextbox is only assigned in SubclassInit, so drawing must wait until initialization.
        if (!this.HasInitialized)
            return;
        float HueShiftAmount;
        // For example, "0.5" gives 0.5, while an empty or non-numeric entry gives 0.
        if (!float.TryParse(HueTextbox.GetText(), out HueShiftAmount)) {
            HueShiftAmount = 0;
        }
        IGameImage Image = ShipTypeData.Lookup[(int)ShipType.AcutianExecutor].UnlitImage;
        
        // This is set just before DrawImage so the HSV draw has the shift in place.
        R.NextHueShift = HueShiftAmount;
        // The ship image is drawn at 100,100 from the upper left, in this window's draw layer.
        R.DrawImage(Image, 100, 100, ColorMath.White,
                                        ShaderType.HSV, 0, 0, true, false, false, DrawFrom.UpperLeftScreen, this.DrawLayer);
    }
}
