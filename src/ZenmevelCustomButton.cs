using UnityEngine;

#if DUPLICATE_DEFINITION
public delegate void ZenmevelButtonClickDelegate();
#endif

/// <summary>
/// Button drawn with an empty label in custom style 1; the text is drawn afterwards through the GUI
/// manager's renderer so it can be outlined.
/// </summary>
public class ZenmevelCustomButton : AbstractZenmevelControl
{
    private string text;
    public FontType FontType = FontType.LightNormal;
    public bool IsRepeatButton = false;
    public bool IsMouseDown = false;
    public bool IsImageCentered = false;
    public bool IncludeTextCorners = false;
    public GameImage Image = null;
    public int ImageDrawingOffsetX = 0;
    public int ImageDrawingOffsetY = 0;
    private ZenmevelButtonClickDelegate clickDelegate = null;

    public void SetText( string NewText )
    {
        this.text = NewText;
    }
    public string GetText()
    {
        return this.text;
    }

    public void SetClickDelegate( ZenmevelButtonClickDelegate NewClickDelegate )
    {
        this.clickDelegate = NewClickDelegate;
    }

    public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
    {
        Rect bounds = this.GetBounds(ParentBounds);

        if ( this.IsRepeatButton )
        {
            // RepeatButton returns true on every frame the button is held, so the delegate runs
            // once per frame while pressed.
            if (GUI.RepeatButton(bounds, "", GUI.skin.customStyles[1]))
            {
                this.IsMouseDown = true;
                if (this.clickDelegate != null)
                    this.clickDelegate(false);
                // If the event was marked used by the time the delegate returns, IsMouseDown is
                // reset at once.
                if (Event.current.type == EventType.Used)
                    this.IsMouseDown = false;
            }
        }
        else
        {
            if (GUI.Button(bounds, "", GUI.skin.customStyles[1]))
            {
                this.IsMouseDown = true;
                if (this.clickDelegate != null)
                    this.clickDelegate(false);
            }
            else if (Event.current.type == EventType.MouseUp)
                this.IsMouseDown = false;
        }

        if (this.Image != null && this.Image.Texture != null)
        {
            float num1 = 0.0f;
            float num2 = 0.0f;
            if (this.IsImageCentered)
            {
                // Centring uses childBounds, not bounds: a width of 100 and a texture width of 40
                // give an x offset of 30, and the drawing offsets are then added.
                num1 = (childBounds.width - this.Image.Texture.width) / 2f;
                num2 = (childBounds.height - this.Image.Texture.height) / 2f;
            }
            float x = num1 + this.ImageDrawingOffsetX;
            float num3 = num2 + this.ImageDrawingOffsetY;
            // The texture is drawn at its native pixel size, not scaled to the button.
            GUI.DrawTexture(new Rect(bounds.x + x , bounds.y + num3, (float) this.Image.Texture.width, (float) this.Image.Texture.height), (Texture) this.Image.Texture, ScaleMode.ScaleAndCrop, true);
        }

        Rect bounds1 = bounds;
        // Text is raised 2 pixels, the same fudge the button set applies.
        bounds1.y = bounds1.y - 2f;
        ZenmevelGUIManager.Instance.DrawTextViaRenderer(bounds1, this.text, this.FontType, true, true, this.IncludeTextCorners);

        TryMouseoverEvent(ParentBounds, MousePositionFromTopLeft);
    }
}
