/*
 * Applies the same enum-to-record pattern to professions, where each record holds only a localized
 * name. The extension and the generic array index by casting the enum to int.
 */
using System;
using System.Linq;
using Zenmevel.Universal;

public static class ProfessionTypeExtensionMethods
{
	public static ProfessionTypeData GetData( this ProfessionType Type )
	{
		return ProfessionTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_ProfessionType<T>
{
	private readonly T[] internalArray;
	private readonly MetaMapNode debug_Parent;
	public ZenmevelEnumIndexedArray_ProfessionType( ProfessionType Length, MetaMapNode debug_Parent )
	{
		this.internalArray = new T[(int)Length];
		this.debug_Parent = debug_Parent;
	}
	/// <summary>
	/// Reports the allocated capacity, which is the int value of the Length passed to the
	/// constructor.
	/// </summary>
	public int Length
	{
		get { return this.internalArray.Length; }
	}
	public T this[ProfessionType key]
	{
		get { return this.internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}

public class ProfessionTypeData //Efd:
{
	public readonly ProfessionType Type;
	public readonly string Name;
	public ProfessionTypeData( ProfessionType Type ) //constructor
	{
		this.Type = Type;
		// This constructor has no valid flag. None and Length fall through as well, so every
		// record, including those two, gets a language lookup for its Name.
		switch (this.Type)
		{
			case ProfessionType.None:
			case ProfessionType.Length:
				break;
			case ProfessionType.Children:
			case ProfessionType.GroundSoldiers:
			case ProfessionType.Civilians:
				break;
			default:
				throw new Exception("ProfessionTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
		}
		this.Name = Language.Current.GetValue("ProfessionType_Name_" + this.Type);
	}

	#region Static method for enum-to-object
	/// <summary>
	/// Four slots, indexed by (int)ProfessionType.
	/// </summary>
	public static ProfessionTypeData[] Lookup = new ProfessionTypeData[4];
	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		// The loop starts at Children, so Initialize never fills the slots for values before
		// Children, and GetData returns null for them.
		for ( ProfessionType i = ProfessionType.Children; i < ProfessionType.Length; i++ )
		{
			Lookup[(int)i] = new ProfessionTypeData( i );
		}
	}
	#endregion
	

	public void PreloadAllImages()
	{
	}
	
}
