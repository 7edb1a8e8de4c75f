/*
 * Base class for usable items. The constructor derives the type data, a co-op overlay label and an
 * icon image from the item type. Render draws that icon either scaled from a centre point or at a
 * fixed position. Subclasses supply the name, tooltip, targeting, use behaviour, serialization and
 * equality. DeserializeFromString picks a subclass parser from the first comma-separated token.
 * GetIndexInNonCoOpDefinitionList combines that parser with subclass equality to find a
 * definition's position in the non-co-op list.
 */
using System;

public abstract class UsableItemDefinition
{
    /// <summary>
    /// Side of the square icon. Render adds half of it (16) to X and Y for the centred draw.
    /// </summary>
    public const int USABLE_ITEM_ICON_SIDE_LENGTH = 32;

    public readonly UsableItemType Type;
    public readonly UsableItemTypeData TypeData;
    public readonly GameImage Image;
    public readonly string ImageOverlayText;
    public readonly bool IsCoopItem = false;

    protected UsableItemDefinition(UsableItemType Type, string ResourceKeySuffix)
    {
        this.Type = Type;
        // For UsableItemType.Length the constructor stops here, leaving TypeData, Image and
        // ImageOverlayText null and IsCoopItem false.
        if (this.Type == UsableItemType.Length)
            return;

        TypeData = UsableItemTypeData.TypeDataDictionary[this.Type];

        string resourceKey = this.Type.ToString();
        // A type named CoOp_X loads the image Items/X, the same one as the plain X type, and adds
        // the co-op overlay label on top.
        if (resourceKey.StartsWith("CoOp_"))
        {
            resourceKey = resourceKey.Substring(5); //trim off the coop_-
            ImageOverlayText = Language.Current.GetValue("ItemCoOp");
            IsCoopItem = true;
        }
        else
            ImageOverlayText = "";
        // A null or empty suffix leaves the key as is; otherwise "Items/X" becomes
        // "Items/X_suffix".
        if (ResourceKeySuffix != null && ResourceKeySuffix != "")
            resourceKey += "_" + ResourceKeySuffix;
        Image = Game.Instance.LoadImage("Items/" + resourceKey, true);
    }


    public abstract bool IsTargeted { get; }
    public abstract string Name { get; }
    public abstract string Tooltip { get; }
    public virtual bool Use(GameBoard Board)
    {
        return false;
    }
    public virtual bool UseTargeted(GameBoardTile Tile)
    {
        return false;
    }

    public void Render(UnityRenderer R, int X, int Y, DrawDarkType DrawDark, DrawScaleType DrawScaleType)
    {
        // Nothing is drawn when Image is null, on either branch.
        if (DrawScaleType == DrawScaleType.PossiblyScaled)
        {
            if (Image != null)
            {
                // The half-side offsets turn the top-left X and Y into the centre point that this draw
                // call takes.
                R.DrawImageFromCenterPossiblyScaledFromBase(Image,
                    X + USABLE_ITEM_ICON_SIDE_LENGTH / 2,
                    Y + USABLE_ITEM_ICON_SIDE_LENGTH / 2,
                    Block.GetDarkColor(DrawDark, UnityEngine.Color.white),
                    ShaderType.Normal, 0f);
                // The overlay is placed 6 units left of X and 16 units above the image's bottom
                // edge.
                if (ImageOverlayText != "")
                    R.DrawRawTextBorderedPossiblyScaledFromBase(ImageOverlayText,
                        X - 6, Y + Image.Height - 16,
                        ColorMath.LightYellow, ColorMath.DarkKhaki,
                        FontType.BlackTiny, false, false);
            }
        }
        else
        {
            if (Image != null)
            {
                R.DrawImage(Image, X, Y, Block.GetDarkColor(DrawDark, UnityEngine.Color.white),
                    ShaderType.Normal, 0f, false, false,
                    DrawScaleType == DrawScaleType.CenteredFromLeftWithoutEffectivePositioning, false);
                if (ImageOverlayText != "")
                    R.DrawRawTextBordered(ImageOverlayText,
                        X - 6, Y + Image.Height - 16,
                        ColorMath.LightYellow, ColorMath.DarkKhaki,
                        FontType.BlackTiny, false,
                        DrawScaleType == DrawScaleType.CenteredFromLeftWithoutEffectivePositioning);
            }
        }
    }

    public static UsableItemDefinition DeserializeFromString(string Source)
    {
        if (Source == null)
            return null;
        string[] dataTokens = Source.Split(',');
        // Token 0 holds the type as an integer. Every type other than the two place-block types
        // goes to the basic targeted parser. A non-numeric token makes Convert.ToInt32 throw.
        switch ((UsableItemType)Convert.ToInt32(dataTokens[0]))
        {
            case UsableItemType.PlaceColorBlock:
                return PlaceColorBlockUsableItemDefinition.DeserializeFromTokens(dataTokens);
            case UsableItemType.PlaceSpecialBlock:
                return PlaceSpecialBlockUsableItemDefinition.DeserializeFromTokens(dataTokens);
            default:
                return BasicTargetedUsableItemDefinition.DeserializeFromTokens(dataTokens);
        }
    }
    public abstract string SerializeToString();

    /// <summary>
    /// Left must not be null; its subclass alone decides whether the two are equal.
    /// </summary>
    static bool AreDefinitionsEqual(UsableItemDefinition Left, UsableItemDefinition Right)
    {
        return Left.AreDefinitionsEqual_SubClass(Right);
    }
    protected abstract bool AreDefinitionsEqual_SubClass(UsableItemDefinition OtherDefinition);

    public static int GetIndexInNonCoOpDefinitionList(string DefinitionAsString)
    {
        UsableItemDefinition myDef = DeserializeFromString(DefinitionAsString);

        // A linear scan that returns the first match and -1 when nothing matches. For null input
        // myDef is null, and each list entry's subclass is asked to compare against null.
        for (int i = 0; i < UsableItemTypeData.NonCoOpDefinitionList.Count; i++)
            if (AreDefinitionsEqual(UsableItemTypeData.NonCoOpDefinitionList[i], myDef))
                return i;
        return -1;
    }
}
