/*
 * Represents one piece of floating combat debris. Create picks its starting velocity, spin and
 * fade-in by spawn case, adds it to the current combat's DebrisObjects list, and can seed a small
 * cluster around it. Each step, DoDebrisStepLogic spins and moves it, bends its vertical motion by
 * the location's gravity well, and reports when it has left its allowed area. RenderDebris draws
 * it with a fade-in alpha and a zoom-based scale. SerializeTo and DeserializeFrom write and read
 * the same nine values in the same order, with random values drawn from
 * World.Instance.CombatRandom and per-type values taken from DebrisTypeData.
 */
using System;
using System.IO;

using UnityEngine;

using Zenmevel.Universal;
using Zenmevel.HotM.Core;
using Zenmevel.HotM.ExternalVis;

public class Debris
{
	public DebrisTypeData TypeData;
	public Vector2 WorldLocation = ZenmevelPoint.ZeroZeroPoint.ToVector2();
	public Vector2 CurrentVector;
	/// <summary>
	/// Starts at -1. Create's ship branch never sets it, so debris from a ship keeps -1 and zero
	/// spin, while the other branches roll a value from 0 to 2π.
	/// </summary>
	public double CurrentAngleRadians = -1;
	public float RotationSpeedRadians;
	public bool NotSpawnedNaturally = false;
	/// <summary>
	/// Set to 0.75 only for naturally spawned space junk. RenderDebris maps it to alpha, and
	/// DoDebrisStepLogic counts it down, letting it go below zero.
	/// </summary>
	public float RemainingFadeInTime = 0f;

	public delegate void ProcessorDelegate( Debris Item );


	/// <summary>
	/// Private, so debris comes only from Create or DeserializeFrom. The type data is resolved
	/// first because PreloadAllImages reads it.
	/// </summary>
	private Debris( DebrisType Type )
	{
		TypeData = Type.GetData();

		PreloadAllImages();
	}

	private static CombatEncounter Combat { get { return World.Instance.CurrentCombat; } }

