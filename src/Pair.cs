/// <summary>
/// Holds two values of possibly different types in one value type, built through the static Create
/// method.
/// </summary>
public struct Pair<LeftType, RightType>
{
    public LeftType LeftItem;
    public RightType RightItem;
    public static Pair<LeftType, RightType> Create(LeftType LeftTypeItem, RightType RightTypeItem)
    {
        // Declared without new, so both fields must be assigned before the struct can be returned.
        Pair<LeftType, RightType> newPair;
        newPair.LeftItem = LeftTypeItem;
        newPair.RightItem = RightTypeItem;
        return newPair;
    }
}
