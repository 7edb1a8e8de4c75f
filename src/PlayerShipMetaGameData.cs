using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Zenmevel.Universal;

/*
This is an unusual class, in that it is the Meta-to-Mini container for things.  Hence the name.  
It handles the special abilities, flagship type, etc - essentially all of the flagship stuff, and their persistence.
*/
public class PlayerShipMetaGameData //CD
{
	/// <summary>
	/// Saved as an int, so the enum's numeric values must stay stable for existing saves.
	/// </summary>
	public ShipType ShipType; //CE
	public int LostHullHealth; //CED
	public int CurrentDirectFireWeaponIndex; //not saved
	public readonly List<PlayerShipMetaGameData_SpecialAbility> SpecialAbilities = new List<PlayerShipMetaGameData_SpecialAbility>(); //CE
	/// <summary>
	/// Creates and stores a default design for this ship type the first time none is registered, so
	/// this getter can modify World.Instance.PlayerDesigns.
	/// </summary>
	public ShipDesign Design
	{
		get
		{
			ShipDesign result = World.Instance.PlayerDesigns[this.ShipType];
			if ( result == null )
			{
				ShipDesign temp = ShipDesign.Create( this.ShipType.GetData(), RaceType.None );
				World.Instance.PlayerDesigns[this.ShipType] = temp;
				result = temp;
			}
			return result;
		}
	}
	private PlayerShipMetaGameData() //constructor
	{
	}

	public static PlayerShipMetaGameData Create( ShipType ShipType )
	{
		PlayerShipMetaGameData result = new PlayerShipMetaGameData(); //SCA
	    result.ShipType = ShipType;
		return result; //SCA
	}

#region save/load system
	/// <summary>
	/// Field order here must match DeserializeFrom exactly: ship type, lost hull health, ability
	/// count, then each ability.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
	{
		Buffer.AddItem( (int)this.ShipType ); //CE
		Buffer.AddItem( this.LostHullHealth ); //CED
		Buffer.AddItem( this.SpecialAbilities.Count); //NoD
		for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
		{
			this.SpecialAbilities[i].SerializeTo( Buffer, IsForSendingOverNetwork ); //Is CE
		}
	}
	/// <summary>
	/// CurrentDirectFireWeaponIndex isn't read here, so it always starts at 0 after a load.
	/// </summary>
	public static PlayerShipMetaGameData DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
	{
		PlayerShipMetaGameData result = new PlayerShipMetaGameData();
		result.ShipType = (ShipType)InputBuffer.ReadInt32(); //CE
		result.LostHullHealth = InputBuffer.ReadInt32(); //CED
		int countOfSpecialAbilities = InputBuffer.ReadInt32();
		for ( int i = 0; i < countOfSpecialAbilities; i++ )
		{
			result.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) ); //Is CE
		}
		return result;
	}
