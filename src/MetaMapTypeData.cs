/*
 * Generates the strategic map for a map type from an XML layout: LoadXml parses the file and
 * ProcessNode turns each node element into a map node, a pirate spawn point or a potential outpost
 * site, giving planets a random planet type and image. GenerateMap then pulls every named node out
 * of the world's node list as a homeworld candidate, picks up to eight under spacing and variety
 * rules, relaxing the spacing when nothing fits, assigns races in order, sorts them, turns them
 * into racial homeworlds, places the player's home fleet and seeds the black market. Static
 * Initialize builds one record per map type holding its localized text and XML path.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class MetaMapTypeData
{
    #region Members
    // instance data
    public MetaMapType MapType;
    public string Name;
    public string Description;
    public string XmlFilename;
    #endregion

    #region Static Interface
    /// <summary>
    /// Accepts only None, Length and Default and throws for any other value; each construction
    /// appends its type to MapTypeList.
    /// </summary>
    public MetaMapTypeData ( MetaMapType TileType )
    {
        // store off the input enum
        MapType = TileType;

        // set up basic data
        switch ( MapType )
        {
            case MetaMapType.None:
            case MetaMapType.Length:
                break;

            case MetaMapType.Default:
                break;

            default:
                throw new Exception("MetaMapTypeData.ctor: no switch case defined for '" + MapType.ToString() + "'!" );
        }

        // add it to the iteration list
        MapTypeList.Add(MapType);
        Name = Language.Current.GetValue("MetaMapType_Name_" + MapType);
        Description = Language.Current.GetValue("MetaMapType_Desc_" + MapType);
        // The layout file sits beside the map images and is named after the map type; LoadXml does
        // nothing when it is missing.
        XmlFilename = Configuration.CurrentDirectory + "Images/MetaMap/" + MapType + ".xml";
    }

	/// <summary>
	/// Indexed by the enum's integer value; Initialize fills only the slots from Default up to
	/// Length, so any slot below Default stays null.
	/// </summary>
	public static MetaMapTypeData[] Lookup = new MetaMapTypeData[(int)MetaMapType.Length];
    public static List<MetaMapType> MapTypeList = new List<MetaMapType>();


	// initialization variables
	private static bool HasInitialized = false;
	/// <summary>
	/// Runs once; later calls return immediately.
	/// </summary>
	public static void Initialize()
	{
		// bail early if we've already been initialized
		if ( HasInitialized )
			return;
		HasInitialized = true;

        // look up all the tiles per layer
		for (MetaMapType iterator = MetaMapType.Default; iterator < MetaMapType.Length; iterator++)
        {
			Lookup[(int)iterator] = new MetaMapTypeData( iterator);
        }
    }

    public void PreloadAllImages()
    {

    }

    #endregion

    #region Map Generation
    /// <summary>
    /// Reads and rewrites World.Instance.AllMetaMapNodes: named nodes leave the list and only the
    /// chosen homeworlds return to it, unless developer debug output adds the rest back.
    /// </summary>
    public void GenerateMap(MersenneTwister Random)
    {
        LoadXml();

        // store the location nodes off in a list for random placement later.
        List<MetaMapNode> readyToRandomlyPlace = new List<MetaMapNode>(); 
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            if ( node.Name == string.Empty )
                continue;
            readyToRandomlyPlace.Add( node );
            // Stepping i back after RemoveAt keeps the loop from skipping the node that slides
            // into the removed slot.
            World.Instance.AllMetaMapNodes.RemoveAt(i--);
        }
        List<MetaMapNode> homeworlds = new List<MetaMapNode>();

        // Spacing starts at 700 and drops by 50 after each round in which no candidate fits, so it
        // reaches 0 after 14 empty rounds.
        int minimumHomeworldDistance = 700;

        // Stops at eight homeworlds, when candidates run out, or when none qualifies at zero spacing.
        while (homeworlds.Count < 8 && readyToRandomlyPlace.Count > 0)
        {
            List<MetaMapNode> canPlace = new List<MetaMapNode>();
            for (int i = 0; i < readyToRandomlyPlace.Count; i++)
            {
                MetaMapNode node = readyToRandomlyPlace[i];
                
                bool canPlaceAtThisOne = true;
                int numOfThisSameTypeAlready = 0;
                int numOfSharedTypeNameOn = 0;
                for (int m = 0; m < homeworlds.Count; m++)
                {
                    MetaMapNode existing = homeworlds[m];
                    if (existing.PlanetTypeData.AppliesToXMLOrdinal == node.PlanetTypeData.AppliesToXMLOrdinal)
                        numOfThisSameTypeAlready++;
                    // While fewer than four homeworlds are chosen, no two may share an XML
                    // ordinal; from the fourth on, a candidate is refused only once three chosen
                    // homeworlds share its ordinal.
                    int maxHomeworldsBeforeWeDontCareAboutSameType = 2;
                    if (homeworlds.Count < 4)
                        maxHomeworldsBeforeWeDontCareAboutSameType = 0;
                    if (numOfThisSameTypeAlready > maxHomeworldsBeforeWeDontCareAboutSameType)
                    {
                        canPlaceAtThisOne = false;
                        break;
                    }

                    // A candidate is also refused when two chosen homeworlds already have its
                    // exact planet type, or when any chosen homeworld lies closer than the current
                    // spacing.
                    if ( existing.PlanetTypeData.Type == node.PlanetTypeData.Type )
                        numOfSharedTypeNameOn++;
                    if ( numOfSharedTypeNameOn > 1 )
                    {
                        canPlaceAtThisOne = false;
                        break;
                    }
                    if (Mat.ApproxDistanceBetweenPointsFast(node.Location, existing.Location) < minimumHomeworldDistance)
                    {
                        canPlaceAtThisOne = false;
                        break;
                    }
                }
                if ( !canPlaceAtThisOne )
                    continue;
                // add2 ones of ourselves so that our tight terrestrial isn't irrelevant when picking between it and the many normal one
                int howManyToAdd = node.PlanetTypeData.AppliesToXMLOrdinal == 5 ? 2 : 3;
                for ( int k = 0; k < howManyToAdd; k++ )
                    canPlace.Add(node);
            }
                
            // If nothing qualifies, the spacing limit drops and the loop retries; once the limit
            // reaches zero and still nothing passes, placement stops.
            if ( canPlace.Count <= 0 )
            {
                if ( minimumHomeworldDistance <= 0 )
                    break;
                minimumHomeworldDistance -= 50; //try again with smaller min distance value, oh well
            }
            else
            {
                // The pick uses Configuration.PermanentRandom, not the Random argument; the chosen
                // node goes back into the world's node list and leaves the candidate pool.
                MetaMapNode chosenOne = canPlace[Configuration.PermanentRandom.Next(0, canPlace.Count)];
                homeworlds.Add(chosenOne);
                World.Instance.AllMetaMapNodes.Add(chosenOne);
                readyToRandomlyPlace.Remove(chosenOne);
            }
        }
        if (Game.Instance.IsDeveloperMode && Game.Instance.DebugOutputOn)
        {
            //this shows all of our possible homeworld candidates for debugging placement purposes
            World.Instance.AllMetaMapNodes.AddRange(readyToRandomlyPlace); 
        }
        for (int i = 0; i < homeworlds.Count; i++)
        {
            // Homeworld i gets race slot i + 1, so RaceTypeData.Lookup[0] is never assigned and
            // eight homeworlds use slots 1 to 8.
            homeworlds[i].Owner = RaceTypeData.Lookup[i + 1];
            homeworlds[i].OriginalOwner = homeworlds[i].Owner.Type;
        }
        Configuration.Randomize(homeworlds, Random); //so our planet in the middle created first doesnt ALWAYS get placed before the others
        // Each comparison measures a node's distance to whatever node sits at index 0 of the list
        // when that comparison runs.
        homeworlds.Sort(delegate(MetaMapNode Left, MetaMapNode Right)
        {
            //this sorts so our first MetaMapNode in the list is the "most central" as compared to others
            int leftValue = Left.GetDistanceTo(homeworlds[0], true); 
            int rightValue = Right.GetDistanceTo(homeworlds[0], true);
            return leftValue.CompareTo(rightValue);
        });

        int homeworldCount = homeworlds.Count;
        for (int i = 0; i < homeworldCount; i++)
        {
            MetaMapNode node = homeworlds[i];
            // Every chosen node becomes a racial homeworld; only the one owned by the player's
            // race also gets a home fleet, placed on the homeworld itself because fleet nodes take
            // the parent point.
            node.TypeData = MetaMapNodeTypeExtensionMethods.GetData(MetaMapNodeType.RacialHomeworld);
            if (node.Owner.Type == World.Instance.PlayerRace)
            {
                Helper_PlaceChildNode(Random, MetaMapNodeType.HomeFleet, node.Location, RaceType.None);
            }
        }
        World.Instance.SeedBlackMarket(Random, true);
    }

    #endregion

    /// <summary>
    /// Fleets are placed exactly on the parent point. Other types take a random point 130 to 350
    /// away from the parent, retried until no node with a map icon lies within 130 of it; every 100
    /// failures widen the outer radius by 50, to 400 after the first hundred, and the loop has no
    /// other exit. Nodes whose type data has a null Image, such as homeworlds and removable fleets,
    /// are ignored in that check.
    /// </summary>
    public static void Helper_PlaceChildNode(MersenneTwister Random, MetaMapNodeType typeToPlace, Vector2 parentPoint, RaceType Faction)
    {
        int maxDist = 350;
        int minDist = 130;
        Vector2 place = ZenmevelPoint.ZeroZeroPoint.ToVector2();
        MetaMapNodeTypeData data = typeToPlace.GetData();
        if (data.IsFleetNode)
        {
            place = parentPoint;
        }
        else
        {
            int failCounter = 0;
            while (true)
            {
                place = Mat.GetRandomPointFromCircleCenter(Random, ZenmevelPoint.FromUnityVector2(parentPoint), minDist, maxDist).ToVector2();

                bool cantPlaceDueToOutpostProximity = false;
                for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
                {
                    MetaMapNode checkType = World.Instance.AllMetaMapNodes[i];
                    if (checkType.TypeData.Image == null)
                        continue;
                    if (checkType.GetDistanceTo(ZenmevelPoint.FromUnityVector2(place), true) <= minDist)
                    {
                        cantPlaceDueToOutpostProximity = true;
                        break;
                    }
                }

                if (cantPlaceDueToOutpostProximity)
                {
                    failCounter++;
                    if (failCounter >= 100)
                    {
                        maxDist += 50;
                        failCounter = 0;
                    }
                    continue;
                }

                break;
            }
        }
        MetaMapNode node = PlaceNode(place, typeToPlace, Faction.GetData());
    }
    #region XmlLogic
    /// <summary>
    /// A missing layout file leaves the map without XML nodes; open errors and a missing root are
    /// written to MetaMapScriptErrors.txt and end loading without an exception.
    /// </summary>
    private void LoadXml()
    {
        if (!File.Exists(XmlFilename))
            return;
        XmlDocument Doc = null;
        XmlElement Root = null;
        try
        {
            Doc = new XmlDocument();
            // A null resolver stops the parser from fetching external resources referenced by the
            // file.
            Doc.XmlResolver = null;
            Doc.Load(XmlFilename);
            Root = Doc.DocumentElement;
        }
        catch (Exception e)
        {
            Configuration.WriteToErrorFile("MetaMapScriptErrors.txt", "Error Opening file: " + e, XmlFilename);
            return;
        }
        if (Root == null)
        {
            Configuration.WriteToErrorFile("MetaMapScriptErrors.txt", "Missing root xml element in file", XmlFilename);
            return;
        }

        ProcessLoadedXml(Root);

    }

    /// <summary>
    /// Only node elements are processed; comments and con elements are ignored, and any other
    /// element name throws out of LoadXml.
    /// </summary>
    protected void ProcessLoadedXml(XmlElement Root)
    {
        XmlNodeList ChildNodes = Root.ChildNodes;
        // Collects nodes by id only so that a repeated id fails in ProcessNode.
        Dictionary<string, MetaMapNode> dictNodes = new Dictionary<string, MetaMapNode>();
        for (int i = 0; i < ChildNodes.Count; i++)
        {
            XmlNode Node = ChildNodes[i];
            switch (Node.Name)
            {
                case "#comment":
                    break;
                case "node":
                    ProcessNode(dictNodes, Node);
                    break;
                case "con":
                    break;
                default:
                    throw new Exception("Unknown xml node name '" + Node.Name + "'");

            }
        }
    }

    private void ProcessNode(Dictionary<string, MetaMapNode> dictNodes, XmlNode Node)
    {
        if (!(Node is XmlElement))
            return;

        XmlElement element = (XmlElement)Node;

        // The loc attribute is required and must hold two integers separated by a comma, for
        // example "120,340".
        string[] coords = Node.Attributes["loc"].Value.Split(',');
        ZenmevelPoint nodeLocation = ZenmevelPoint.Create(Convert.ToInt32(coords[0]), Convert.ToInt32(coords[1]));

        int type = ZenmevelXML.ZenmevelGetAttributeAsInt(element, "type", -1);
        // Type 3 only records a pirate spawn point and creates no node.
        if (type == 3)
        {
            World.Instance.PotentialPirateSpawnPoints.Add(nodeLocation);
            return;
        }

        MetaMapNodeType mapNodeType = MetaMapNodeType.None;
        if (type == 6)
            mapNodeType = MetaMapNodeType.PotentialOutpostLocation;
        MetaMapNode node = PlaceNode(nodeLocation.ToVector2(), mapNodeType, RaceType.None.GetData());
        // Names come from the name attribute and default to empty; GenerateMap treats every node
        // with a non-empty name as a homeworld candidate.
        node.Name = ZenmevelXML.ZenmevelGetAttributeAsString(element, "name", string.Empty);

        int scale = -1;
        // Types 1, 2, 4 and 5 get an image width and a planet; type 6 and any other value leave
        // scale at -1 and skip planet setup.
        switch (type)
        {
            case 1:
                scale = 128;
                break;
            case 2:
                scale = 146;
                break;
            case 3://pirates
                break;
            case 4:
                scale = 256;
                break;
            case 5:
                scale = 96;
                break;
            case 6://outpost planet spawn (uninhabitable)
                break;
        }
        if (scale > 0)
        {
            // Any planet type whose AppliesToXMLOrdinal equals this node's type can be picked,
            // each with equal odds.
            List<PlanetTypeData> matchingData = new List<PlanetTypeData>();
            for (PlanetType iterator = PlanetType.Terrestrial; iterator < PlanetType.Length; iterator++)
            {
                PlanetTypeData checking = iterator.GetData();
                if (checking.AppliesToXMLOrdinal != type)
                    continue;
                matchingData.Add(checking);
            }
            if (matchingData.Count > 0)
            {
                PlanetTypeData chosenData = matchingData[Configuration.PermanentRandom.Next(0, matchingData.Count)];
                node.PlanetTypeData = chosenData;
                node.SetValuesFromPlanetType();
                List<NodeImageType> filteredTypes = new List<NodeImageType>();
                for ( int j = 0; j < chosenData.ImageTypes.Count; j++ )
                {
                    NodeImageType consider = chosenData.ImageTypes[j];

                    // Image variants already forced on another node are dropped; for example, if
                    // the planet type lists three variants and two are taken, the remaining one is
                    // used.
                    bool hasSomeoneElseWithForcedSameType = false;
                    for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
                    {
                        MetaMapNode other = World.Instance.AllMetaMapNodes[i];
                        if ( other == node )
                            continue;
                        if ( other.OverrideImageType != consider )
                            continue;
                        hasSomeoneElseWithForcedSameType = true;
                        break;
                    }
                    if ( hasSomeoneElseWithForcedSameType )
                        continue;
                    filteredTypes.Add( consider );
                }

                if ( filteredTypes.Count <= 0 )
                    filteredTypes.AddRange( chosenData.ImageTypes ); //settle just for the chosen data set if we have too many instances of the same one (as in more than the world has)

                // This is false only when the chosen planet type lists no image variants, which
                // leaves the node without an override image.
                if ( filteredTypes.Count > 0 )
                {
                    node.OverrideImageType = filteredTypes[ Configuration.PermanentRandom.Next( 0, filteredTypes.Count ) ];
                    node.OverrideImageWidth = scale;
                    node.OverrideImage = Game.Instance.LoadImage("Planets/" + (node.OverrideImageType).GetData().ImageName, node.OverrideImageWidth, CompressionType.OptionalCompressed);
                }
            }
        }
        try
        {
            // The id attribute is required; a repeated id makes the dictionary throw, which is
            // rethrown with the id in the message.
            node.NodeID = Node.Attributes["id"].Value;
            dictNodes.Add(node.NodeID, node);
        }
        catch (Exception e)
        {
            throw new Exception("Node " + Node.Attributes["id"].Value + " already in list.  " + e);
        }

    }

    public static MetaMapNode PlaceNode(Vector2 Location, MetaMapNodeType NodeType, RaceTypeData Owner)
    {
        MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly(NodeType, Location, Owner);


        return newNode;
    }
    #endregion
}
