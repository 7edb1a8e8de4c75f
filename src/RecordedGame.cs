/*
 * Holds the summary of one finished game and converts it to and from a semicolon-separated text
 * record, with several records joined by '|'. The list constructor folds a set of boards into
 * totals. SerializeToStringBuilder writes the fields in a fixed order, and Deserialize reads them
 * back by position, leaving defaults for any field a shorter record lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class RecordedGame
{
	//Persisted values.
	public long Score;
	public DateTime Timestamp;
	public string LevelFileName;
	public string LevelSetName;
	public string PlayerDescription = "";
	public readonly List<GameStyle> GameStyles = new List<GameStyle>();
	public bool Won = true;
	public int NumberOfPlayers = 1;
	public PlayerRelationship PlayerRelationship = PlayerRelationship.Normal;
	public List<int> ActionDifficulties = new List<int>();
	public int TimeLimit = 0;
	public int MoveLimit = 0;
	public int ActualNumberOfSecondsPlayed = 0;
	public int ActualNumberOfMovesUsed = 0;
	public int ActualNumberOfBlocksCleared = 0;
	//End persisted values.

	public RecordedGame() { this.Score = 0; this.Timestamp = DateTime.Now; }
	/// <summary>
	/// Builds the record from the boards of one game. An empty list leaves the score at zero and
	/// the other fields at their defaults, though the player description is still filled in.
	/// </summary>
	public RecordedGame(List<GameBoard> GameBoardSet)
	{
		//setup player description
		if(NetworkHandling.Instance.IsNetworkPlay || Game.Instance.NumberLocalPlayers == 1)
		{
			// Network play or a single local player uses the network player name. Several local
			// players are listed comma-separated, in PlayerPreferencesList order.
			this.PlayerDescription = Game.Instance.GameSettings.NetworkPlayerName;
		}
		else if(Game.Instance.NumberLocalPlayers > 1)
		{
			this.PlayerDescription = "";
			bool first = true;
			foreach(PlayerPreferences prefs in Game.Instance.GameSettings.PlayerPreferencesList)
			{
				if(first) first = false;
				else this.PlayerDescription += ", ";

				this.PlayerDescription += prefs.PlayerName;
			}
		}

		this.Timestamp = DateTime.Now;
		this.Score = 0;
		if(GameBoardSet.Count > 0)
		{
			int totalSeconds = 0;
			int totalMoves = 0;
			int totalCleared = 0;
			for(int i = 0; i < GameBoardSet.Count; i++)
			{
				GameBoard gb = GameBoardSet[i];
				this.Score += gb.BoardScore;
				// ActionDifficulties gets the first board's value, then one entry for each later
				// board whose value differs from the first. Boards at 2, 2, 3, 3 give [2, 3, 3].
				if(i == 0 || gb.ActionDifficulty != this.ActionDifficulties[0])
					this.ActionDifficulties.Add(gb.ActionDifficulty);
				totalSeconds += gb.GameSecond;
				totalMoves += gb.NumberOfMoves;
				totalCleared += gb.TotalBlocksCleared;
			}
			foreach(GameStyle style in GameBoardSet[0].GameStyles)
				this.GameStyles.Add(style);

			// The win flag, limits, styles and level names all come from the first board only.
			this.Won = GameBoardSet[0].IsGameOver && GameBoardSet[0].IsVictory;
			this.NumberOfPlayers = GameBoardSet.Count;
			this.PlayerRelationship = GameBoardSet[0].PlayerRelationship;
			this.TimeLimit = GameBoardSet[0].TimeLimit;
			if(GameBoardSet[0].MoveLimit > 0) this.MoveLimit = GameBoardSet[0].MoveLimit;
			// Seconds are averaged across boards with integer division, so 100 and 91 give 95.
			// Moves and cleared blocks are totals.
			this.ActualNumberOfSecondsPlayed = totalSeconds / GameBoardSet.Count;
			this.ActualNumberOfMovesUsed = totalMoves;
			this.ActualNumberOfBlocksCleared = totalCleared;
			this.LevelFileName = GameBoardSet[0].FileName;
			this.LevelSetName = GameBoardSet[0].LevelFolderName;
		}
	}

	/// <summary>
	/// Fields are written in the order Deserialize reads them by position: score, timestamp,
	/// styles, won, players, relationship, difficulties, time limit, level file, level set, move
	/// limit, seconds, moves, cleared, player description. Lists inside a field use commas.
	/// </summary>
	public void SerializeToStringBuilder(StringBuilder Builder)
	{
		Builder.Append(this.Score);
		Builder.Append(";");
		// ToBinary keeps the DateTime kind, so FromBinary restores the same value.
		Builder.Append(this.Timestamp.ToBinary().ToString());
		Builder.Append(";");
		bool first = true;
		foreach(GameStyle style in this.GameStyles)
		{
			if(first) first = false; else Builder.Append(",");
			Builder.Append((int)style);
		}
		Builder.Append(";");
		Builder.Append(Configuration.WriteBool(this.Won));
		Builder.Append(";");
		Builder.Append(this.NumberOfPlayers);
		Builder.Append(";");
		Builder.Append((int)this.PlayerRelationship);
		Builder.Append(";");
		if(this.ActionDifficulties != null)
		{
			first = true;
			foreach(int diff in this.ActionDifficulties)
			{
				if(first) { first = false;} else Builder.Append(",");
				Builder.Append(diff);
			}
		}
		Builder.Append(";");
		Builder.Append(this.TimeLimit);
		Builder.Append(";");
		// Text fields are written as they are, so they are expected to hold no ';' or '|', the
		// separators the readers split on.
		Builder.Append(this.LevelFileName);
		Builder.Append(";");
		Builder.Append(this.LevelSetName);
		Builder.Append(";");
		Builder.Append(this.MoveLimit);
		Builder.Append(";");
		Builder.Append(this.ActualNumberOfSecondsPlayed);
		Builder.Append(";");
		Builder.Append(this.ActualNumberOfMovesUsed);
		Builder.Append(";");
		Builder.Append(this.ActualNumberOfBlocksCleared);
		Builder.Append(";");
		Builder.Append(this.PlayerDescription);
	}
	/// <summary>
	/// Joins records with '|', which DeserializeMultipleIntoList splits on.
	/// </summary>
	public static void SerializeListToStringBuilder(List<RecordedGame> List, StringBuilder Builder)
	{
		bool first = true;
		foreach(RecordedGame game in List)
		{
			if(first) first = false; else Builder.Append("|");
			game.SerializeToStringBuilder(Builder);
		}
	}

	public static RecordedGame Deserialize(string Data)
	{
		string[] parts = Data.Split(new char[]{';'});
		// Fewer than two fields, including an empty string, gives null. Later fields are read in
		// groups, only when the record is long enough: fields 3 to 5 need at least 6 parts, fields
		// 6 and 7 need 8, and fields 10 to 13 need 14.
		if(parts.Length > 1)
		{
			RecordedGame game = new RecordedGame();
			game.Score = Convert.ToInt64(parts[0]);
			game.Timestamp = DateTime.FromBinary(Convert.ToInt64(parts[1]));
			if(parts.Length > 2 && parts[2].Length > 0)
			{
				foreach(string style in parts[2].Split(new char[]{','}))
					game.GameStyles.Add((GameStyle)Convert.ToInt32(style));
			}

			if(parts.Length > 5)
			{
				game.Won = Configuration.ReadBool(parts[3]);
				game.NumberOfPlayers = Convert.ToInt32(parts[4]);
				game.PlayerRelationship = (PlayerRelationship)Convert.ToInt32(parts[5]);
			}
			if(parts.Length > 7)
			{
				if(parts[6].Length > 0)
				{
					foreach(string diff in parts[6].Split(new char[]{','}))
						game.ActionDifficulties.Add(Convert.ToInt32(diff));
				}
				game.TimeLimit = Convert.ToInt32(parts[7]);
			}
			if(parts.Length > 8)
			{
				game.LevelFileName = parts[8];
			}
			if(parts.Length > 9)
			{
				game.LevelSetName = parts[9];
			}
			if(parts.Length > 13)
			{
				game.MoveLimit = Convert.ToInt32(parts[10]);
				game.ActualNumberOfSecondsPlayed = Convert.ToInt32(parts[11]);
				game.ActualNumberOfMovesUsed = Convert.ToInt32(parts[12]);
				game.ActualNumberOfBlocksCleared = Convert.ToInt32(parts[13]);
			}
			if(parts.Length > 14)
			{
				game.PlayerDescription = parts[14];
			}
			return game;
		}
		else
		{
			return null;
		}
	}
	/// <summary>
	/// Appends each parsed record to List and skips pieces that give null. A malformed number makes
	/// Convert throw.
	/// </summary>
	public static void DeserializeMultipleIntoList(string DataSet, List<RecordedGame> List)
	{
		string[] games = DataSet.Split(new char[]{'|'});
		RecordedGame game;
		foreach(string serializedGame in games)
		{
			game = RecordedGame.Deserialize(serializedGame);
			if(game != null)
			{
				List.Add(game);
			}
		}
	}
}
