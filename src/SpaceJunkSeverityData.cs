/*
 * Tabulates space junk spawning for each severity level from 0 to 10: the spawn interval range,
 * the junk cap and the speed multiplier range. Initialize fills Lookup once, and Debris.Create
 * reads the entry for the combat's severity to scale junk speed.
 */
using System;

using Zenmevel.Universal;
using Zenmevel.HotM.Core;

public class SpaceJunkSeverityData
{
	public readonly float MinSpawnInterval;
	public readonly float MaxSpawnInterval;
	public readonly int MaxJunk;
	public readonly float MinSpeedMultiplier;
	public readonly float MaxSpeedMultiplier;

	/// <summary>
	/// Eleven slots, one per severity case. An index above 10 fails, and every slot is null until
	/// Initialize runs.
	/// </summary>
	public static SpaceJunkSeverityData[] Lookup = new SpaceJunkSeverityData[11];

	public SpaceJunkSeverityData( int Severity )
	{
		switch ( Severity )
		{
			// Severity 0 has a junk cap of zero and an interval of 1000 after scaling.
			case 0: MinSpawnInterval = 1000000; MaxSpawnInterval = 1000000; MaxJunk = 0;	MinSpeedMultiplier = 1.0f; MaxSpeedMultiplier = 1.2f; break;
			case 1: MinSpawnInterval = 1400; MaxSpawnInterval = 2800; MaxJunk = 2;	MinSpeedMultiplier = 1.0f; MaxSpeedMultiplier = 1.2f; break;
			case 2: MinSpawnInterval = 1200; MaxSpawnInterval = 2600; MaxJunk = 4;	MinSpeedMultiplier = 1.0f; MaxSpeedMultiplier = 1.2f; break;
			case 3: MinSpawnInterval = 1200; MaxSpawnInterval = 2400; MaxJunk = 6;	MinSpeedMultiplier = 1.1f; MaxSpeedMultiplier = 1.3f; break;
			case 4: MinSpawnInterval = 1000; MaxSpawnInterval = 2200; MaxJunk = 8;	MinSpeedMultiplier = 1.1f; MaxSpeedMultiplier = 1.3f; break;
			case 5: MinSpawnInterval = 1000; MaxSpawnInterval = 2000; MaxJunk = 10;	MinSpeedMultiplier = 1.1f; MaxSpeedMultiplier = 1.3f; break;
			case 6: MinSpawnInterval = 1000; MaxSpawnInterval = 1800; MaxJunk = 12;	MinSpeedMultiplier = 1.1f; MaxSpeedMultiplier = 1.4f; break;
			case 7: MinSpawnInterval = 800; MaxSpawnInterval = 1600; MaxJunk = 15;	MinSpeedMultiplier = 1.1f; MaxSpeedMultiplier = 1.4f; break;
			case 8: MinSpawnInterval = 800; MaxSpawnInterval = 1400; MaxJunk = 18;	MinSpeedMultiplier = 1.3f; MaxSpeedMultiplier = 1.8f; break;
			case 9: MinSpawnInterval = 600; MaxSpawnInterval = 1000; MaxJunk = 21;	MinSpeedMultiplier = 1.3f; MaxSpeedMultiplier = 1.8f; break;
			case 10: MinSpawnInterval = 400; MaxSpawnInterval = 800; MaxJunk = 24;	MinSpeedMultiplier = 1.3f; MaxSpeedMultiplier = 1.8f; break;
			default:
				throw new Exception("SpaceJunkSeverityData.ctor: no switch case defined for '" + Severity + "'!");
		}

		// The table intervals are divided by 1000, so severity 10's 400 to 800 becomes 0.4 to 0.8.
		MinSpawnInterval /= 1000f;
		MaxSpawnInterval /= 1000f;
	}

	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;

		for ( int i = 0; i < Lookup.Length; i++ )
		{
			Lookup[i] = new SpaceJunkSeverityData( i );
		}
	}
}
