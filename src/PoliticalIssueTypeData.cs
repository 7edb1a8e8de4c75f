/*
 * Maps each political issue type to a record that holds its localized name, and makes it reachable
 * through the GetData extension. The static Lookup is filled once by Initialize. The generic array
 * class stores one value per issue type, indexed by casting the enum key to int.
 */
using System;
using System.Linq;
using Zenmevel.Universal;

public static class PoliticalIssueTypeExtensionMethods
{
	public static PoliticalIssueTypeData GetData( this PoliticalIssueType Type )
	{
		// Returns null until Initialize has filled this slot. An int value outside the array
		// bounds throws.
		return PoliticalIssueTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_PoliticalIssueType<T>
{
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_PoliticalIssueType( PoliticalIssueType Length )
	{
		// The capacity is the int value of the Length argument, normally
		// PoliticalIssueType.Length.
		this.internalArray = new T[(int)Length];
	}
	public T this[PoliticalIssueType key]
	{
		get { return this.internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
public class PoliticalIssueTypeData //Efd:
{
	public readonly PoliticalIssueType Type;
	public readonly string Name;
	public PoliticalIssueTypeData( PoliticalIssueType Type ) //constructor
	{
		this.Type = Type;
		bool valid = true;
		// Every named issue case only breaks out, so each one goes on to the name lookup. None and
		// Length are excluded through valid.
		switch (this.Type)
		{
			case PoliticalIssueType.None:
			case PoliticalIssueType.Length:
				valid = false;
				break;
				
			case PoliticalIssueType.ProWar:
				break;
			case PoliticalIssueType.ProTechnologySpread:
				break;
			case PoliticalIssueType.ProTrade:
				break;
			case PoliticalIssueType.ProFederation:
				break;
			case PoliticalIssueType.ProInfrastructure:
				break;
			case PoliticalIssueType.AntiTax:
				break;
			case PoliticalIssueType.AntiCrime:
				break;
			case PoliticalIssueType.ProEnvironment:
				break;
			case PoliticalIssueType.ProHealthcare:
				break;
			default:
				throw new Exception("PoliticalIssueTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
		}
		if ( valid ) {
			this.Name = Language.Current.GetValue("PoliticalIssueType_Name_" + this.Type);
		}
	}

	#region Static method for enum-to-object
	/// <summary>
	/// Fixed at 10 slots. Initialize writes one slot per value from None up to, but not including,
	/// Length.
	/// </summary>
	public static PoliticalIssueTypeData[] Lookup = new PoliticalIssueTypeData[10];
	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		for ( PoliticalIssueType i = PoliticalIssueType.None; i < PoliticalIssueType.Length; i++ )
		{
			Lookup[(int)i] = new PoliticalIssueTypeData( i );
		}
	}
	#endregion
	

	public void PreloadAllImages()
	{
	}
	
}
