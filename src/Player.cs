/// <summary>
/// Holds one player slot: its number, connection and load flags, name, handicap and co-op item
/// setting, along with a display name built from them.
/// </summary>
public class Player
{
    public string NameForDisplay
    {
        get
        {
            // Name "P1" with handicap -20 on a trial player gives "P1 (-20%)" followed by a space
            // and Language.Trial. A handicap of 0 adds no brackets.
            return this.Name
                + ((this.HandicapPercent != 0) ? " (" + this.HandicapPercent + "%)" : "")
                + ((this.IsTrialPlayer) ? " " + Language.Trial : "");
        }
    }
    public int OutstandingMessages = 0;
    public int Number = 0;
    public bool IsConnected = false;
    public bool IsTrialPlayer = false;
    public bool HasDesync = false;
    public bool HasLoadedBoard = false;

    public string Name = "";

    //handicap
    public int HandicapPercent = 0;
    //co-op item sharing
    public bool GetsCoOpItems = true;

    public Player(int Number)
    {
        this.Number = Number;
    }

    /// <summary>
    /// A full reset clears the identity and settings fields. Every reset type clears HasDesync.
    /// Number and HasLoadedBoard are left unchanged either way.
    /// </summary>
    public void Reset(PlayerResetType ResetType)
    {
        if (ResetType == PlayerResetType.Full)
        {
            this.OutstandingMessages = 0;
            this.IsConnected = false;
            this.IsTrialPlayer = false;
            this.Name = "";
            this.HandicapPercent = 0;
            this.GetsCoOpItems = true;
        }

        this.HasDesync = false;
    }
}
