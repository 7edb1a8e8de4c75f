/// <summary>
/// A new struct that contains three items of three different types.
/// </summary>
/// <typeparam name="FirstType">The first item.</typeparam>
/// <typeparam name="SecondType">The second item.</typeparam>
/// <typeparam name="ThirdType">The third item.</typeparam>
public struct ThreeTuple<FirstType, SecondType, ThirdType>
{
    /// <summary>
    /// A value type; assigning it copies all three fields.
    /// </summary>
    public FirstType FirstItem;
    public SecondType SecondItem;
    public ThirdType ThirdItem;
    /// <summary>
    /// Each field is assigned before return, as C# requires for an unconstructed struct local.
    /// </summary>
    public static ThreeTuple<FirstType, SecondType, ThirdType> Create(FirstType FirstItem, SecondType SecondItem, ThirdType ThirdItem)
    {
        ThreeTuple<FirstType, SecondType, ThirdType> newTuple;
        newTuple.FirstItem = FirstItem;
        newTuple.SecondItem = SecondItem;
        newTuple.ThirdItem = ThirdItem;
        return newTuple;
    }
}
