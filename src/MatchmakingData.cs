/*
 * Holds fifteen yes/no matchmaking preferences: five kinds of play, five difficulty levels and
 * five partner skill levels. It converts them to and from one '|'-delimited string.
 * SerializeToString writes the fields in a fixed order, each through Configuration.WriteBool.
 * DeserializeFromString reads them back by position with Configuration.ReadBool. The two methods
 * must list the fields in the same order, because a token's position is the only thing that ties
 * it to a field.
 */
using System;

public struct MatchmakingData
{
	public bool Preference_Cooperative;

	public bool Preference_Competitive;

	public bool Preference_Adventure;

	public bool Preference_Brainteaser;

	public bool Preference_Action;

	public bool Preference_Difficulty_ImpossibleToLose;

	public bool Preference_Difficulty_Easy;

	public bool Preference_Difficulty_Medium;

	public bool Preference_Difficulty_Hard;

	public bool Preference_Difficulty_ImpossibleToWin;

	public bool Preference_PartnerSkill_NewPlayer;

	public bool Preference_PartnerSkill_NotSoGood;

	public bool Preference_PartnerSkill_Average;

	public bool Preference_PartnerSkill_PrettyGood;

	public bool Preference_PartnerSkill_InsanelyGood;

	public static MatchmakingData DeserializeFromString(string SerializedString)
	{
		MatchmakingData matchmakingDatum;
		matchmakingDatum = new MatchmakingData();
		// Token i is mapped to the i-th field. A string with fewer than fifteen tokens throws
		// IndexOutOfRangeException, extra tokens are ignored, and a null string throws
		// NullReferenceException at Split.
		string[] strArrays = SerializedString.Split(new char[] { '|' });
		// Tokens 0 to 4 hold the kinds of play, 5 to 9 the difficulty levels and 10 to 14 the
		// partner skill levels, matching the write order in SerializeToString.
		matchmakingDatum.Preference_Cooperative = Configuration.ReadBool(strArrays[0]);
		matchmakingDatum.Preference_Competitive = Configuration.ReadBool(strArrays[1]);
		matchmakingDatum.Preference_Adventure = Configuration.ReadBool(strArrays[2]);
		matchmakingDatum.Preference_Brainteaser = Configuration.ReadBool(strArrays[3]);
		matchmakingDatum.Preference_Action = Configuration.ReadBool(strArrays[4]);
		matchmakingDatum.Preference_Difficulty_ImpossibleToLose = Configuration.ReadBool(strArrays[5]);
		matchmakingDatum.Preference_Difficulty_Easy = Configuration.ReadBool(strArrays[6]);
		matchmakingDatum.Preference_Difficulty_Medium = Configuration.ReadBool(strArrays[7]);
		matchmakingDatum.Preference_Difficulty_Hard = Configuration.ReadBool(strArrays[8]);
		matchmakingDatum.Preference_Difficulty_ImpossibleToWin = Configuration.ReadBool(strArrays[9]);
		matchmakingDatum.Preference_PartnerSkill_NewPlayer = Configuration.ReadBool(strArrays[10]);
		matchmakingDatum.Preference_PartnerSkill_NotSoGood = Configuration.ReadBool(strArrays[11]);
		matchmakingDatum.Preference_PartnerSkill_Average = Configuration.ReadBool(strArrays[12]);
		matchmakingDatum.Preference_PartnerSkill_PrettyGood = Configuration.ReadBool(strArrays[13]);
		matchmakingDatum.Preference_PartnerSkill_InsanelyGood = Configuration.ReadBool(strArrays[14]);
		return matchmakingDatum;
	}

	public string SerializeToString()
	{
		// The first value is written with no leading separator, so fifteen values are joined by
		// fourteen '|' characters. A round trip only works if WriteBool never outputs a '|'.
		string str = "";
		str = string.Concat(str, Configuration.WriteBool(this.Preference_Cooperative));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Competitive));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Adventure));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Brainteaser));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Action));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Difficulty_ImpossibleToLose));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Difficulty_Easy));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Difficulty_Medium));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Difficulty_Hard));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_Difficulty_ImpossibleToWin));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_PartnerSkill_NewPlayer));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_PartnerSkill_NotSoGood));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_PartnerSkill_Average));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_PartnerSkill_PrettyGood));
		str = string.Concat(str, "|", Configuration.WriteBool(this.Preference_PartnerSkill_InsanelyGood));
		return str;
	}
}
