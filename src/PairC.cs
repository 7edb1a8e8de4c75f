/// <summary>
/// Holds two values, possibly of different types, as a mutable pair.
/// </summary>
public class PairC<LeftType, RightType> {
	public LeftType LeftItem;
	public RightType RightItem;

	public PairC( LeftType LeftItem, RightType RightItem )
	{
		this.LeftItem = LeftItem;
		this.RightItem = RightItem;
	}
}
