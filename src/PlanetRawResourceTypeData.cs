/// <summary>
/// Defines each raw planet resource and, as a side effect of construction, records how often it
/// appears on each planet type. Each constructor call appends the resource with a min-max
/// multiplier pair to the ResourceFrequencyMultipliers list of every listed PlanetType's data.
/// PlanetTypeData must therefore be initialized first, and the run-once guard in Initialize keeps
/// those lists free of duplicate entries. Initialize fills Lookup for every value from None up to
/// Length, and the non-sentinel entries also get a localized Name and Description.
/// </summary>
public class PlanetRawResourceTypeData
{
	public static PlanetRawResourceTypeData[] Lookup = new PlanetRawResourceTypeData[7];

	private static bool HasInitialized = false;

	public readonly PlanetRawResourceType Type;

	/// <summary>
	/// Stays null for None and Length, because no localization lookup runs for them.
	/// </summary>
	public readonly string Name;

	public readonly string Description;

	public PlanetRawResourceTypeData(PlanetRawResourceType Type)
	{
		this.Type = Type;
		// False for None and Length, which register no multipliers and get no strings.
		bool flag = true;
		switch (this.Type)
		{
		case PlanetRawResourceType.None:
		case PlanetRawResourceType.Length:
			flag = false;
			break;
		case PlanetRawResourceType.Molybdenum:
			// Example: Molybdenum adds the pair (Molybdenum, 5 to 10) to both Terrestrial and
			// OverIndustrialized, and 0.25 to 0.4 to five other types.
			SetResourceFrequencyMultipliersOnPlanetTypes(5f, 10f, PlanetType.Terrestrial, PlanetType.OverIndustrialized);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.25f, 0.4f, PlanetType.HeliosalDesert, PlanetType.Molten, PlanetType.IronSilicate, PlanetType.TransitionDesert, PlanetType.IceDwarf);
			SetResourceFrequencyMultipliersOnPlanetTypes(1f, 2f, PlanetType.DenseTurbulent, PlanetType.HypertonicGasGiant, PlanetType.GaussGasGiant, PlanetType.EquatorialRing);
			break;
		case PlanetRawResourceType.Cesium:
			SetResourceFrequencyMultipliersOnPlanetTypes(10f, 20f, PlanetType.IceDwarf);
			SetResourceFrequencyMultipliersOnPlanetTypes(8f, 12f, PlanetType.DenseTurbulent);
			SetResourceFrequencyMultipliersOnPlanetTypes(4f, 7f, PlanetType.HypertonicGasGiant, PlanetType.GaussGasGiant, PlanetType.EquatorialRing);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.75f, 0.9f, PlanetType.Terrestrial, PlanetType.OverIndustrialized, PlanetType.TransitionDesert);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.25f, 0.4f, PlanetType.HeliosalDesert, PlanetType.IronSilicate, PlanetType.Molten);
			break;
		case PlanetRawResourceType.Xenotime:
			SetResourceFrequencyMultipliersOnPlanetTypes(10f, 20f, PlanetType.TransitionDesert, PlanetType.HypertonicGasGiant, PlanetType.GaussGasGiant, PlanetType.EquatorialRing);
			SetResourceFrequencyMultipliersOnPlanetTypes(5f, 8f, PlanetType.Terrestrial, PlanetType.OverIndustrialized, PlanetType.HeliosalDesert);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.75f, 0.9f, PlanetType.IronSilicate, PlanetType.DenseTurbulent);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.25f, 0.4f, PlanetType.IceDwarf, PlanetType.Molten);
			break;
		case PlanetRawResourceType.Perovskite:
			SetResourceFrequencyMultipliersOnPlanetTypes(10f, 20f, PlanetType.Molten);
			SetResourceFrequencyMultipliersOnPlanetTypes(3f, 4f, PlanetType.TransitionDesert);
			SetResourceFrequencyMultipliersOnPlanetTypes(2f, 3f, PlanetType.Terrestrial, PlanetType.OverIndustrialized);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.25f, 0.4f, PlanetType.IceDwarf, PlanetType.DenseTurbulent);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.9f, 1.5f, PlanetType.HypertonicGasGiant, PlanetType.GaussGasGiant, PlanetType.EquatorialRing);
			break;
		case PlanetRawResourceType.Terbium:
			SetResourceFrequencyMultipliersOnPlanetTypes(20f, 30f, PlanetType.IronSilicate);
			SetResourceFrequencyMultipliersOnPlanetTypes(10f, 20f, PlanetType.EquatorialRing, PlanetType.IceDwarf);
			SetResourceFrequencyMultipliersOnPlanetTypes(4f, 7f, PlanetType.TransitionDesert, PlanetType.OverIndustrialized, PlanetType.Terrestrial);
			SetResourceFrequencyMultipliersOnPlanetTypes(2f, 3f, PlanetType.DenseTurbulent, PlanetType.HeliosalDesert);
			SetResourceFrequencyMultipliersOnPlanetTypes(0.9f, 1.5f, PlanetType.HypertonicGasGiant, PlanetType.GaussGasGiant, PlanetType.Molten);
			break;
		case PlanetRawResourceType.Uranium:
			SetResourceFrequencyMultipliersOnPlanetTypes(20f, 30f, PlanetType.Terrestrial, PlanetType.OverIndustrialized);
			SetResourceFrequencyMultipliersOnPlanetTypes(10f, 20f, PlanetType.TransitionDesert, PlanetType.HeliosalDesert);
			SetResourceFrequencyMultipliersOnPlanetTypes(4f, 7f, PlanetType.IronSilicate, PlanetType.GaussGasGiant, PlanetType.HypertonicGasGiant, PlanetType.EquatorialRing, PlanetType.DenseTurbulent);
			SetResourceFrequencyMultipliersOnPlanetTypes(2f, 3f, PlanetType.IceDwarf, PlanetType.Molten);
			break;
		// Any other value throws, so a new enum member needs a case here.
		default:
			throw new System.Exception("PlanetRawResourceTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
		}
		if (flag)
		{
			Name = Language.Current.GetValue("PlanetRawResourceType_Name_" + this.Type);
			Description = Language.Current.GetValue("PlanetRawResourceType_Desc_" + this.Type);
		}
	}

	/// <summary>
	/// Each listed planet type gets its own entry holding this instance's Type and a new Min-Max
	/// pair. A planet type listed twice for the same resource would get two entries.
	/// </summary>
	private void SetResourceFrequencyMultipliersOnPlanetTypes(float Min, float Max, params PlanetType[] IncludedList)
	{
		for (int i = 0; i < IncludedList.Length; i++)
		{
			IncludedList[i].GetData().ResourceFrequencyMultipliers.Add(RefPair<PlanetRawResourceType, RefPair<float, float>>.Create(Type, RefPair<float, float>.Create(Min, Max)));
		}
	}

	public static void Initialize()
	{
		if (HasInitialized)
		{
			return;
		}
		// Marked before the loop because each construction changes PlanetTypeData lists, and
		// running the constructors again would duplicate every entry.
		HasInitialized = true;
		for (PlanetRawResourceType planetRawResourceType = PlanetRawResourceType.None; planetRawResourceType < PlanetRawResourceType.Length; planetRawResourceType = (PlanetRawResourceType)((int)planetRawResourceType + 1))
		{
			Lookup[(int)planetRawResourceType] = new PlanetRawResourceTypeData(planetRawResourceType);
		}
	}

	public void PreloadAllImages()
	{
	}
}