	/// <summary>
	/// A non-null Ship takes precedence over the type's space-junk flag. SeedCluster asks for 1 to
	/// 4 extra pieces of the same type nearby.
	/// </summary>
	public static Debris Create( DebrisType Type, ZenmevelPoint Location, Ship Ship, bool SeedCluster )
	{
		Debris NewDebris = new Debris( Type );

		NewDebris.WorldLocation = Location.ToVector2();

		if ( Ship != null )
		{
			NewDebris.NotSpawnedNaturally = true;

			// Ship-spawned debris scatters at 36 to 44 units in a random whole-degree heading.
			float Speed = 40f * World.Instance.CombatRandom.NextFloat( 0.9f, 1.1f );
			if ( Speed > 0 )
			{
				float Radians = (float)(Mat.DegreesToRadiansD( World.Instance.CombatRandom.Next( 0, 360 ) ));
				NewDebris.CurrentVector.x = (float)Math.Cos( Radians ) * Speed;
				NewDebris.CurrentVector.y = (float)Math.Sin( Radians ) * Speed;
			}
		}
		else if ( NewDebris.TypeData.IsSpaceJunk )
		{
			NewDebris.RemainingFadeInTime = 0.75f;
			// Without a current combat, space junk keeps zero velocity but still gets its spin and
			// angle below.
			if ( Combat != null )
			{
				SpaceJunkSeverityData SeverityData = SpaceJunkSeverityData.Lookup[ Combat.SpaceJunkSeverity ];

				// Speed is 200 times the severity's multiplier range, e.g. severity 8 gives 1.3 to
				// 1.8, so 260 to 360.
				float Speed = 200f * World.Instance.CombatRandom.NextFloat( SeverityData.MinSpeedMultiplier, SeverityData.MaxSpeedMultiplier );
				if ( Speed > 0 )
				{
					// Aims at the combat center, then jitters the heading by up to 5 degrees
					// either way, so junk drifts across the play area.
					float Radians = (float)Mat.AngleBetweenPointsRadiansDouble( Location, Configuration.CombatCenter );
					Radians = (float)Mat.SafeAngleAddRadians( Radians, (float)(5.0 * (Math.PI / 180.0)) * World.Instance.CombatRandom.NextFloat( -1, 1 ) );
					NewDebris.CurrentVector.x = (float)Math.Cos( Radians ) * Speed;
					NewDebris.CurrentVector.y = (float)Math.Sin( Radians ) * Speed;
				}
			}

			NewDebris.RotationSpeedRadians = NewDebris.TypeData.RotationSpeedRadiansMax * World.Instance.CombatRandom.NextFloat( -1, 1 );
			NewDebris.CurrentAngleRadians = World.Instance.CombatRandom.NextFloat( 0, 6.28318548f );
		}
		else
		{
			// Other debris scales a base of 100 by the type's own speed multipliers, in a fully
			// random heading.
			float Speed = 100f * World.Instance.CombatRandom.NextFloat( NewDebris.TypeData.SpeedMinMultiplier, NewDebris.TypeData.SpeedMaxMultiplier );
			if ( Speed > 0 )
			{
				float Radians = World.Instance.CombatRandom.NextFloat( 0, 6.28318548f );
				NewDebris.CurrentVector.x = (float)Math.Cos( Radians ) * Speed;
				NewDebris.CurrentVector.y = (float)Math.Sin( Radians ) * Speed;
			}

			NewDebris.RotationSpeedRadians = NewDebris.TypeData.RotationSpeedRadiansMax * World.Instance.CombatRandom.NextFloat( -1, 1 );
			NewDebris.CurrentAngleRadians = World.Instance.CombatRandom.NextFloat( 0, 6.28318548f );
		}

		// The parent is added before any cluster members, which Create adds to the same list
		// through its own recursive calls.
		Combat.DebrisObjects.Add( NewDebris );

		if ( SeedCluster )
		{
			int ClusterSize = World.Instance.CombatRandom.Next( 1, 5 ); //up to 4
			for ( int i = 0; i < ClusterSize; i++ )
			{
				// Each member is placed 100 to 300 units from the parent, then nudged away from
				// other debris. The first point that can't be cleared ends the cluster early, so
				// it may have fewer members than were rolled.
				ZenmevelPoint SeedPoint = Mat.GetRandomPointFromCircleCenter( World.Instance.CombatRandom, ZenmevelPoint.FromUnityVector2( NewDebris.WorldLocation ), 100, 300 );
				bool CouldAvoidCollision;
				SeedPoint = Combat.Helper_OffsetDebrisSeedingPointToAvoidCollision( Type.GetData(), SeedPoint, out CouldAvoidCollision );
				if ( !CouldAvoidCollision )
					break;

				// Passing false stops further seeding. Copying the parent's vector makes the
				// cluster drift together, while each piece keeps its own spin and angle.
				Debris NewCluster = Debris.Create( Type, SeedPoint, Ship, false );
				NewCluster.CurrentVector = NewDebris.CurrentVector;
			}
		}

		return NewDebris;
	}

	/// <summary>
	/// Writes nine values whose order must match DeserializeFrom exactly. The double angle is
	/// narrowed to float here.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
	{
		Buffer.AddItem( (int)TypeData.Type );
		Buffer.AddItem( WorldLocation.x );
		Buffer.AddItem( WorldLocation.y );
		Buffer.AddItem( (float)CurrentAngleRadians );
		Buffer.AddItem( CurrentVector.x );
		Buffer.AddItem( CurrentVector.y );
		Buffer.AddItem( RotationSpeedRadians );
		Buffer.AddItem( NotSpawnedNaturally );
		Buffer.AddItem( RemainingFadeInTime );
	}

	/// <summary>
	/// Builds through the private constructor rather than Create, so no combat random numbers are
	/// drawn and the result is not added to DebrisObjects here.
	/// TimeUntilNextDistanceFromCenterCheck is not stored and restarts at zero.
	/// </summary>
	public static Debris DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
	{
		DebrisType Type = (DebrisType)InputBuffer.ReadInt32();
		Debris ReturnMe = new Debris( Type );

		ReturnMe.WorldLocation.x = InputBuffer.ReadFloat();
		ReturnMe.WorldLocation.y = InputBuffer.ReadFloat();
		ReturnMe.CurrentAngleRadians = InputBuffer.ReadFloat();
		ReturnMe.CurrentVector.x = InputBuffer.ReadFloat();
		ReturnMe.CurrentVector.y = InputBuffer.ReadFloat();
		ReturnMe.RotationSpeedRadians = InputBuffer.ReadFloat();
		ReturnMe.NotSpawnedNaturally = InputBuffer.ReadBool();
		ReturnMe.RemainingFadeInTime = InputBuffer.ReadFloat();

		return ReturnMe;
	}
	public void PreloadAllImages()
	{
		TypeData.PreloadAllImages();
	}

