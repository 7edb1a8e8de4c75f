/*
 * Scrollable multiline text box built on Unity's immediate-mode GUI. SetText stores the text and
 * sizes an inner area 20 pixels narrower than the control, with its height set to the measured
 * text height plus 50. Render draws a scroll view around a TextArea and calls SetText again
 * whenever the user edits, so the size follows the text.
 */
using UnityEngine;

public class ZenmevelMultilineTextbox : AbstractZenmevelControl {
    public ZenmevelMultilineTextbox() {}

    private string text = "";
    public void SetText(string NewText) {
        this.text = NewText;
        // The width comes from childBounds, so the bounds must be set before SetText for the
        // measurement to be right.
        this.innerRect.width = this.childBounds.width - 20f;
        this.innerRect.height = (float)(GameDisplay.Instance.renderer.MeasureGUIText(text, Mathf.RoundToInt(this.childBounds.width - 20f), FontType.LightNormal, 0).Height + 50);
    }

    public string GetText() {
        return text;
    }

    private Rect innerRect;
    private Rect scrollViewRect;
    private Vector2 scrollPosition;

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft) {
        Rect localBounds = GetBounds(ParentBounds);
        // Short text still fills the whole control: the inner height is raised to at least the
        // control height.
        if(innerRect.height < this.childBounds.height) innerRect.height = this.childBounds.height;
        this.scrollViewRect.width = this.innerRect.width;
        this.scrollViewRect.height = this.innerRect.height;
        scrollPosition = UnityEngine.GUI.BeginScrollView(localBounds, scrollPosition, this.scrollViewRect, false, false);
            string newText = UnityEngine.GUI.TextArea(innerRect, text);
            // The text is measured again only when an edit changed it, not on every frame.
            if(newText != text) SetText(newText);
        UnityEngine.GUI.EndScrollView();
        TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
