/*
 * Holds one line of bitmap-font GUI text along with an optional image, tag, background box
 * definitions and mouse delegates. The constructors and SetDrawnText measure the text through the
 * game renderer and store the result in TextSize, which Render uses as the draw box. When
 * MaxTextWidth is positive, the text is also word-wrapped into DrawnText. AddImageAndTag and
 * AddBackgroundBoxTypes return the same instance so they can be chained.
 */
using System;
using UnityEngine;

public class TextLine
{
    public string DrawnText;
    public BitmapFontType DrawnFontType;
    public float DrawnFontCharacterSize;
    public Color InnerColor;
    public ZenmevelSize TextSize;
    /// <summary>
    /// This is the wrap width given to the renderer, and zero or less measures without wrapping.
    /// </summary>
    public int MaxTextWidth = 500;
    public object Tag;
    public IGameImage Image;
    public IGameImage OverlayImage;
    public const int TextPadding = 0;
    public const int TextPadding2x = 0;
    public Sprite9PartMeshDefinition defNormal;
    public Sprite9PartMeshDefinition defHighlighted;
    public bool IsNew;
    public string SecondaryText = string.Empty;
    public float HueShift = -1f;
    public bool IsDisplayUntilSet;
    public DateTime DisplayUntil = DateTime.Now;
    public ZenmevelControlMouseoverDelegate MouseoverDelegate;
    public ZenmevelButtonClickDelegate ClickDelegate;
    public Rect LastAdjustedScreenBounds;

    /// <summary>
    /// Uses the default wrap width of 500 with no image or tag.
    /// </summary>
    public TextLine(string DrawnText,
                    BitmapFontType DrawnFontType,
                    float DrawnFontCharacterSize,
                    Color InnerColor)
      : this((IGameImage)null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, 500, (object)null)
    {
    }

    public TextLine(string DrawnText,
                    BitmapFontType DrawnFontType,
                    float DrawnFontCharacterSize,
                    Color InnerColor,
                    int MaxTextWidth)
      : this((IGameImage)null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, MaxTextWidth, (object)null)
    {
    }

    public TextLine(
      string DrawnText,
      BitmapFontType DrawnFontType,
      float DrawnFontCharacterSize,
      Color InnerColor,
      object Tag)
      : this((IGameImage)null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, 500, Tag)
    {
    }

    /// <summary>
    /// Main constructor that the text overloads chain to.
    /// </summary>
    public TextLine(
      IGameImage Image,
      string DrawnText,
      BitmapFontType DrawnFontType,
      float DrawnFontCharacterSize,
      Color InnerColor,
      int MaxTextWidth,
      object Tag)
    {
      this.Image = Image;
      this.DrawnText = DrawnText;
      this.DrawnFontType = DrawnFontType;
      this.DrawnFontCharacterSize = DrawnFontCharacterSize;
      this.InnerColor = InnerColor;
      this.MaxTextWidth = MaxTextWidth;
      this.Tag = Tag;
      // Empty text gets a size of 0 by 24 and permanently turns wrapping off. Otherwise the wrap
      // call takes DrawnText by ref. For example, with MaxTextWidth 500, long text can come back
      // holding inserted line breaks, so DrawnText may differ from the argument.
      if (this.DrawnText == string.Empty)
      {
        this.TextSize = ZenmevelSize.Create(0, 24);
        this.MaxTextWidth = 0;
      }
      else if (this.MaxTextWidth > 0)
        this.TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref this.DrawnText, this.MaxTextWidth, this.DrawnFontType, this.DrawnFontCharacterSize);
      else
        this.TextSize = Game.Instance.renderer.MeasureSpriteText(this.DrawnText, this.DrawnFontType, this.DrawnFontCharacterSize);
      this.TextSize.Height = this.TextSize.Height;
    }

    public TextLine(IGameImage Image)
      : this(Image, (object)null)
    {
    }

    /// <summary>
    /// Image-only line: DrawnText stays null, so Render draws nothing for it.
    /// </summary>
    public TextLine(IGameImage Image, object Tag)
    {
      this.Image = Image;
      this.Tag = Tag;
    }

    /// <summary>
    /// Replaces both values, including setting either one to null.
    /// </summary>
    public TextLine AddImageAndTag(IGameImage Image, object Tag)
    {
      this.Image = Image;
      this.Tag = Tag;
      return this;
    }

    public TextLine AddBackgroundBoxTypes(
      Sprite9PartMeshDefinition Normal,
      Sprite9PartMeshDefinition Highlighted)
    {
      this.defNormal = Normal;
      this.defHighlighted = Highlighted;
      return this;
    }

    /// <summary>
    /// Draws the line's text with its upper left corner at X, Y on the screen.
    /// </summary>
    public void Render(int X, int Y)
    {
      // The stored TextSize is passed as the draw box, so it must have been measured for the
      // current DrawnText.
      if (string.IsNullOrEmpty(this.DrawnText)) return;
      Game.Instance.renderer.DrawSpriteText(this.DrawnText, X, Y, this.TextSize.Width, this.TextSize.Height, this.DrawnFontCharacterSize,
        this.InnerColor, this.DrawnFontType, DrawIn.ScreenUnits, DrawLayer.GUI_MessagesWindow);
    }

    /// <summary>
    /// Re-measures only when the text changes, using the constructor's rules. The comparison is
    /// against the stored, possibly wrapped text, so passing the original unwrapped string again
    /// triggers a fresh measurement.
    /// </summary>
    public void SetDrawnText(string NewText)
    {
      if (this.DrawnText == NewText)
        return;
      this.DrawnText = NewText;
      if (this.DrawnText == string.Empty)
      {
        this.TextSize = ZenmevelSize.Create(0, 24);
        this.MaxTextWidth = 0;
      }
      else if (this.MaxTextWidth > 0)
        this.TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText(ref this.DrawnText, this.MaxTextWidth, this.DrawnFontType, this.DrawnFontCharacterSize);
      else
        this.TextSize = Game.Instance.renderer.MeasureSpriteText(this.DrawnText, this.DrawnFontType, this.DrawnFontCharacterSize);
      this.TextSize.Height = this.TextSize.Height;
    }
}