	/// <summary>
	/// Starts at zero, so the distance check in DoDebrisStepLogic runs on the first step. While
	/// positive, it is counted down by Game.Instance.GameDeltaTime rather than the step's own
	/// delta.
	/// </summary>
	float TimeUntilNextDistanceFromCenterCheck;
	public void RenderDebris( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
	{
		Color TempColor = ColorMath.White;
		if ( RemainingFadeInTime > 0f )
		{
			// Alpha rises from 0 at 0.75 left to 255 at zero, e.g. 0.25 left gives 255*0.5/0.75 =
			// 170.
			int NewAlpha = Mathf.RoundToInt( 255f * (0.75f - RemainingFadeInTime) / 0.75f );
			TempColor = ColorMath.FromARGB( NewAlpha, TempColor );
		}


		GameImage img = TypeData.Image;
		if ( img == null )
			return;

		// Debris with a negative x is not drawn.
		if ( WorldLocation.x < 0 )
			return;
		
		float Angle = Mat.RadiansToDegrees( (float)CurrentAngleRadians );
		float AdjustedScale = 1f;
		// Below zoom 1 the sprite is enlarged by the zoom shortfall, e.g. zoom 0.6 draws at scale
		// 1.4.
		if ( Game.Instance.Zoom < 1f )
			AdjustedScale += ( 1f - Game.Instance.Zoom ) * 1f;

		R.DrawImageScaled( img, Mathf.RoundToInt( WorldLocation.x ), Mathf.RoundToInt( WorldLocation.y ), TempColor, ShaderType.Normal, Angle, 0, AdjustedScale, false, false, true, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.Combat_DebrisUnsorted );
	}

	public void UpdateNonFixedAnimations()
	{
		//nothing for now
	}

	/// <summary>
	/// Advances one step and returns true once the debris is outside its allowed area, false
	/// otherwise.
	/// </summary>
	public bool DoDebrisStepLogic( float EffectiveDeltaTime )
	{
		RemainingFadeInTime -= EffectiveDeltaTime;

		CurrentAngleRadians = Mat.SafeAngleAddRadians( CurrentAngleRadians, RotationSpeedRadians * EffectiveDeltaTime );

		WorldLocation.x += (CurrentVector.x * EffectiveDeltaTime);
		float YDelta = EffectiveDeltaTime;
		// Only vertical motion is scaled by gravity. gravMod is fetched with a flag telling
		// whether the y velocity is negative.
		if ( Combat.Location.GetData().GravWellIntensity > 0 )
		{
			float gravMod = Combat.GetGravityModifierFor( true, CurrentVector.y < 0 );
			if ( CurrentVector.x == 0 ) //basically, x counts for double, so it's 100% if it's all x
				YDelta *= 1f + gravMod;
			else
			{
				float mod;
				// mod shares the gravity effect by how vertical the motion is. For (30, 60) it is
				// 1 - 0.5*0.5 = 0.75; for (60, 30) it is 0.5*0.5 = 0.25. Both formulas meet at 0.5
				// when |x| equals |y|.
				if ( Math.Abs( CurrentVector.y ) > Math.Abs( CurrentVector.x ) )
					mod = 1f - (0.5f * (Math.Abs( CurrentVector.x ) / Math.Abs( CurrentVector.y )));
				else if ( Math.Abs( CurrentVector.y ) < Math.Abs( CurrentVector.x ) )
					mod = 0.5f * (Math.Abs( CurrentVector.y ) / Math.Abs( CurrentVector.x ));
				else
					mod = 0.5f;

				YDelta *= 1f + (gravMod * mod);
			}
		}
		
		WorldLocation.y += (CurrentVector.y * YDelta);

		EmitOnMovementParticleEffects();

		if ( TypeData.RemovedIfOutsidePlayArea )
		{
			// Types flagged RemovedIfOutsidePlayArea are removed by distance from the combat
			// center: once approximately at or beyond the effective despawn radius, the method
			// returns true.
			if ( TimeUntilNextDistanceFromCenterCheck > 0f )
				TimeUntilNextDistanceFromCenterCheck -= Game.Instance.GameDeltaTime;
			else if ( Mat.ApproxDistanceBetweenPointsFast( this.WorldLocation, Configuration.CombatCenter.ToVector2(), Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius() ) >= Combat.GetEffective_CombatDebrisDespawnSpawnEndRadius() )
				return true;
		}
		else
		{
			// Other debris is removed only when it crosses to a negative x or y.
			if ( WorldLocation.x < 0 || WorldLocation.y < 0 )
				return true;
		}

		return false;
	}

	private void EmitOnMovementParticleEffects()
	{
	}
}
