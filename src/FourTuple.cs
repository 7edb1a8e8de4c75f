/// <summary>
/// A new struct that contains four items of four different types.
/// </summary>
/// <typeparam name="FirstType">The first item.</typeparam>
/// <typeparam name="SecondType">The second item.</typeparam>
/// <typeparam name="ThirdType">The third item.</typeparam>
/// <typeparam name="FourthType">The fourth item.</typeparam>
public struct FourTuple<FirstType, SecondType, ThirdType, FourthType>
{
    /// <summary>
    /// A value type; assigning it copies all four fields.
    /// </summary>
    public FirstType FirstItem;
    public SecondType SecondItem;
    public ThirdType ThirdItem;
    public FourthType FourthItem;
    /// <summary>
    /// Each field is assigned before return, as C# requires for an unconstructed struct local.
    /// </summary>
    public static FourTuple<FirstType, SecondType, ThirdType, FourthType> Create(FirstType FirstItem, SecondType SecondItem, ThirdType ThirdItem, FourthType FourthItem)
    {
        FourTuple<FirstType, SecondType, ThirdType, FourthType> newTuple;
        newTuple.FirstItem = FirstItem;
        newTuple.SecondItem = SecondItem;
        newTuple.ThirdItem = ThirdItem;
        newTuple.FourthItem = FourthItem;
        return newTuple;
    }
}
