/*
 * Holds a timed event attached to a map node. Create stamps its start from the world's solar-month
 * clock, SerializeTo and DeserializeFrom write and read the seven fields in one fixed order, and
 * the two formatting methods fill the event type's text templates with the related resource's
 * name. DoEventMonthLogic applies one month of the event's effect to a node's population, orbiting
 * ships or RCI bars. It may set CurrentEventRemainingDuration to 0 when the event has nothing left
 * to act on.
 */
using UnityEngine;

public class NodeEvent
{
    public NodeEventType Type;
    public int CurrentEventRemainingDuration;
    public TechType RelatedTech;
    public float StartingDate;
    public float EndingDate;
    public PlanetRawResourceType RelatedResource;
    public int Counter;

    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom, which both set fields
    /// through an object initializer.
    /// </summary>
    private NodeEvent()
    {
    }

    /// <summary>
    /// Only Type, the remaining duration and StartingDate are set here. RelatedTech, EndingDate,
    /// RelatedResource and Counter keep their default values until a caller assigns them.
    /// World.Instance must exist when this runs.
    /// </summary>
    public static NodeEvent Create(NodeEventType Type, int Duration)
    {
        return new NodeEvent
        {
            Type = Type,
            CurrentEventRemainingDuration = Duration,
            StartingDate = World.Instance.SolarMonths
        };
    }

    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // The write order here is the read order in DeserializeFrom. Adding, removing or
        // reordering a field in one method without the other shifts every later value. Enums are
        // written as their int values.
        Buffer.AddItem((int)this.Type)
            .AddItem(this.CurrentEventRemainingDuration)
            .AddItem((int)this.RelatedTech)
            .AddItem(this.StartingDate)
            .AddItem(this.EndingDate)
            .AddItem((int)this.RelatedResource)
            .AddItem(this.Counter);
    }

    public static NodeEvent DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion)
    {
        // Object initializer assignments run top to bottom, so the reads consume the buffer in the
        // order SerializeTo wrote it. The int casts back to enums are not range-checked.
        return new NodeEvent
        {
            Type = (NodeEventType)InputBuffer.ReadInt32(),
            CurrentEventRemainingDuration = InputBuffer.ReadInt32(),
            RelatedTech = (TechType)InputBuffer.ReadInt32(),
            StartingDate = InputBuffer.ReadFloat(),
            EndingDate = InputBuffer.ReadFloat(),
            RelatedResource = (PlanetRawResourceType)InputBuffer.ReadInt32(),
            Counter = InputBuffer.ReadInt32()
        };
    }

    public string GetFormattedName()
    {
        // The event type's Name is the format string, and the related resource's name fills
        // argument {0}.
        return string.Format(this.Type.GetData().Name,
            this.RelatedResource.GetData().Name);
    }

    public string GetFormattedDescription()
    {
        return string.Format(this.Type.GetData().Description,
            this.RelatedResource.GetData().Name);
    }

    /// <summary>
    /// Applies one month of the event to Node. Month is only used to pick the every-second-month or
    /// every-third-month effects. Types without a case here do nothing.
    /// </summary>
    public void DoEventMonthLogic(MetaMapNode Node, int Month)
    {
        switch (this.Type)
        {
            case NodeEventType.None:
                break;
            case NodeEventType.PatritotismRises:
                {
                    // An empty civilian pool ends the event by zeroing its duration, but the
                    // transfer below still runs with a delta of 0. Integer division moves a fifth:
                    // 23 civilians move 4 to ground soldiers, leaving 19. With 1 to 4 civilians
                    // nothing moves, yet the event continues.
                    if (Node.Population[ProfessionType.Civilians] == 0)
                    {
                        this.CurrentEventRemainingDuration = 0;
                    }
                    int deltaPop = Node.Population[ProfessionType.Civilians] / 5;
                    Node.Population[ProfessionType.Civilians] -= deltaPop;
                    Node.Population[ProfessionType.GroundSoldiers] += deltaPop;
                    break;
                }
            case NodeEventType.SoldiersStrike:
                {
                    // Mirrors the case above, moving a fifth of the ground soldiers back to
                    // civilians.
                    if (Node.Population[ProfessionType.GroundSoldiers] == 0)
                    {
                        this.CurrentEventRemainingDuration = 0;
                    }
                    int deltaPop = Node.Population[ProfessionType.GroundSoldiers] / 5;
                    Node.Population[ProfessionType.GroundSoldiers] -= deltaPop;
                    Node.Population[ProfessionType.Civilians] += deltaPop;
                    break;
                }
            case NodeEventType.SplinterFactionsAttacking:
                {
                    // If the owner's race type has no potential piratical race, the event is
                    // ended. A random non-player ship in orbit, if there is one, still loses one
                    // flotilla this month.
                    if (World.Instance.GetRandomSpacefaringPotentialPiraticalRace(Node.Owner.Type) == RaceType.None)
                    {
                        this.CurrentEventRemainingDuration = 0;
                    }
                    Armada randomNonPlayerShipInOrbit = Node.GetRandomNonPlayerShipInOrbit();
                    if (randomNonPlayerShipInOrbit != null)
                    {
                        randomNonPlayerShipInOrbit.LoseFlotillas(1);
                    }
                    break;
                }
            case NodeEventType.HousingBoom:
                Node.ShiftRCIValue(RCIBarType.PublicOrder, 1, false);
                // Months 0, 3, 6 and so on also lower the Environmental bar.
                if (Month % 3 == 0)
                {
                    Node.ShiftRCIValue(RCIBarType.Environmental, -1, false);
                }
                break;
            case NodeEventType.RepairPartsShortage:
                Node.KillPopulation(3, false, true, false, false);
                if (Month % 2 == 0)
                {
                    Node.ShiftRCIValue(RCIBarType.Medical, -1, false);
                }
                break;
            case NodeEventType.GeneralRiseInSuicideRate:
                Node.KillPopulation(1, false, true, false, false);
                if (Month % 3 == 0)
                {
                    Node.ShiftRCIValue(RCIBarType.Medical, -1, false);
                }
                break;
            case NodeEventType.MassRiots:
                Node.ShiftRCIValue(RCIBarType.PublicOrder, -2, false);
                break;
            case NodeEventType.MassBrawls:
                Node.ShiftRCIValue(RCIBarType.PublicOrder, -4, false);
                break;
            case NodeEventType.MedicalDoctorsToTheRescue:
                {
                    // Cures one infected per five points of Medical, rounded up: a value of 12
                    // gives ceil(2.4) = 3. A value of zero or below gives a count of 0 or less, so
                    // no cure happens.
                    int num = Mathf.CeilToInt(Node.GetRCIValue(RCIBarType.Medical) / 5f);
                    if (num > 0)
                    {
                        Node.CureInfected(num);
                    }
                    break;
                }
            case NodeEventType.WidespreadFlooding:
                Node.ShiftRCIValue(RCIBarType.Environmental, -1, false);
                // The population loss is skipped if the owner has researched either AntiGravSuit
                // or PersonalJetPacks. Otherwise ceil(5%) of the total dies: 47 gives ceil(2.35) =
                // 3, and any positive population loses at least 1.
                if (!Node.Owner.State.ResearchedTechs.Contains(TechType.AntiGravSuit)
                    && !Node.Owner.State.ResearchedTechs.Contains(TechType.PersonalJetPacks))
                {
                    Node.KillPopulation(Mathf.CeilToInt(Node.GetTotalPopulation(false) * 0.05f), false, true, false,
                        false);
                }
                break;
            case NodeEventType.IncreasedVolcanicActivity:
                // Four percent, rounded up: 100 loses 4, and even a population of 1 loses 1.
                Node.KillPopulation(Mathf.CeilToInt(Node.GetTotalPopulation(false) * 0.04f), false, true, false, false);
                break;
            case NodeEventType.ShortageOfDoctors:
                // Only even months take 5 from Medical; odd months have no effect.
                if (Month % 2 == 0)
                {
                    Node.ShiftRCIValue(RCIBarType.Medical, -5, false);
                }
                break;
        }
    }
}
