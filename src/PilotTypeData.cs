/// <summary>
/// Builds one read-only description per PilotType: its race, its localized strings and a pilot
/// commission rate for each ship scale. Initialize runs once and constructs an entry for every
/// value from None up to Length. It stores each entry in Lookup by integer value, in List unless
/// the value is zero, and in that race's bucket in PilotTypesByRace. The constructor and Initialize
/// read RaceTypeData.Lookup and Language.Current, so both must be ready first.
/// GetRandomPilotTypeForRace draws from a race's bucket using the world's combat random source.
/// </summary>
public class PilotTypeData
{
	public static PilotTypeData[] Lookup = new PilotTypeData[9];

	/// <summary>
	/// Excludes the zero type, which Lookup and PilotTypesByRace still include.
	/// </summary>
	public static readonly System.Collections.Generic.List<PilotTypeData> List = new System.Collections.Generic.List<PilotTypeData>();

	/// <summary>
	/// Buckets are created lazily in Initialize. A race with no pilot keeps a null bucket, which
	/// GetRandomPilotTypeForRace answers with None.
	/// </summary>
	public static readonly System.Collections.Generic.List<PilotTypeData>[] PilotTypesByRace = new System.Collections.Generic.List<PilotTypeData>[9];

	private static bool HasInitialized = false;

	public readonly PilotType Type;

	public readonly RaceTypeData RelatedRace;

	/// <summary>
	/// Only ThoraxianTerrors clears this flag, yet it still goes into its race bucket and can be
	/// drawn at random.
	/// </summary>
	public bool CanBeSelectedByPlayer = true;

	public readonly string Name = string.Empty;

	public readonly string ShortName = string.Empty;

	public readonly string Description = string.Empty;

	/// <summary>
	/// Indexed by ShipScale. Each commissioned type sets Small through Giant, and the rate rises
	/// steeply with scale: AcutianSpeed goes from 0.003 for Small to 0.07 for Giant, about 23 times
	/// more.
	/// </summary>
	public readonly ZenmevelEnumIndexedArray_ShipScale<float> PilotCommissionByScale = new ZenmevelEnumIndexedArray_ShipScale<float>(ShipScale.Length);

