/*
 * Builds one record for each player relationship, holding a localized name, a sort order, a versus
 * flag and whether it can be played by one or two players. Initialize runs once. It fills
 * FullList, OnePlayerList, TwoPlayerList and the dictionary, then sorts the three lists by
 * OrderIndex and then by name. It then copies the sorted one- and two-player lists into
 * OnePlayerTypes and TwoPlayerTypes, so those enum lists keep the same order. Initialize must run
 * before any of these collections are read.
 */
using System;
using System.Collections.Generic;

public class PlayerRelationshipData
{
	public const int LOWEST_PLAYER_RELATIONSHIP_ORDINAL = 1;

	public static List<PlayerRelationshipData> FullList = new List<PlayerRelationshipData>();

	public static List<PlayerRelationshipData> OnePlayerList = new List<PlayerRelationshipData>();

	public static List<PlayerRelationshipData> TwoPlayerList = new List<PlayerRelationshipData>();

	public static List<PlayerRelationship> OnePlayerTypes = new List<PlayerRelationship>();

	public static List<PlayerRelationship> TwoPlayerTypes = new List<PlayerRelationship>();

	public static Dictionary<PlayerRelationship, PlayerRelationshipData> Dictionary = new Dictionary<PlayerRelationship, PlayerRelationshipData>();

	private static bool HasInitialized;

	public string Name = "";

	public PlayerRelationship Type = PlayerRelationship.Length;

	public bool IsVs;

	public bool CanBePlayedOnePlayer = true;

	public bool CanBePlayedTwoPlayer = true;

	public int OrderIndex;

	public PlayerRelationshipData(PlayerRelationship Type)
	{
		this.Type = Type;
		// The Length sentinel keeps an empty Name and the default flags.
		if (this.Type == PlayerRelationship.Length)
		{
			return;
		}
		this.Name = Language.Current.GetValue(string.Concat("PR_", this.Type));
		// IsVs is derived from the enum member's name, so renaming a member changes whether it
		// counts as versus.
		this.IsVs = this.Type.ToString().StartsWith("VS");
		switch (this.Type)
		{
			case PlayerRelationship.Normal:
			{
				this.OrderIndex = 0;
				return;
			}
			// The three CoOp relationships are two-player only. No case clears
			// CanBePlayedTwoPlayer, so every relationship goes into TwoPlayerList.
			case PlayerRelationship.CoOpSunOrMoon:
			{
				this.OrderIndex = 1;
				this.CanBePlayedOnePlayer = false;
				return;
			}
			case PlayerRelationship.CoOpItemBuddies:
			{
				this.OrderIndex = 2;
				this.CanBePlayedOnePlayer = false;
				return;
			}
			case PlayerRelationship.CoOpBlockVaporizer:
			{
				this.OrderIndex = 3;
				this.CanBePlayedOnePlayer = false;
				return;
			}
			case PlayerRelationship.VSGarbage:
			{
				this.OrderIndex = 4;
				return;
			}
			case PlayerRelationship.VSEndurance:
			{
				this.OrderIndex = 5;
				return;
			}
			case PlayerRelationship.VSFreeform:
			{
				this.OrderIndex = 6;
				return;
			}
			case PlayerRelationship.VSRace:
			{
				this.OrderIndex = 7;
				return;
			}
			// A relationship with no case here keeps OrderIndex 0 and is sorted by name alongside
			// Normal.
			default:
			{
				return;
			}
		}
	}

	public static void Initialize()
	{
		if (PlayerRelationshipData.HasInitialized)
		{
			return;
		}
		PlayerRelationshipData.HasInitialized = true;
		for (PlayerRelationship i = PlayerRelationship.Normal; i < PlayerRelationship.Length; i++)
		{
			PlayerRelationshipData playerRelationshipDatum = new PlayerRelationshipData(i);
			if (playerRelationshipDatum.CanBePlayedOnePlayer)
			{
				PlayerRelationshipData.OnePlayerList.Add(playerRelationshipDatum);
			}
			if (playerRelationshipDatum.CanBePlayedTwoPlayer)
			{
				PlayerRelationshipData.TwoPlayerList.Add(playerRelationshipDatum);
			}
			PlayerRelationshipData.FullList.Add(playerRelationshipDatum);
			PlayerRelationshipData.Dictionary[i] = playerRelationshipDatum;
		}
		PlayerRelationshipData.SortListOfPlayerRelationships(PlayerRelationshipData.OnePlayerList);
		PlayerRelationshipData.SortListOfPlayerRelationships(PlayerRelationshipData.TwoPlayerList);
		PlayerRelationshipData.SortListOfPlayerRelationships(PlayerRelationshipData.FullList);
		// The type lists are rebuilt from the already sorted data lists, so their order matches
		// those lists.
		PlayerRelationshipData.OnePlayerTypes.Clear();
		foreach (PlayerRelationshipData onePlayerList in PlayerRelationshipData.OnePlayerList)
		{
			PlayerRelationshipData.OnePlayerTypes.Add(onePlayerList.Type);
		}
		PlayerRelationshipData.TwoPlayerTypes.Clear();
		foreach (PlayerRelationshipData twoPlayerList in PlayerRelationshipData.TwoPlayerList)
		{
			PlayerRelationshipData.TwoPlayerTypes.Add(twoPlayerList.Type);
		}
	}

	private static void SortListOfPlayerRelationships(List<PlayerRelationshipData> ListToSort)
	{
		ListToSort.Sort((PlayerRelationshipData s1, PlayerRelationshipData s2) => {
			// Sorts by ascending OrderIndex, with ties broken by a culture-sensitive comparison of
			// the localized Name.
			int num = s1.OrderIndex.CompareTo(s2.OrderIndex);
			if (num != 0)
			{
				return num;
			}
			return s1.Name.CompareTo(s2.Name);
		});
	}
}
