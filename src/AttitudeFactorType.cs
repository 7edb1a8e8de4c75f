using System;
using UnityEngine;

#if DUPLICATE_DEFINITION
/// <summary>
/// Stored as a byte, so there can be at most 256 values including Length. The lookup arrays are
/// sized by Length.
/// </summary>
public enum AttitudeFactorType : byte
{
	None = 0,
	Base,
  RaceHatred,
  InfluenceWithPlayer,
  FederationAttitude,
  CouncilAttitude,
  SolarAxisAttitude,
  CultAttitude,
  TVAAttitude,
  PelterAttitude,
  SpyAttitude,
  RAFContact,
  FederationContact,
  Alliance,
  SameAlliance,
  RecentContact,
  RecentNonContact,
  PlanetStartedCouncilWar,
  PlanetHasCouncilWarAndRecentWarships,
  DiplomaticFireFight,
	Length
}
#endif
public static class AttitudeFactorTypeExtensionMethods {
	public static AttitudeFactorTypeData GetData(this AttitudeFactorType Type) {
		return AttitudeFactorTypeData.Lookup[(int)Type];
	}
}
public class ZenmevelEnumIndexedArray_AttitudeFactorType<T> {
  private readonly T[] internalArray;
  public ZenmevelEnumIndexedArray_AttitudeFactorType( AttitudeFactorType Length ) {
    internalArray = new T[(int)Length];
  }
  public T this[AttitudeFactorType key] {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}
