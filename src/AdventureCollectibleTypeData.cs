/*
 * Builds one lookup record for each adventure collectible enum value, holding a localized name, an
 * image and a sort position. Initialize runs once. It fills the shared dictionary and the two
 * generally-available lists, then sorts only the data list by OrderIndex and then by name, so the
 * enum list stays in enum order. Initialize must run before any of the static collections are
 * read. Language.Current and Game.Instance must already be usable by then, because the constructor
 * calls both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdventureCollectibleTypeData
{
	public const int COLLECTIBLE_IMAGE_SIDE_LENGTH = 64;

	public static List<AdventureCollectibleType> GenerallyAvailableEnumList = new List<AdventureCollectibleType>();

	public static List<AdventureCollectibleTypeData> GenerallyAvailableEnumListDataList = new List<AdventureCollectibleTypeData>();

	public static Dictionary<AdventureCollectibleType, AdventureCollectibleTypeData> Dictionary = new Dictionary<AdventureCollectibleType, AdventureCollectibleTypeData>();

	public static AdventureCollectibleType FinalLevelCollectibleType = AdventureCollectibleType.ElvenBoots;

	private static bool HasInitialized;

	public AdventureCollectibleType Type = AdventureCollectibleType.Length;

	public string Name = "";

	public GameImage Image;

	public bool IsGenerallyAvailable = true;

	public int OrderIndex;

	public AdventureCollectibleTypeData(AdventureCollectibleType Type)
	{
		this.Type = Type;
		// The Length sentinel gets no name or image, so Name stays empty and Image stays null.
		if (this.Type == AdventureCollectibleType.Length)
		{
			return;
		}
		this.Name = Language.Current.GetValue(string.Concat("ACT_", this.Type));
		this.Image = Game.Instance.LoadImage(string.Concat("Collectibles/", this.Type), true);
		// An image that has no texture yet is queued for loading, and the constructor does not
		// wait for it.
		if (this.Image.Texture == null)
		{
			this.Image.QueueForLoading();
		}
		if (this.Type == AdventureCollectibleType.ElvenBoots)
		{
			this.IsGenerallyAvailable = false;
		}
		// OrderIndex is the enum ordinal, so two distinct types never tie and the name tie-break
		// in SortList never decides the order.
		this.OrderIndex = (int)this.Type;
	}

	public static void Initialize()
	{
		if (AdventureCollectibleTypeData.HasInitialized)
		{
			return;
		}
		AdventureCollectibleTypeData.HasInitialized = true;
		// Builds every value from Sheep up to, but not including, the Length sentinel.
		for (AdventureCollectibleType i = AdventureCollectibleType.Sheep; i < AdventureCollectibleType.Length; i++)
		{
			AdventureCollectibleTypeData adventureCollectibleTypeDatum = new AdventureCollectibleTypeData(i);
			if (adventureCollectibleTypeDatum.IsGenerallyAvailable)
			{
				AdventureCollectibleTypeData.GenerallyAvailableEnumList.Add(i);
				AdventureCollectibleTypeData.GenerallyAvailableEnumListDataList.Add(adventureCollectibleTypeDatum);
			}
			AdventureCollectibleTypeData.Dictionary[i] = adventureCollectibleTypeDatum;
		}
		AdventureCollectibleTypeData.SortList(AdventureCollectibleTypeData.GenerallyAvailableEnumListDataList);
	}

	private static void SortList(List<AdventureCollectibleTypeData> ListToSort)
	{
		ListToSort.Sort((AdventureCollectibleTypeData s1, AdventureCollectibleTypeData s2) => {
			int num = s1.OrderIndex.CompareTo(s2.OrderIndex);
			if (num != 0)
			{
				return num;
			}
			return s1.Name.CompareTo(s2.Name);
		});
	}
}
