public static class StockpileItemTypeExtensionMethods {
	/// <summary>
	/// Just a neat way to do the lookup.
	/// </summary>
	public static StockpileItemTypeData GetData(this StockpileItemType Type) {
		return StockpileItemTypeData.Lookup[(int)Type];
	}
}
/// <summary>
/// Reminder: the end of each group of StockpileItemType values is called "length", and is a slight misnomer - it is not dynamic   <para />
/// </summary>
public class ZenmevelEnumIndexedArray_StockpileItemType<T> {
	private readonly T[] internalArray;
	/// <summary>
	/// Size the array with StockpileItemType.Length; the indexer casts straight to int and has no
	/// bounds check of its own.
	/// </summary>
	public ZenmevelEnumIndexedArray_StockpileItemType( StockpileItemType Length ) {
		internalArray = new T[(int)Length];
	}

	/// <summary>
	/// Get or set an element of the array from a variable of type StockpileItemType. <para />
	/// This is faster than allocating a new enum value and casting it in combination with the index operator or a call to get or set.
	/// </summary>
	public T this[StockpileItemType key] {
		get {
			return internalArray[(int)key];
		}
		set {
			internalArray[(int)key] = value;
		}
	}
}

public class StockpileItemTypeData {
	public readonly StockpileItemType Type;
	public readonly string Name;
	/// <summary>
	/// If OnlyShowIfHasAny is true, AND a node has zero of these elements, the element will not show up at all.
	/// </summary>
	public bool OnlyShowIfHasAny;
	public bool OnlyShowIfFederationHasFormed;
	public StockpileItemTypeData( StockpileItemType Type ) {
		this.Type = Type;
		switch ( this.Type ) {
			case StockpileItemType.None:
			case StockpileItemType.Length:
				break;

			case StockpileItemType.UncolonizedMoons:
			break;
			case StockpileItemType.Smugglers:
			break;
			case StockpileItemType.AntiFederationDemonstrators:
			case StockpileItemType.AntiFederationInsurgents:
				OnlyShowIfFederationHasFormed = true;
			break;
			case StockpileItemType.PersonnelTransports:
			break;
			case StockpileItemType.InfectedPopulation:
				OnlyShowIfHasAny = true;
			break;
			default:
				// Each new StockpileItemType needs a case here or Initialize throws.
				throw new System.Exception( "PlanetaryResourceTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
		}
		// The key is built from the enum name, for example "PlanetaryResourceType_Name_Smugglers",
		// so renaming a StockpileItemType also changes the text key it looks up.
		Name = Language.Current.GetValue( "PlanetaryResourceType_Name_" + this.Type );
	}

	#region Static access
	/// <summary>
	/// Lookup array for all the StockpileItemTypeData instances, indexed by the numeric representation of StockpileItemType. <para />
	/// Don't alter the contents of the returned array. <para />
	/// </summary>
	public static StockpileItemTypeData[] Lookup = new StockpileItemTypeData[(int)StockpileItemType.Length];

	private static bool HasInitialized = false;
	/// <summary>
	/// Both checks must pass for the row to show; a federation-only item stays hidden before the
	/// federation forms, even when the node holds some.
	/// </summary>
	public bool CalculateShouldShowFor(MetaMapNode Node) {
		if (OnlyShowIfFederationHasFormed && !World.Instance.HasFederationFormed)
			return false;
		// A zero or negative count hides the item only when OnlyShowIfHasAny is set.
		if (OnlyShowIfHasAny && Node.Stockpile[this.Type] <= 0)
			return false;
		return true;
	}

	public static void Initialize() {
		if ( HasInitialized )
			return;
		HasInitialized = true;

		// The loop starts at UncolonizedMoons, so the None slot stays null and GetData on None
		// returns null, unlike the other tables.
		for ( StockpileItemType i = StockpileItemType.UncolonizedMoons ; i < StockpileItemType.Length ; i++ ) {
			StockpileItemTypeData NewData = new StockpileItemTypeData( i );
			Lookup[(int)i] = NewData;
		}
	}
	#endregion

	public void PreloadAllImages() {
	}
}
