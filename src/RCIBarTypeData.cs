/*
 * Holds one record per bar type with its display color, icon and localized name and description.
 * The records are built once into Lookup by Initialize and reached through GetData. The generic
 * array gives one value per bar type, and Length reports its capacity.
 */
using System;
using System.Linq;
using Zenmevel.Universal;

public static class RCIBarTypeExtensionMethods
{
	public static RCIBarTypeData GetData( this RCIBarType Type )
	{
		return RCIBarTypeData.Lookup[(int)Type];
	}
}

public class ZenmevelEnumIndexedArray_RCIBarType<T>
{
	private readonly T[] internalArray;
	public ZenmevelEnumIndexedArray_RCIBarType( RCIBarType Length )
	{
		this.internalArray = new T[(int)Length];
	}
	public int Length
	{
		get { return this.internalArray.Length; }
	}
	public T this[RCIBarType key]
	{
		get { return this.internalArray[(int)key]; }
		set { internalArray[(int)key] = value; }
	}
}
public class RCIBarTypeData //Efd:
{
	public readonly RCIBarType Type;
	public readonly string Name;
	public readonly string Description;
	public readonly GameImage Icon;
	/// <summary>
	/// The white default is kept by None and Length. Each valid case replaces it with RGB
	/// components on a 0 to 255 scale.
	/// </summary>
	public readonly UnityEngine.Color Color = ColorMath.White;
	public RCIBarTypeData( RCIBarType Type ) //constructor
	{
		this.Type = Type;
		bool valid = true;
		// Stays empty for None and Length, but the icon is only loaded when valid is true, so the
		// empty name is never used in a path.
		string IconFileName = string.Empty;
		switch (this.Type)
		{
			case RCIBarType.None:
			case RCIBarType.Length:
				valid = false;
				break;
			case RCIBarType.Economic:
				Color = ColorMath.FromRGB( 128,216,244 );
				IconFileName = "Economic";
				break;
			case RCIBarType.Medical:
				Color = ColorMath.FromRGB( 240,245,91 );
				IconFileName = "Medical";
				break;
			case RCIBarType.Environmental:
				Color = ColorMath.FromRGB( 126,193,37 );
				IconFileName = "Enviroment";
				break;
			case RCIBarType.PublicOrder:
				Color = ColorMath.FromRGB( 170,102,233 );
				IconFileName = "PublicOrder";
				break;
			default:
				throw new Exception("RCIBarTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
		}
		if ( valid ) {
			this.Name = Language.Current.GetValue("RCIBarType_Name_" + this.Type);
			this.Description = Language.Current.GetValue("RCIBarType_Description_" + this.Type);
			// The icon path is "Misc/" plus the file name chosen in the switch, loaded with 24 as
			// the size argument.
			this.Icon = Game.Instance.LoadImage("Misc/" + IconFileName, 24, CompressionType.OptionalCompressed, UnityEngine.TextureWrapMode.Clamp );
		}
	}

	#region Static method for enum-to-object
	/// <summary>
	/// Five slots. Initialize fills one slot per value from None up to, but not including, Length.
	/// </summary>
	public static RCIBarTypeData[] Lookup = new RCIBarTypeData[5];
	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		for ( RCIBarType i = RCIBarType.None; i < RCIBarType.Length; i++ )
		{
			Lookup[(int)i] = new RCIBarTypeData( i );
		}
	}
	#endregion
	

	public void PreloadAllImages()
	{
	}
	
}
