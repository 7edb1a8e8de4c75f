/*
 * Keeps one player's name, enabled flag, handicap percentage and co-op item flag, and converts
 * them to and from a '|'-delimited string. Handicap changes go through SetHandicapPercent, which
 * recomputes the fixed-point multiplier so the percentage and multiplier stay in step. Two factory
 * methods create a default primary player, who is enabled, and a default secondary player, who is
 * disabled. AssignRandomName picks a localized color name that differs from the names in a given
 * list.
 */
using System;
using System.Collections.Generic;

public class PlayerPreferences
{
	public string PlayerName;

	public bool IsEnabled;

	public int HandicapPercent;

	/// <summary>
	/// Starts at one, but any SetHandicapPercent call with zero or less sets it to zero.
	/// </summary>
	public FInt HandicapPositiveMultiplier = Mat.One;

	public bool GetsCoOpItems = true;

	public PlayerPreferences()
	{
	}

	public void SetHandicapPercent(int NewHandicapPercent)
	{
		this.HandicapPercent = NewHandicapPercent;
		this.UpdatePositiveHandicapMultiplierFromPercent();
	}

	public void UpdatePositiveHandicapMultiplierFromPercent()
	{
		// A positive percent p gives (100 + p) / 100 in fixed point, so 25 yields 1.25. Zero or a
		// negative value gives zero, not one.
		if (this.HandicapPercent > 0)
		{
			this.HandicapPositiveMultiplier = (100 + (FInt)this.HandicapPercent) / 100;
		}
		else
		{
			this.HandicapPositiveMultiplier = Mat.Zero;
		}
	}

	public static PlayerPreferences DeserializeFromString(string SerializedString)
	{
		PlayerPreferences playerPreference = new PlayerPreferences();
		// Expects four tokens by position: name, enabled, handicap and co-op items. The name must
		// not contain '|', and fewer than four tokens throws.
		string[] strArrays = SerializedString.Split(new char[] { '|' });
		playerPreference.PlayerName = strArrays[0];
		playerPreference.IsEnabled = Configuration.ReadBool(strArrays[1]);
		// Convert.ToInt32 throws FormatException on a token that is not numeric. Going through
		// SetHandicapPercent keeps the multiplier in step with the value read.
		playerPreference.SetHandicapPercent(Convert.ToInt32(strArrays[2]));
		playerPreference.GetsCoOpItems = Configuration.ReadBool(strArrays[3]);
		return playerPreference;
	}

	public string SerializeToString()
	{
		string str = "";
		str = string.Concat(str, this.PlayerName);
		str = string.Concat(str, "|", Configuration.WriteBool(this.IsEnabled));
		str = string.Concat(str, "|", this.HandicapPercent);
		str = string.Concat(str, "|", Configuration.WriteBool(this.GetsCoOpItems));
		return str;
	}

	public static PlayerPreferences CreateDefaultPrimaryPlayerPreferences()
	{
		PlayerPreferences playerPreference = new PlayerPreferences();
		playerPreference.IsEnabled = true;
		playerPreference.SetHandicapPercent(0);
		playerPreference.GetsCoOpItems = true;
		return playerPreference;
	}

	public static PlayerPreferences CreateDefaultSecondaryPlayerPreferences()
	{
		PlayerPreferences playerPreference = new PlayerPreferences();
		playerPreference.IsEnabled = false;
		playerPreference.SetHandicapPercent(0);
		playerPreference.GetsCoOpItems = true;
		return playerPreference;
	}

	public void AssignRandomName(List<PlayerPreferences> ListOfPlayersWithWhichToAvoidNameDuplication)
	{
		string str = "";
		bool flag = true;
		int num = 0;
		while (flag)
		{
			// Picks BlockColor_1 to BlockColor_6, because the upper bound of 7 in Next is
			// exclusive.
			str = string.Concat(Language.Current.GetValue("Player"), " ", Language.Current.GetValue(string.Concat("BlockColor_", Configuration.PermanentRandom.Next(1, 7))));
			bool flag1 = false;
			flag = false;
			foreach (PlayerPreferences playerPreference in ListOfPlayersWithWhichToAvoidNameDuplication)
			{
				if (str != playerPreference.PlayerName)
				{
					continue;
				}
				flag1 = true;
				break;
			}
			if (flag1)
			{
				flag = true;
			}
			// The loop ends as soon as a candidate matches no listed name. After 10001 tries, the
			// last candidate gets '_' appended and is used whether or not it still clashes, and
			// the underscored name is not checked again.
			num++;
			if (num <= 10000)
			{
				continue;
			}
			str = string.Concat(str, "_");
			break;
		}
		this.PlayerName = str;
	}
}
