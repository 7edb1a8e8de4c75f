using System;
using System.Net.Mail;
using System.Security;
using Ionic.Zlib;
using UnityEngine;

#region Utility.Enums

/// <summary>
/// Extension class for arrays indexed by NodeEventType. THIS DOES NOT HANDLE EQUALITY; references to
/// two different instances are not the same value.
/// </summary>
public class ZenmevelEnumIndexedArray_NodeEventType<T> {
	private readonly T[] internalArray;
	/// <summary>
	/// The constructor takes an enum value as the size, so keys run from 0 up to one less than it;
	/// any key cast at or beyond that size throws IndexOutOfRangeException.
	/// </summary>
	public ZenmevelEnumIndexedArray_NodeEventType(NodeEventType Length) {
		this.internalArray = new T[(int)Length];
	}
	public T this[NodeEventType key] {
		get { return this.internalArray[(int)key]; }
		set { this.internalArray[(int)key] = value; }
	}
}

#endregion Utility.Enums
#region Utility.Extensions

public static class NodeEventTypeExtensionMethods {
    public static NodeEventTypeData GetData(this NodeEventType Type) {
        // Indexes the lookup by the enum's integer value, so its entries must follow the order of
        // NodeEventType.
        return NodeEventTypeData.Lookup[(int)Type];
    }
}

#endregion Utility.Extensions
