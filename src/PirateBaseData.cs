/// <summary>
/// Holds a pirate base's race and its countdown to the next spawn. Create sets only the race.
/// SerializeTo writes the race as an int and then the float countdown, and DeserializeFrom reads
/// them back in that same order.
/// </summary>
public class PirateBaseData
{
	public RaceType Race;

	public float SecondsLeftUntilNextSpawn;

	public delegate void ProcessorDelegate(PirateBaseData Item);

	private PirateBaseData()
	{
	}

	public static PirateBaseData Create(RaceType Race)
	{
		PirateBaseData pirateBaseData = new PirateBaseData();
		pirateBaseData.Race = Race;
		return pirateBaseData;
	}

	public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
	{
		Buffer.AddItem((int)Race).AddItem(SecondsLeftUntilNextSpawn);
	}

	public static PirateBaseData DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
	{
		return new PirateBaseData
		{
			Race = (RaceType)InputBuffer.ReadInt32(),
			SecondsLeftUntilNextSpawn = InputBuffer.ReadFloat()
		};
	}
}