	public PilotTypeData(PilotType Type)
	{
		this.Type = Type;
		RaceType Race = RaceType.None;
		// False for None and Length, which have no localization keys of their own.
		bool NeedsString = true;
		switch (this.Type)
		{
		case PilotType.None:
		case PilotType.Length:
			NeedsString = false;
			break;
		case PilotType.AcutianSpeed:
			Race = RaceType.Acutian;
			PilotCommissionByScale[ShipScale.Small] = 0.003f;
			PilotCommissionByScale[ShipScale.Medium] = 0.009f;
			PilotCommissionByScale[ShipScale.Large] = 0.021f;
			PilotCommissionByScale[ShipScale.Giant] = 0.07f;
			break;
		case PilotType.AndorDefensive:
			Race = RaceType.Andor;
			PilotCommissionByScale[ShipScale.Small] = 0.001f;
			PilotCommissionByScale[ShipScale.Medium] = 0.003f;
			PilotCommissionByScale[ShipScale.Large] = 0.007f;
			PilotCommissionByScale[ShipScale.Giant] = 0.02f;
			break;
		case PilotType.BoarineTanklike:
			Race = RaceType.Boarine;
			PilotCommissionByScale[ShipScale.Small] = 0.002f;
			PilotCommissionByScale[ShipScale.Medium] = 0.0045f;
			PilotCommissionByScale[ShipScale.Large] = 0.0115f;
			PilotCommissionByScale[ShipScale.Giant] = 0.035f;
			break;
		case PilotType.BurlustPulverizer:
			Race = RaceType.Burlust;
			PilotCommissionByScale[ShipScale.Small] = 0.003f;
			PilotCommissionByScale[ShipScale.Medium] = 0.009f;
			PilotCommissionByScale[ShipScale.Large] = 0.021f;
			PilotCommissionByScale[ShipScale.Giant] = 0.07f;
			break;
		case PilotType.EvuckSplitters:
			Race = RaceType.Evuck;
			PilotCommissionByScale[ShipScale.Small] = 0.004f;
			PilotCommissionByScale[ShipScale.Medium] = 0.01f;
			PilotCommissionByScale[ShipScale.Large] = 0.023f;
			PilotCommissionByScale[ShipScale.Giant] = 0.075f;
			break;
		case PilotType.PeltianExplosive:
			Race = RaceType.Peltian;
			PilotCommissionByScale[ShipScale.Small] = 0.001f;
			PilotCommissionByScale[ShipScale.Medium] = 0.003f;
			PilotCommissionByScale[ShipScale.Large] = 0.007f;
			PilotCommissionByScale[ShipScale.Giant] = 0.02f;
			break;
		case PilotType.SkylaxianSnipers:
			Race = RaceType.Skylaxian;
			PilotCommissionByScale[ShipScale.Small] = 0.002f;
			PilotCommissionByScale[ShipScale.Medium] = 0.0045f;
			PilotCommissionByScale[ShipScale.Large] = 0.0115f;
			PilotCommissionByScale[ShipScale.Giant] = 0.035f;
			break;
		case PilotType.ThoraxianTerrors:
			Race = RaceType.Thoraxian;
			CanBeSelectedByPlayer = false;
			break;
		default:
			// Any other PilotType value aborts construction, so a new enum member needs a case
			// here.
			throw new System.Exception("MetaMapFactionTypeData.ctor: no switch case defined for MetaMapFactionType '" + this.Type.ToString() + "'!");
		}
		// None and Length map to the RaceType.None entry, which puts the zero type into that
		// race's bucket.
		RelatedRace = RaceTypeData.Lookup[(int)Race];
		if (NeedsString)
		{
			Name = Language.Current.GetValue("PilotType_Name_" + this.Type);
			ShortName = Language.Current.GetValue("PilotType_ShortName_" + this.Type);
			Description = Language.Current.GetValue("PilotType_Description_" + this.Type);
		}
		string Type2;
		// None takes its strings from the Hydral keys, overriding the empty defaults.
		switch (this.Type)
		{
		case PilotType.None:
			Type2 = "Hydral";
			Name = Language.Current.GetValue("PilotType_Name_" + Type2);
			ShortName = Language.Current.GetValue("PilotType_ShortName_" + Type2);
			Description = Language.Current.GetValue("PilotType_Description_" + Type2);
			break;
		}
	}

	public static PilotType GetRandomPilotTypeForRace(RaceType Race)
	{
		// Balance export always gets None and draws no random number.
		if (World.Instance.IsBalanceExport)
		{
			return PilotType.None;
		}
		if (PilotTypesByRace[(int)Race] == null)
		{
			return PilotType.None;
		}
		System.Collections.Generic.List<PilotTypeData> list = PilotTypesByRace[(int)Race];
		// A uniform pick that consumes one value from CombatRandom. With the cases shown each race
		// has one pilot, so Next(0, 1) returns index 0.
		int index = World.Instance.CombatRandom.Next(0, list.Count);
		return list[index].Type;
	}

	public static void Initialize()
	{
		if (HasInitialized)
		{
			return;
		}
		// Set before the loop, so a repeated or re-entrant call returns at once.
		HasInitialized = true;
		System.Collections.Generic.List<PilotTypeData> list = null;
		for (PilotType pilotType = PilotType.None; pilotType < PilotType.Length; pilotType = (PilotType)((int)pilotType + 1))
		{
			PilotTypeData pilotTypeData = new PilotTypeData(pilotType);
			Lookup[(int)pilotType] = pilotTypeData;
			if (pilotTypeData.Type != 0)
			{
				List.Add(pilotTypeData);
			}
			// RelatedRace must be non-null here, so RaceTypeData has to be initialized first.
			if (PilotTypesByRace[(int)pilotTypeData.RelatedRace.Type] == null)
			{
				PilotTypesByRace[(int)pilotTypeData.RelatedRace.Type] = new System.Collections.Generic.List<PilotTypeData>();
			}
			list = PilotTypesByRace[(int)pilotTypeData.RelatedRace.Type];
			list.Add(pilotTypeData);
		}
	}

	public void PreloadAllImages()
	{
	}
}
