/// <summary>
/// New class, a Pair that instead of being a value type (struct) is a reference type (class)
/// </summary>
/// <typeparam name="LeftType">The item on the left side.</typeparam>
/// <typeparam name="RightType">The item on the right side.</typeparam>
public class RefPair<LeftType, RightType>
{
    public LeftType LeftItem;
    public RightType RightItem;

    public RefPair(LeftType LeftItem, RightType RightItem)
    {
        this.LeftItem = LeftItem;
        this.RightItem = RightItem;
    }

    /// <summary>
    /// In place of what we'd normally do on a struct - dump its contents into a burger (an object) to get something made of reference types.
    /// </summary>
    public static RefPair<LeftType, RightType> Create(LeftType LeftItem, RightType RightItem)
    {
        // Returns a new object holding the same field values, not copies of what they refer to.
        RefPair<LeftType, RightType> burger = new RefPair<LeftType,RightType>(LeftItem, RightItem);
        return burger;
    }

    /// <summary>
    /// A shallow copy: both pairs point to the same items if those are reference types.
    /// </summary>
    public RefPair<LeftType, RightType> Clone()
    {
        return Create(LeftItem, RightItem);
    }
}
