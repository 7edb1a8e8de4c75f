/*
 * Draws a button whose label is rendered as bordered text, centered on the control, and reports
 * clicks to a delegate. The centering offset is cached in FontDrawOffset; the value -100000 marks
 * it as stale, and SetText sets that value so the next Render measures the new text.
 */
using UnityEngine;
using System;

public class ZenmevelButtonToggle : AbstractZenmevelControl {
    private String text;
    public Boolean isOn = false;

    public GUIStyle Style = null;
    public Color TextColor = ColorMath.AlmostWhite;
    public Color TextBorderColor = Color.black;
    public ZenmevelPoint FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    public Int32 FontBorderOffset = 1;
    public FontType FontType = FontType.LightNormal;
    public Boolean DoesFontIncludeCorners = false;


    private ZenmevelButtonClickDelegate clickDelegate = null;

    public ZenmevelButtonToggle() {

    }

    public void SetText(String NewText) {
        this.text = NewText;
        this.FontDrawOffset = ZenmevelPoint.Create(-100000, -100000);
    }

    public void SetClickDelegate(ZenmevelButtonClickDelegate NewClickDelegate) {
        this.clickDelegate = NewClickDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
		Rect renderBounds = GetBounds(ParentBounds);

        Boolean click = false;
        if (Style != null)
            click = GUI.Button(renderBounds, "", Style);
        else
            click = GUI.Button(renderBounds, "");

        // A click with a delegate plays the click sound and calls it with false; with no delegate
        // the buzz sound plays instead.
        if (click) {
            if (clickDelegate != null) {
                Game.Instance.PlaySound("ButtonClick");
                clickDelegate(false);
            }
            else
                Game.Instance.PlaySound("Buzz");
        }

        // The offset centers the text in childBounds; for example, a 100-pixel-wide control and
        // 40-pixel-wide text give an X offset of 30.
        if (FontDrawOffset.X == -100000) //it's a special value that makes us recalculate the position
        {
            ZenmevelSize size = GameDisplay.Instance.renderer.MeasureGUIText(this.text, this.FontType, 1);
            this.FontDrawOffset = ZenmevelPoint.Create((Int32)Mathf.Round((this.childBounds.width - size.Width) / 2f),
                                                    (Int32)Mathf.Round((this.childBounds.height - size.Height) / 2f));
        }
        // Drawn two pixels above the centered position.
        GameDisplay.Instance.renderer.DrawGUITextBorderedOffset(text, (Int32)Mathf.Round(renderBounds.x + this.FontDrawOffset.X), (Int32)Mathf.Round(renderBounds.y + this.FontDrawOffset.Y-2),
                                                                1000, 1000, this.TextColor, this.TextBorderColor, this.FontType, DoesFontIncludeCorners, this.FontBorderOffset);

        //return back any mouseover info
        TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
