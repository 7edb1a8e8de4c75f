public static class ShipPriorityTypeExtensionMethods {
	/// <summary>
	/// Just a neat way to do the lookup.
	/// </summary>
	public static ShipPriorityTypeData GetData(this ShipPriorityType Type) {
		return ShipPriorityTypeData.Lookup[(int)Type];
	}
}
/// <summary>
/// Reminder: the end of each group of ShipPriorityType values is called "length", and is a slight misnomer - it is not dynamic   <para />
/// </summary>
public class ZenmevelEnumIndexedArray_ShipPriorityType<T> {
	private readonly T[] internalArray;
	/// <summary>
	/// Pass ShipPriorityType.Length so every real kind has a slot; passing a smaller value makes
	/// higher kinds throw IndexOutOfRangeException.
	/// </summary>
	public ZenmevelEnumIndexedArray_ShipPriorityType( ShipPriorityType Length ) {
		internalArray = new T[(int)Length];
	}

	/// <summary>
	/// Get or set an element of the array from a variable of type ShipPriorityType. <para />
	/// This is faster than allocating a new enum value and casting it in combination with the index operator or a call to get or set.
	/// </summary>
	public T this[ShipPriorityType key] {
		get {
			return internalArray[(int)key];
		}
		set {
			internalArray[(int)key] = value;
		}
	}
}

public class ShipPriorityTypeData {
	public readonly ShipPriorityType Type;

	public readonly bool AvailableForAttackDuty;

	public ShipPriorityTypeData( ShipPriorityType Type ) {
		this.Type = Type;

		// None and Length are marked as not saved, but the flag is not used afterwards, so it
		// changes nothing.
		bool IncludedInSaving = true;
		switch ( this.Type ) {
			case ShipPriorityType.None:
			case ShipPriorityType.Length:
				IncludedInSaving = false;
				break;
			case ShipPriorityType.DefendPlanet:
				break;
			case ShipPriorityType.DefendOutpost:
			break;
			case ShipPriorityType.PeacefulPatrolling:
				// Only PeacefulPatrolling, Picket and Raiding may join attacks; every other kind
				// keeps the default false.
				AvailableForAttackDuty = true;
				break;
			case ShipPriorityType.Picket:
				AvailableForAttackDuty = true;
				break;
			case ShipPriorityType.Raiding:
				AvailableForAttackDuty = true;
			break;
			case ShipPriorityType.Suppressing:
			break;
			default:
				// Every enum value needs its own case here, so adding a ShipPriorityType without
				// one makes Initialize throw on the first run.
				throw new System.Exception( "ShipPriorityTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
		}
		if ( IncludedInSaving ) {
		}
	}

	#region Static access
	/// <summary>
	/// Lookup array for all the ShipPriorityTypeData instances, indexed by the numeric representation of ShipPriorityType. <para />
	/// Don't alter the contents of the returned array. <para />
	/// </summary>
	public static ShipPriorityTypeData[] Lookup = new ShipPriorityTypeData[(int)ShipPriorityType.Length];
	private static bool HasInitialized = false;
	public static void Initialize() {
		if ( HasInitialized )
			return;
		HasInitialized = true;

		// Initialize fills every slot from None up to but not including Length, so GetData works
		// for None too; calling it again does nothing, and GetData returns null for every kind
		// until it has run once.
		for ( ShipPriorityType i = ShipPriorityType.None ; (int)i < (int)ShipPriorityType.Length ; i++ ) {
			Lookup[(int)i] = new ShipPriorityTypeData( i );
		}
	}
	#endregion

	#region Tactical data
	public void PreloadAllImages() {
	}
	#endregion
}