#endregion save/load system
	/// <summary>
	/// Counts only entries with a flagship ability type, so n is the position among real abilities,
	/// not the list index; returns None when n is past the last one.
	/// </summary>
	public ShipSystemType GetNthSpecialAbility( int n )
	{
		int currentAbilityIndex = 0;
		for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
		{
			ShipSystemType subSystem = this.SpecialAbilities[i].SystemType;
			PlayerFlagshipAbilityType abilityType = subSystem.GetData().FlagshipAbilityType;
			if ( abilityType == PlayerFlagshipAbilityType.None )
				continue;

			if ( currentAbilityIndex == n )
				return subSystem;

			currentAbilityIndex++;
		}
		return ShipSystemType.None;
	}
	/// <summary>
	/// Index 3 to 5 maps to the design's AbilityType4 to AbilityType6. An index past the list end
	/// adds one entry at the end, not at that index.
	/// </summary>
	public void ReplaceWithProperSpecialAbilityOfTypeIfNotPresent( int SpecialAbilityIndex )
	{
		if ( SpecialAbilityIndex >= this.SpecialAbilities.Count )
			this.SpecialAbilities.Add( PlayerShipMetaGameData_SpecialAbility.Create( FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( SpecialAbilityIndex ) ) );
		else if ( this.SpecialAbilities[SpecialAbilityIndex].SystemType.GetData().FlagshipAbilityType !=
				 GetPlayerFlagshipAbilityTypeForIndex( SpecialAbilityIndex ) )
		{
			//we definitely have something in there, but it isn't the right type. 
			//Replace it with a proper one, as long as we have one, otherwise just leave it blank in that slot
			this.SpecialAbilities.RemoveAt( SpecialAbilityIndex );
			// May insert a None system when no unlocked, unused ability of the required type
			// exists, leaving that slot empty.
			this.SpecialAbilities.Insert( SpecialAbilityIndex, PlayerShipMetaGameData_SpecialAbility.Create( FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( SpecialAbilityIndex ) ) );
		}
	}
	private PlayerFlagshipAbilityType GetPlayerFlagshipAbilityTypeForIndex( int SpecialAbilityIndex )
	{
		// Any index other than 3, 4 or 5 falls through to this default.
		PlayerFlagshipAbilityType abilityType = PlayerFlagshipAbilityType.DirectFireWeapon; //this is used for default, but should never show up
		switch ( SpecialAbilityIndex )
		{
			case 3: abilityType = this.Design.TypeData.AbilityType4; break;
			case 4: abilityType = this.Design.TypeData.AbilityType5; break;
			case 5: abilityType = this.Design.TypeData.AbilityType6; break;
		}
		return abilityType;
	}
	/// <summary>
	/// Returns the first unlocked system of the slot's ability type that isn't already in
	/// SpecialAbilities, in unlock-list order.
	/// </summary>
	private ShipSystemType FindFirstNonDuplicateSpecialAbilityOfTypeForIndex( int SpecialAbilityIndex )
	{
		PlayerFlagshipAbilityType abilityType = this.GetPlayerFlagshipAbilityTypeForIndex( SpecialAbilityIndex );
		for ( int i = 0; i < World.Instance.PlayerUnlockedSpecialAbilities.Count; i++ )
		{
			ShipSystemType testSystemType = World.Instance.PlayerUnlockedSpecialAbilities[i];
			if ( testSystemType.GetData().FlagshipAbilityType != abilityType )
				continue; //bad type
			bool foundDup = false;
			for ( int j = 0; j < this.SpecialAbilities.Count; j++ )
			{
				if ( this.SpecialAbilities[j].SystemType == testSystemType )
				{
					foundDup = true;
					break;
				}
			}
			if ( foundDup )
				continue;
			return testSystemType; //found something!
		}
		return ShipSystemType.None; //just don't use anything in that slot
	}
	//repair
	public AbilityUseResultType GetCanDoRepair( AbilityUseResult Result )
	{
		// Checked first, so an undocked home fleet always reports HomeFleetNotDocked whatever
		// Result holds.
		if ( World.Instance.GetHomeFleetDockedNode( true, false ) == null )
			return AbilityUseResultType.HomeFleetNotDocked;
		if ( Result != null && //we generally skip this if Result is null because this is actually some sort of write bill operation
			 !Result.IsBeingGeneratedByThisProcess &&
			 Result.ResultType == AbilityUseResultType.HomeFleetNotDocked ) //but if we ask again and already know the answer is there, no reason to recalculate
			return AbilityUseResultType.HomeFleetNotDocked;
		// Unknown is returned when the fleet is docked, since no other blocking condition is
		// checked here.
		return AbilityUseResultType.Unknown;

	}
	public int GetTotalRepairCost()
	{
		return this.InnerGetTotalRepairCost( null );
	}
	private int InnerGetTotalRepairCost( ZenmevelCharacterBuffer tempBuffer )
	{
		// Always 0 here and writes nothing to tempBuffer, so WriteRepairBillToBuffer leaves the
		// buffer unchanged.
		return 0;
	}
	public void WriteRepairBillToBuffer( ZenmevelCharacterBuffer tempBuffer )
	{
		this.InnerGetTotalRepairCost( tempBuffer );
	}
	/// <summary>
	/// Restores hull and every ability's ammo by zeroing the lost amounts.
	/// </summary>
	public void DoAllRepairs()
	{
		this.LostHullHealth = 0;
		for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
		{
			PlayerShipMetaGameData_SpecialAbility ability = this.SpecialAbilities[i];
			ability.LostAmmo = 0;
		}
	}
	/// <summary>
	/// Applies to every entry with this system type; no match leaves all entries unchanged.
	/// </summary>
	public void SetLostAmmoForAbility( ShipSystemType SystemType, int LostAmmo )
	{
		for ( int i = 0; i < this.SpecialAbilities.Count; i++ )
		{
			if ( this.SpecialAbilities[i].SystemType == SystemType )
				this.SpecialAbilities[i].LostAmmo = LostAmmo;
		}
	}
}

public class PlayerShipMetaGameData_SpecialAbility //CD
{
	public ShipSystemType SystemType; //CE
	public int LostAmmo; //CE
	private PlayerShipMetaGameData_SpecialAbility() //constructor
	{
	}

	public static PlayerShipMetaGameData_SpecialAbility Create( ShipSystemType SystemType )
	{
		PlayerShipMetaGameData_SpecialAbility result = new PlayerShipMetaGameData_SpecialAbility(); //SCA
		result.SystemType = SystemType;
		return result; //SCA
	}

#region save/load system
	/// <summary>
	/// Order must match DeserializeFrom: system type, then lost ammo.
	/// </summary>
	public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
	{
		Buffer.AddItem( (int)this.SystemType ); //CE
		Buffer.AddItem( this.LostAmmo ); //CE
	}
	public static PlayerShipMetaGameData_SpecialAbility DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
	{
		PlayerShipMetaGameData_SpecialAbility result = new PlayerShipMetaGameData_SpecialAbility();
		result.SystemType = (ShipSystemType)InputBuffer.ReadInt32(); //CE
		result.LostAmmo = InputBuffer.ReadInt32(); //CE
		return result;
	}
#endregion save/load system
}
