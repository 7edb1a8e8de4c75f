/*
 * Lets the user set, for each block special state, an integer frequency between 0 and 1000 for the
 * current board. SubclassInit creates one textbox per index from 0 to MAXIMUM_VALID_INDEX and
 * takes each row's label from BlockSpecialStateData.Instances, so Initialize must already have
 * filled that list. SubclassPreShow copies the board's BlockSpecialStateFrequencies into those
 * textboxes, or "0" when the board has none. Save writes each box back by index, and Clear sets
 * the board's array to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Displays a set of textboxes to configure the starting percentage of blocks with random states
/// </summary>
public class LevelProperties_StateFrequencies : AbstractZenmevelWindow
{
	private LevelProperties_StateFrequencies() { }//just to make sure nothing else calls this

	private ZenmevelTextbox[] StateFrequencyTextboxes = null;

	protected override void SubclassInit()
	{
		ToolbarText = Language.Current.GetValue( "EditBoardStateFrequenciesH" )/*Edit Board State Frequencies, from ~/Display.txt*/;

		CountsAsMainMenuWindow = false;

		AddLabel( 180, 80, Language.Current.GetValue( "EditBoardStateFrequencies_ToolTip" ) );

		// With MAXIMUM_VALID_INDEX at 1 this holds two boxes, indexed the same way as Instances.
		StateFrequencyTextboxes = new ZenmevelTextbox[BlockSpecialStateData.MAXIMUM_VALID_INDEX + 1];
		for ( int i = 0; i < BlockSpecialStateData.MAXIMUM_VALID_INDEX + 1; i++ )
			AddSpecialStateFrequencyControl( i, BlockSpecialStateData.Instances[i] );

		AddButton( 180, 26, Language.Current.GetValue( "EditBoardClearStateFrequencies" )/*Clear, from ~/Display.txt*/, delegate
		{
			// A null array means the board has no frequencies, which SubclassPreShow then shows as
			// all zeros.
			Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies = null;
			ZenmevelGUIManager.Instance.HideAllWindows();
		} );

		BeginRow();
		{
			AddButton ( 90, 26, Language.Current.GetValue( "Back" )/*Back, from ~/Display.txt*/, delegate
			{
				ZenmevelGUIManager.Instance.HideAllWindows();
			} );

			AddButton( 90, 26, Language.Current.GetValue( "Save" )/*Save, from ~/Display.txt*/, delegate
			{
				// The array is sized by Instances.Count, but the loop writes only indexes 0 to
				// MAXIMUM_VALID_INDEX.
				if ( Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies == null )
					Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies = new int[BlockSpecialStateData.Instances.Count];

				for ( int i = 0; i < BlockSpecialStateData.MAXIMUM_VALID_INDEX + 1; i++ )
				{
					ZenmevelTextbox typeBox = StateFrequencyTextboxes[i];

					int typeFrequency = Convert.ToInt32( typeBox.GetText() );
					Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies[i] = typeFrequency;
				}

				ZenmevelGUIManager.Instance.HideAllWindows();
			} );
		}
		EndRow();

		SetFromControls();
		CenterWindow();
	}

	private void AddSpecialStateFrequencyControl( int ArrayIndex, BlockSpecialStateData State )
	{
		BeginRow();
		{
			AddLabel( 180, 26, State.GetLabel() );

			StateFrequencyTextboxes[ArrayIndex] = AddTextbox( 50, 26, "0" );
			StateFrequencyTextboxes[ArrayIndex].ValidationType = ZenmevelTextboxValidationType.INTEGER;
			// Together with the maximum delegate below, this holds each entry between 0 and 1000.
			StateFrequencyTextboxes[ArrayIndex].MinimumValueDelegate = delegate( ZenmevelTextbox control )
			{
				return GetMinValueForTextbox( control );
			};
			StateFrequencyTextboxes[ArrayIndex].MaximumValueDelegate = GetMaxValueForTextbox;
		}
		EndRow();
	}

	protected override void SubclassPreShow()
	{
		if ( Game.Instance.CurrentGameBoard == null )
			return;

		for ( int i = 0; i < BlockSpecialStateData.MAXIMUM_VALID_INDEX + 1; i++ )
		{
			ZenmevelTextbox typeBox = StateFrequencyTextboxes[i];

			if ( Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies == null )
				typeBox.SetText( "0" );
			else
				typeBox.SetText( Game.Instance.CurrentGameBoard.BlockSpecialStateFrequencies[i].ToString() );
		}
	}

	private int GetMinValueForTextbox( ZenmevelTextbox control )
	{
		return 0;
	}
	private int GetMaxValueForTextbox( ZenmevelTextbox control )
	{
		return 1000;
	}
	public static LevelProperties_StateFrequencies Instance = new LevelProperties_StateFrequencies();
}

public class BlockSpecialStateData
{
	/// <summary>
	/// Highest state index the window edits; 1 covers the two entries that Initialize adds.
	/// </summary>
	public const int MAXIMUM_VALID_INDEX = 1;
	public static readonly List<BlockSpecialStateData> Instances = new List<BlockSpecialStateData>();
	private readonly BlockSpecialState Type;

	private BlockSpecialStateData( BlockSpecialState Type )
	{
		this.Type = Type;
	}

	/// <summary>
	/// The order of the Add calls sets the indexes: DirectionLocked is 0 and BoardedUp is 1. A
	/// second call would append duplicates after them.
	/// </summary>
	public static void Initialize()
	{
		Instances.Add( new BlockSpecialStateData( BlockSpecialState.DirectionLocked ) );
		Instances.Add( new BlockSpecialStateData( BlockSpecialState.BoardedUp ) );
	}

	internal string GetLabel()
	{
		// Label key is "BSS_" plus the enum name.
		return Language.Current.GetValue( "BSS_" + Type.ToString() );
	}

	internal void ApplyTo( Block block )
	{
		// The two states exclude each other: setting one flag clears the other. Any other Type
		// leaves the block unchanged.
		switch ( Type )
		{
			case BlockSpecialState.DirectionLocked:
				block.IsDirectionLocked = true;
				block.IsBoardedUp = false;
				break;

			case BlockSpecialState.BoardedUp:
				block.IsBoardedUp = true;
				block.IsDirectionLocked = false;
				break;
		}
	}
}
