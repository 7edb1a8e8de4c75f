/*
 * Represents a level goal met by score: the score of every board is summed and compared with the
 * required score through LevelObjective.GetOperatorResult, using the three allow flags. The
 * required score is stored raw and adjusted when read, by each participant's handicap multiplier.
 * The adjusted shares are summed per board, or per player preference when no boards exist yet, and
 * Puzzle games use the raw value. Serialization writes the type, the raw score and the three flags
 * separated by semicolons. The editor methods copy the raw score and the flags to and from the
 * control set.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class ScoreObjective : LevelObjective {
    #region Construction
    public ScoreObjective(int requiredScore, bool AllowLessThan, bool AllowEqualTo, bool AllowGreaterThan) : base(LevelObjectiveType.SCORE) {
        this.requiredScore = requiredScore;
        allowLessThan = AllowLessThan;
        allowEqualTo = AllowEqualTo;
        allowGreaterThan = AllowGreaterThan;
    }
    #endregion Construction

    #region Properties
    /// <summary>
    /// Raw score as entered or deserialized; handicaps are applied only by the RequiredScore
    /// getter, never stored here.
    /// </summary>
    private int requiredScore = 0;
    public int RequiredScore {
        get {
            // With no boards, the total comes from player preferences: the first entry always
            // contributes, and the second only if it exists and is enabled.
            if (Game.Instance.GameBoards.Count == 0) {

                //Store the summed up result in tempResult
                int tempResult = 0;

                //If a handicap percentage is enabled, adjust the Required Score accordingly
                if (Game.Instance.GameSettings.PlayerPreferencesList.Count > 0 && Game.Instance.GameSettings.PlayerPreferencesList[0].HandicapPositiveMultiplier > Mat.Zero) {
                    // InvertHandicapMultiplier chooses multiply or divide: required 1000 with
                    // multiplier 2 gives 2000 when inverted and 500 otherwise.
                    if (InvertHandicapMultiplier) {
                        tempResult += (this.requiredScore * Game.Instance.GameSettings.PlayerPreferencesList[0].HandicapPositiveMultiplier).IntValue;
                    }
                    else {
                        tempResult += (this.requiredScore / Game.Instance.GameSettings.PlayerPreferencesList[0].HandicapPositiveMultiplier).IntValue;
                    }
                }
                else {
                    tempResult += this.requiredScore;
                }

                // Two players without handicaps double the target, so a raw 1000 reads as 2000.
                if (Game.Instance.GameSettings.PlayerPreferencesList.Count > 1 && Game.Instance.GameSettings.PlayerPreferencesList[1].IsEnabled == true) {
                    if (Game.Instance.GameSettings.PlayerPreferencesList[1].HandicapPositiveMultiplier > Mat.Zero) {
                        if (InvertHandicapMultiplier) {
                            tempResult += (this.requiredScore * Game.Instance.GameSettings.PlayerPreferencesList[1].HandicapPositiveMultiplier).IntValue;
                        }
                        else {
                            tempResult += (this.requiredScore / Game.Instance.GameSettings.PlayerPreferencesList[1].HandicapPositiveMultiplier).IntValue;
                        }
                    }
                    else {
                        tempResult += this.requiredScore;
                    }
                }

                return tempResult;
            }
            else if (Game.Instance.GameBoards.Count > 0 && Game.Instance.GameBoards[0].GameStyles.Contains(GameStyle.Puzzle)) {
                // Puzzle boards skip all handicap and per-board summing and use the raw score.
                return requiredScore;
            }
            else {

                //Store the summed up result in tempResult
                int tempResult = 0;

                //If a handicap percentage is enabled, adjust the Required Score accordingly
                foreach (GameBoard gb in Game.Instance.GameBoards) {
                    // Each board adds its own share, so three boards without handicap and a raw
                    // 1000 give 3000.
                    if (gb.HandicapPositiveMultiplier > Mat.Zero) {
                        if(InvertHandicapMultiplier)
                        {
                            tempResult += (requiredScore * gb.HandicapPositiveMultiplier).IntValue;
                        }
                        else
                        {
                            tempResult += (requiredScore / gb.HandicapPositiveMultiplier).IntValue;
                        }
                    }
                    else {
                        tempResult += requiredScore;
                    }
                }

                return tempResult;
            }
        }
    }

    private bool allowLessThan = false;
    public bool AllowLessThan {
        get { return allowLessThan; }
    }

    private bool allowEqualTo = false;
    public bool AllowEqualTo {
        get { return allowEqualTo; }
    }

    private bool allowGreaterThan = false;
    public bool AllowGreaterThan {
        get { return allowGreaterThan; }
    }
    #endregion Properties

    #region Runtime Methods
    /// <summary>
    /// One reused list, refreshed and returned by ProgressDescription on every read, so callers
    /// share the same instance.
    /// </summary>
    private List<ObjectiveProgressDescription> tempResult = new List<ObjectiveProgressDescription>();

    /// <summary>
    /// Summed as long across all boards, then compared with the int RequiredScore.
    /// </summary>
    private long GetTotalScore() {
        long result = 0;
        foreach(GameBoard board in Game.Instance.GameBoards) result += board.BoardScore;
        return result;
    }

    public override bool IsFulfilled {
        get {
            return LevelObjective.GetOperatorResult(GetTotalScore(), this.RequiredScore, this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan);
        }
    }

    public override bool GetIsFulfilledForBoard(GameBoard Board) {
        // The board's own score is compared with the same RequiredScore, summed over all boards,
        // that IsFulfilled uses.
        return LevelObjective.GetOperatorResult(Board.BoardScore, this.RequiredScore, this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan);
    }

    public override string ObjectiveDescription {
        get {
            // The singular or plural word is chosen from the adjusted value, so only exactly 1
            // reads as "point".
            return Language.Current.GetValue("LevelObjective_Score") + " " + LevelObjective.GetOperatorString(this.AllowLessThan, this.AllowEqualTo, this.AllowGreaterThan) +
                " " + this.RequiredScore + " " + (this.RequiredScore == 1 ? Language.Current.GetValue("LevelObjective_Point") : Language.Current.GetValue("LevelObjective_Points"));
        }
    }

    public override List<ObjectiveProgressDescription> ProgressDescription {
        get {
            // The single entry is created on first use, and its text and completion flag are
            // recomputed on every read.
            if (tempResult.Count == 0) tempResult.Add(new ObjectiveProgressDescription());
            tempResult[0].Text = this.ObjectiveDescription;
            tempResult[0].IsComplete = this.IsFulfilled;

            return tempResult;
        }
    }

    /// <summary>
    /// Board is ignored; every board gets the shared overall progress.
    /// </summary>
    public override List<ObjectiveProgressDescription> GetProgressDescriptionForBoard(GameBoard Board) {
        return this.ProgressDescription;
    }

    /// <summary>
    /// Produces "&lt;type&gt;;&lt;raw score&gt;;&lt;less&gt;;&lt;equal&gt;;&lt;greater&gt;",
    /// writing the unadjusted score so handicaps are not baked in.
    /// </summary>
    public override void SerializeToStringBuilder(StringBuilder builder) {
        builder.Append((int)ObjectiveType);
        builder.Append(";").Append(requiredScore);
        builder.Append(";").Append(Configuration.WriteBool(allowLessThan));
        builder.Append(";").Append(Configuration.WriteBool(allowEqualTo));
        builder.Append(";").Append(Configuration.WriteBool(allowGreaterThan));
    }

    /// <param name="dataTokens">tokens to be deserialized from string - does not take the ObjectiveType at the first index into account - ObjectiveType is ONLY used to determine which class is supposed to deserialize the data, following the chain of responsiblity pattern</param>
    public static ScoreObjective DeserializeFromString(string[] dataTokens) {
        // With four or fewer tokens only the score at index 1 is read, and the flags default to
        // "equal or greater". Convert.ToInt32 throws on a non-numeric score.
        bool allowLessThan = false;
        bool allowEqualTo = true;
        bool allowGreaterThan = true;

        if (dataTokens.Length > 4) {
            allowLessThan = Configuration.ReadBool(dataTokens[2]);
            allowEqualTo = Configuration.ReadBool(dataTokens[3]);
            allowGreaterThan = Configuration.ReadBool(dataTokens[4]);
        }

        ScoreObjective result = new ScoreObjective(Convert.ToInt32(dataTokens[1]), allowLessThan, allowEqualTo, allowGreaterThan);
        return result;
    }
    #endregion Runtime Methods

    #region ObjectiveEditor Interaction
    public override void PopulateControlSetFromState(ObjectiveEditorControlSet ControlSet) {
        ControlSet.Textbox1.IsVisible = true;
        // Shows the raw stored score, which saving writes back as the raw score.
        ControlSet.Textbox1.SetText(requiredScore.ToString());

        ControlSet.Textbox1Label.IsVisible = true;
        ControlSet.Textbox1Label.SetText(Language.Current.GetValue("LevelObjective_RequiredValue"), FontType.BlackSmall);

        ControlSet.Toggle1.IsVisible = true;
        ControlSet.Toggle1.SetLabelText(Language.Current.GetValue("LevelObjective_AllowLessThan"));
        ControlSet.Toggle1.SetIsOn(AllowLessThan);

        ControlSet.Toggle2.IsVisible = true;
        ControlSet.Toggle2.SetLabelText(Language.Current.GetValue("LevelObjective_AllowEqualTo"));
        ControlSet.Toggle2.SetIsOn(AllowEqualTo);

        ControlSet.Toggle3.IsVisible = true;
        ControlSet.Toggle3.SetLabelText(Language.Current.GetValue("LevelObjective_AllowGreaterThan"));
        ControlSet.Toggle3.SetIsOn(AllowGreaterThan);
    }

    public override void PopulateStateFromControlSet(ObjectiveEditorControlSet ControlSet) {
        // Parsing runs first, so non-numeric text throws before any field changes.
        requiredScore = Convert.ToInt32(ControlSet.Textbox1.GetText());
        allowLessThan = ControlSet.Toggle1.GetIsOn();
        allowEqualTo = ControlSet.Toggle2.GetIsOn();
        allowGreaterThan = ControlSet.Toggle3.GetIsOn();
    }
    #endregion ObjectiveEditor Interaction
}
