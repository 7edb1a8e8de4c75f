using Zenmevel.Universal;
using Zenmevel.HotM.ExternalVis;

/// <summary>
/// at the root of this all are IBleat objects, with the idea being that we display them in various ways. These ones 
/// all have notable data points that make them appropriate only for notable creatures, as opposed to say events
/// caused by players, which will have less interesting data to show. This allows us to (for instance) highlight the related node.
/// </summary>
public class RacialBleat : IBleat {
    public BleatTypeData TypeData;
    public Alien Author;
    public float SolarMonth;
    public MetaMapNode RelatedNode;
    public RaceType RelatedRace;
    public TechType RelatedTechType;
    public NodeBuildingType RelatedBuildingType;
    public PlanetRawResourceType RelatedResourceType;
    public DiseaseType RelatedDiseaseType;
    public string RelatedShipName;
    public ShipType RelatedShipType;
    public RaceType RelatedShipRace;
    public string RelatedString;

    #region Cached values
    private string savedUnwrappedText;
    private string savedWrappedText;
    private int savedWidth = -1;
    private int savedHeight = -1;
    #endregion

    /// <summary>
    /// Binds shared type data rather than copying it, so templates are loaded only once per type.
    /// </summary>
    private RacialBleat( BleatType Type ) {
        TypeData = Type.GetData();
    }


    #region Static helper functions
    public static RacialBleat Create( BleatType Type, RaceType Race, MetaMapNode Node ) {
        // Author is looked up from the race and node rather than passed in, and it may be null.
        return new RacialBleat(Type){ RelatedNode = Node, Author = World.Instance.GetBleaterFor(Race,Node), SolarMonth = (float)World.Instance.SolarMonths };
    }
    #endregion

    #region IBleat implementation
    #region Serialize / Deserialize
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
        // The write order must match the read order in DeserializeFrom exactly. Null Author and
        // RelatedNode are stored as -1.
        Buffer.AddItem((int)this.TypeData.Type).AddItem(this.Author == null ? -1 : this.Author.PrimaryKeyID).AddItem(this.SolarMonth).
            AddItem(this.RelatedNode == null ? -1 : this.RelatedNode.PrimaryKeyID).
            AddItem((int)this.RelatedRace).
            AddItem((int)this.RelatedTechType).
            AddItem((int)this.RelatedBuildingType).
            AddItem((int)this.RelatedResourceType).
            AddItem((int)this.RelatedDiseaseType).
            AddItem(this.RelatedShipName).
            AddItem((int)this.RelatedShipType).
            AddItem((int)this.RelatedShipRace).
            AddItem(this.RelatedString);
    }
    /// <summary>
    /// If you plan on reading more than one of these memories from a file, or a stream, etc., you need to use this function.
    /// </summary>
    public static RacialBleat DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion ) {
        // A Type value from the buffer that is outside the enum makes GetData index out of range.
        BleatType type = (BleatType)InputBuffer.ReadInt32();
        return new RacialBleat(type){
            Author = World.Instance.FindAlienByID( InputBuffer.ReadInt32() ),
            SolarMonth = InputBuffer.ReadFloat(),
            RelatedNode = World.Instance.FindMetaMapNodeByID( InputBuffer.ReadInt32() ),
            RelatedRace = (RaceType)InputBuffer.ReadInt32(), 
            RelatedTechType = (TechType)InputBuffer.ReadInt32(),
            RelatedBuildingType = (NodeBuildingType)InputBuffer.ReadInt32(), 
            RelatedResourceType = (PlanetRawResourceType)InputBuffer.ReadInt32(), 
            RelatedDiseaseType = (DiseaseType)InputBuffer.ReadInt32(), 
            RelatedShipName = InputBuffer.ReadString(), 
            RelatedShipType = (ShipType)InputBuffer.ReadInt32(), 
            RelatedShipRace = (RaceType)InputBuffer.ReadInt32(), 
            RelatedString = InputBuffer.ReadString() 
        };
    }
    #endregion

    /// <summary>
    /// Returns null if Author is null, which can happen after Create or after loading with an unknown ID.
    /// </summary>
    public GameImage GetIcon() {
        return Author == null ? null : Author.Race.GetData().Icon;
    }

    /// <summary>
    /// Built once and cached, so later changes to fields or to the current language are not picked
    /// up.
    /// </summary>
    public string GetUnwrappedText() {
        if ( this.savedUnwrappedText == null ) {
            string template = TypeData.GeneralTextTemplate;
            if ( Author != null && Author.Race != RaceType.None ) {
                string possibleSpecificTemplate = TypeData.RaceSpecificTextTemplates[Author.Race];
                // An empty race template counts as missing, so the general template is used
                // instead.
                if ( possibleSpecificTemplate != null && possibleSpecificTemplate != string.Empty ) {
                    template = possibleSpecificTemplate;
                }
            }
            // The outer "Bleat" string takes three arguments: {0} is the author name wrapped in
            // the race colour and reset to white, {1} is the filled template, and {2} is the solar
            // month. A null Author gives an empty {0}.
            savedUnwrappedText = string.Format(Language.Current.GetValue( "Bleat"), 
                Author == null ? string.Empty : Author.Race.GetData().ColorHex + Author.Name + "[#ffffff]",
                string.Format(template, RelatedRace.GetData().Name, RelatedBuildingType.GetData().Name, RelatedNode==null?string.Empty:RelatedNode.Name, 
                RelatedResourceType.GetData().Name, RelatedShipType.GetData().Name, RelatedShipName, RelatedString, 
                    RelatedDiseaseType.GetData().Name, RelatedTechType.GetData().Name),
                Configuration.GetStringForSolarMonths(this.SolarMonth));
        }
        return savedUnwrappedText;
    }

    public string GetWrappedText() {
        if (this.savedWrappedText == null) {
            this.savedWrappedText = this.GetUnwrappedText();
            // Wraps the cached string in place, so the unwrapped cache is left untouched.
            ZenmevelGUIManager.Instance.MeasureAndWordWrapSpriteTextViaRenderer(ref this.savedWrappedText, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE, BleatTypeData.RACIAL_BLEAT_WRAPPED_WIDTH);
        }
        return savedWrappedText;
    }

    public int GetUnwrappedWidthForTicker() {
        if ( this.savedWidth == -1 ) {
            string text = GetUnwrappedText();

            ZenmevelSize size = ZenmevelSize.Empty;
            size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(text, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE);
            // Adds 34 pixels for ticker padding. For example, text measured at 200 px reports 234.
            this.savedWidth = size.Width + 34; // Account for ticker padding
        }

        return savedWidth;
    }

    public int GetWrappedHeight() {
        // Measures the wrapped text, so the height reflects the line breaks at
        // RACIAL_BLEAT_WRAPPED_WIDTH.
        if ( this.savedHeight == -1 ) {
            string text = GetWrappedText();

            ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(text, BleatTypeData.BLEAT_FONT, BleatTypeData.BLEAT_FONT_SIZE);
            this.savedHeight = size.Height;
        }

        return savedHeight;
    }

    #endregion
}
