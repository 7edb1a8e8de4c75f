/*
 * Builds one record for each game style, holding a localized name, an image, a display order and
 * flags for whether players can pick it and whether it supports AI. Initialize runs once and fills
 * the dictionary, the enum list and three lists. EditorList gets every style, SelectableList only
 * the selectable ones, and SelectableAIList only those that are both selectable and AI-supported.
 * The three lists are then sorted by OrderIndex, with ties broken by name. Initialize must run
 * before any static collection is read.
 */
using System;
using System.Collections.Generic;

public class GameStyleData
{
	public const int LOWEST_GAME_STYLE_ORDINAL = 1;

	public static List<GameStyleData> SelectableList = new List<GameStyleData>();

	public static List<GameStyleData> SelectableAIList = new List<GameStyleData>();

	public static List<GameStyleData> EditorList = new List<GameStyleData>();

	public static Dictionary<GameStyle, GameStyleData> Dictionary = new Dictionary<GameStyle, GameStyleData>();

	public static List<GameStyle> EnumList = new List<GameStyle>();

	private static bool HasInitialized;

	public GameImage Image;

	public string Name = "";

	public GameStyle Type = GameStyle.Length;

	public bool IsAISupported;

	public bool IsSelectable = true;

	public int OrderIndex;

	public GameStyleData(GameStyle Type)
	{
		this.Type = Type;
		// The Length sentinel keeps an empty Name, a null Image and the default flags.
		if (this.Type == GameStyle.Length)
		{
			return;
		}
		this.Name = Language.Current.GetValue(string.Concat("GS_", this.Type));
		this.Image = Game.Instance.LoadImage(string.Concat("GameModes/", this.Type), true);
		switch (this.Type)
		{
			// Puzzle is the only style hidden from selection, but it still goes into EditorList,
			// EnumList and the dictionary.
			case GameStyle.Puzzle:
			{
				this.IsSelectable = false;
				break;
			}
		}
		// Each listed style gets a fixed OrderIndex, and Zen, Solitaire, Frenzy, Shuffle and
		// SpeedUp also get AI support. A style with no case here keeps OrderIndex 0 and ties with
		// Puzzle, so the two are ordered by name.
		switch (this.Type)
		{
			case GameStyle.Puzzle:
			{
				this.OrderIndex = 0;
				return;
			}
			case GameStyle.Zen:
			{
				this.OrderIndex = 2;
				this.IsAISupported = true;
				return;
			}
			case GameStyle.Solitaire:
			{
				this.OrderIndex = 3;
				this.IsAISupported = true;
				return;
			}
			case GameStyle.LineClear:
			{
				this.OrderIndex = 4;
				return;
			}
			case GameStyle.LightUp:
			{
				this.OrderIndex = 5;
				return;
			}
			case GameStyle.SunAndMoon:
			{
				this.OrderIndex = 6;
				return;
			}
			case GameStyle.Frenzy:
			{
				this.OrderIndex = 7;
				this.IsAISupported = true;
				return;
			}
			case GameStyle.Trampoline:
			{
				this.OrderIndex = 8;
				return;
			}
			case GameStyle.JumpingBean:
			{
				this.OrderIndex = 9;
				return;
			}
			case GameStyle.LimitedStreams:
			{
				this.OrderIndex = 10;
				return;
			}
			case GameStyle.Graviton:
			{
				this.OrderIndex = 11;
				return;
			}
			case GameStyle.Featherweight:
			{
				this.OrderIndex = 12;
				return;
			}
			case GameStyle.Water:
			{
				this.OrderIndex = 13;
				return;
			}
			case GameStyle.Wind:
			{
				this.OrderIndex = 14;
				return;
			}
			case GameStyle.ItemSurvival:
			{
				this.OrderIndex = 15;
				return;
			}
			case GameStyle.Eater:
			{
				this.OrderIndex = 16;
				return;
			}
			case GameStyle.BlockSwap:
			{
				this.OrderIndex = 17;
				return;
			}
			case GameStyle.Shuffle:
			{
				this.OrderIndex = 18;
				this.IsAISupported = true;
				return;
			}
			case GameStyle.SpeedUp:
			{
				this.OrderIndex = 19;
				this.IsAISupported = true;
				return;
			}
			case GameStyle.Bumpers:
			{
				this.OrderIndex = 20;
				return;
			}
			default:
			{
				return;
			}
		}
	}

	public static void Initialize()
	{
		if (GameStyleData.HasInitialized)
		{
			return;
		}
		GameStyleData.HasInitialized = true;
		for (GameStyle i = GameStyle.Puzzle; i < GameStyle.Length; i++)
		{
			GameStyleData gameStyleDatum = new GameStyleData(i);
			if (gameStyleDatum.IsSelectable)
			{
				GameStyleData.SelectableList.Add(gameStyleDatum);
				// AI support only matters for selectable styles. A style that is AI-supported but
				// not selectable never reaches SelectableAIList.
				if (gameStyleDatum.IsAISupported)
				{
					GameStyleData.SelectableAIList.Add(gameStyleDatum);
				}
			}
			GameStyleData.EditorList.Add(gameStyleDatum);
			GameStyleData.Dictionary[i] = gameStyleDatum;
			GameStyleData.EnumList.Add(i);
		}
		GameStyleData.SortListOfGameStyles(GameStyleData.SelectableList);
		GameStyleData.SortListOfGameStyles(GameStyleData.SelectableAIList);
		GameStyleData.SortListOfGameStyles(GameStyleData.EditorList);
	}

	private static void SortListOfGameStyles(List<GameStyleData> ListToSort)
	{
		ListToSort.Sort((GameStyleData s1, GameStyleData s2) => {
			// Sorts in place by ascending OrderIndex. Equal indices fall back to string.CompareTo
			// on the localized Name, which compares by the current culture, so tied entries can
			// order differently from one language to another.
			int num = s1.OrderIndex.CompareTo(s2.OrderIndex);
			if (num != 0)
			{
				return num;
			}
			return s1.Name.CompareTo(s2.Name);
		});
	}
}
