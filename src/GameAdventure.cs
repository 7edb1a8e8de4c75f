/*
 * Holds one adventure map: its images, its ordered map nodes and the level set those nodes draw
 * their level files from. Loading builds the object from the folder's assets, then reads
 * adventure.dat lines into nodes and links each visible node to the one before it, while saving
 * writes the same line format back. Each frame, Update advances the cloud and fog texture offsets
 * and Render draws the map segments, markers, clouds, fog, scroll arrows, borders and the
 * collectible and plushy counters. Render records the on-screen rectangles of those two counters
 * for later hit tests. A static list and dictionary hold every adventure found under
 * Logic/Adventures.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using UnityEngine;

public class GameAdventure
{
    /// <summary>
    /// Folder name under Logic/Adventures; it builds every asset and adventure.dat path and is the
    /// key in AdventureDictionary.
    /// </summary>
    public readonly string AdventureFolder;
    public readonly string AdventureTitle;
    public GameImage BorderTop, BorderBottom, Fog, Clouds;
    public readonly GameImage Icon;
    /// <summary>
    /// Texture offsets that Update advances on each call and Render passes to DrawUVImage, so the
    /// cloud layer and the six fog layers drift independently.
    /// </summary>
    public FInt FogUVY1 = Mat.Zero, FogUVY2 = Mat.Zero, FogUVY3 = Mat.Zero, FogUVY4 = Mat.Zero, FogUVY5 = Mat.Zero, FogUVY6 = Mat.Zero, CloudUVX = Mat.Zero, CloudUVY = Mat.Zero;
    /// <summary>
    /// Map strips ordered left to right, each MAP_SEGMENT_WIDTH wide, so strip i starts at x = i *
    /// 512 in map space.
    /// </summary>
    public readonly List<GameImage> MapSegments = new List<GameImage>();
    /// <summary>
    /// Read only by LoadFromLines; it is true from its initialiser and nothing shown here changes
    /// it.
    /// </summary>
    private bool automaticallyInferLinearPrerequisitesForNonHiddenNodes = true;

    /// <summary>
    /// Returns the map x where scrolling stops and the fog begins. In the editor this is the full
    /// map width. Otherwise it is the furthest completed or skipped revealed node, plus 40 for
    /// click-to-appear nodes or 600 for others, plus FOG_WIDTH. The result is capped at the map
    /// width and raised to at least 1280. Example: 10 segments give 5120, and a completed normal
    /// node at X=1000 gives 1000+600+300=1900. With no completed node the value is 0+300=300, which
    /// is raised to 1280.
    /// </summary>
    public int GetFogEndX()
    {
        int Result = MapSegments.Count * MAP_SEGMENT_WIDTH;
        if (Game.Instance.GameMode == GameMode.AdventureEditor)
        {
            //leave it as-is
        }
        else
        {
            int furthestRevealedNodeXCoord = 0;
            foreach (AdventureMapNode node in MapNodes)
            {
                if (node.CurrentState == AdventureMapNodeMarkerState.NOT_REVEALED) continue;

                int coord;
                if (node.RequiresClickToAppear)
                    coord = node.MapLocation.X + 40;
                else
                    coord = node.MapLocation.X + 600;
                // A node counts only when it is completed or skipped; revealed but unfinished
                // nodes do not push the fog back.
                if (furthestRevealedNodeXCoord < coord && (node.HasBeenCompleted || node.HasBeenSkipped)) furthestRevealedNodeXCoord = coord;
            }
            //need to leave a full map display's worth of space on the right that cannot be scrolled past
            furthestRevealedNodeXCoord += FOG_WIDTH;


            if (Result > furthestRevealedNodeXCoord) Result = furthestRevealedNodeXCoord;

            //but also, need to leave this many at minimum
            if (Result < 1280) Result = 1280;
        }
        return Result;
    }

    /// <summary>
    /// Scrolls the map so that the first visible node in MapNodes order that is revealed but not
    /// completed sits mid-screen. The offset is clamped to [0, GetFogEndX() - width], with the
    /// lower bound checked first. Example: width 1280 and fog end 1900 give a maxOffset of 620, and
    /// a node at X=1000 gives 1000-640=360, which stays in range. With no such node the view jumps
    /// to maxOffset.
    /// </summary>
    public void SetOffsetToCenterIncompleteNonHiddenLevel()
    {
        AdventureMapNode incompletedLevelToFocusOn = null;
        foreach (AdventureMapNode node in MapNodes)
        {
            // Click-to-appear nodes are never chosen as the focus, even when they are unfinished.
            if (node.RequiresClickToAppear) continue;
            if (node.CurrentState == AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED)
            { //found an incomplete level that ought to be in view on the adventure map!
                incompletedLevelToFocusOn = node;
                break;
            }
        }

        int maxOffset = GetFogEndX() - GameDisplay.Instance.EffectiveWidth;
        int nodeOffset;
        if ( incompletedLevelToFocusOn != null )
        {
            nodeOffset = incompletedLevelToFocusOn.MapLocation.X - (GameDisplay.Instance.EffectiveWidth / 2);
            if (nodeOffset < 0) nodeOffset = 0;
            else if (nodeOffset > maxOffset)
                nodeOffset = maxOffset;
            GameDisplay.Instance.CurrentAdventureMapOffset = nodeOffset; //automatically update it when a level is completed, so that it's in view
        }
        else
        {
            GameDisplay.Instance.CurrentAdventureMapOffset = maxOffset; //no incomplete levels at all!  Scroll all the way to the end!
        }
    }

    private const int MAP_SEGMENT_WIDTH = 512; //this value has to stay in sync across the game and the main editor.

    public const int FOG_WIDTH = 300;

    /// <summary>
    /// Finds the first node, in MapNodes order, whose Levels array contains the given name.
    /// Backslashes become slashes and everything up to the last slash is dropped, so "a\b\intro" is
    /// matched as "intro". An empty name, or no match, returns null.
    /// </summary>
    public AdventureMapNode GetNodeByLevelFileName( string LevelFileNameWithoutPathOrExtension )
    {
        if (LevelFileNameWithoutPathOrExtension == "") return null;
        if (LevelFileNameWithoutPathOrExtension.Contains("\\")) LevelFileNameWithoutPathOrExtension = LevelFileNameWithoutPathOrExtension.Replace("\\","/");
        if (LevelFileNameWithoutPathOrExtension.Contains("/")) LevelFileNameWithoutPathOrExtension = LevelFileNameWithoutPathOrExtension.Substring(LevelFileNameWithoutPathOrExtension.LastIndexOf("/") + 1);
        foreach (AdventureMapNode node in MapNodes)
        {
            foreach (string filename in node.Levels)
            {
                if (filename == LevelFileNameWithoutPathOrExtension) return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Marker set IDs are 1-based, so ID 1 maps to MarkerImageSets[0]. Zero, negative or too-large
    /// IDs return null, and callers skip drawing in that case.
    /// </summary>
    public GameImageAnimator[] GetMarkerImageSet(int MarkerImageSetID)
    {
        int index = MarkerImageSetID - 1;
        if (index < 0 || index >= MarkerImageSets.Count) return null;
        else return MarkerImageSets[index];
    }
    
    private const int BUTTON_ROW_HEIGHT = 110;
    public const int MAP_SEGMENT_HEIGHT = 512;
    /// <summary>
    /// Each array is indexed by (int)AdventureMapNodeMarkerState. A slot is null when that state
    /// had no image folder.
    /// </summary>
    public readonly List<GameImageAnimator[]> MarkerImageSets = new List<GameImageAnimator[]>();
    /// <summary>
    /// Order matters: save order, the linear prerequisite chain built in LoadFromLines, and the
    /// first-match searches all follow this list.
    /// </summary>
    public readonly List<AdventureMapNode> MapNodes = new List<AdventureMapNode>();
    public GameImage ScrollingIndicator = null, ScrollingIndicatorHighlight = null;
    //want to be very clear that this doesn't need to be defined on the same computer as who generated the adventure.  If no level set has been defined, then ghp levels may not come up correctly; the user will need to have them installed still if they want that functionality
    private string levelSetFolderName = null;

    /// <summary>
    /// Resolved on every read from the static GameLevelSet.LevelSetDictionary by folder name, so it
    /// is null whenever that set is not registered, even if a name is stored.
    /// </summary>
    public GameLevelSet LevelSet
    {
        get
        {
            if (levelSetFolderName != null && levelSetFolderName != "" && GameLevelSet.LevelSetDictionary.ContainsKey(levelSetFolderName))
            {
                return GameLevelSet.LevelSetDictionary[levelSetFolderName];
            }
            return null;
        }
        // A null set, or one with an empty folder, clears the name and blanks every variation slot
        // of every node. Otherwise the folder name is stored and ResetLevels runs before any
        // checks, so levelFileNamesAll is current when it is read. Each node slot whose file the
        // set lacks is then set to null.
        private set
        {
            //and make sure anything in the adventure that doesn't exist in this level set is wiped
            if (value == null || value.LevelSetFolder == "")
            {
                levelSetFolderName = null;
                foreach (AdventureMapNode node in MapNodes)
                {
                    for (AdventureMapNodeLevelVariationType levelType = AdventureMapNodeLevelVariationType.NO_VARIATION; levelType < AdventureMapNodeLevelVariationType.Length; levelType++)
                        node.SetVariationLevel(levelType, null);
                }
                return;
            }
            
            levelSetFolderName = value.LevelSetFolder;
            value.ResetLevels();
            foreach (AdventureMapNode node in MapNodes)
            {
                for (AdventureMapNodeLevelVariationType levelType = AdventureMapNodeLevelVariationType.NO_VARIATION; levelType < AdventureMapNodeLevelVariationType.Length; levelType++)
                {
                    if (!value.levelFileNamesAll.Contains(node.GetVariationLevel(levelType))) node.SetVariationLevel(levelType, null);
                }
            }
        }
    }

    /// <summary>
    /// With ShowConfirmPopup the change happens only in the confirm callback, so this method
    /// returns with the level set unchanged, and a cancel leaves it as it was.
    /// </summary>
    public void SetLevelSet(GameLevelSet Value,bool ShowConfirmPopup)
    {
        if (ShowConfirmPopup)
        {
            ConfirmPopup.Instance.Show(Language.Current.GetValue("AreYouSureYouWantToChangeLevelSet"), delegate { LevelSet = Value; }, null);
            return;
        }

        LevelSet = Value;
    }

    /// <summary>
    /// Private; instances come from Load, LoadFromStateString or LoadFromLines. The title falls
    /// back to the folder name when no translation exists. Images are requested through
    /// Game.Instance.LoadImageRaw using paths relative to the game directory.
    /// </summary>
    private GameAdventure( string AdventureFolder )
    {
        this.AdventureFolder = AdventureFolder;
        AdventureTitle = Language.GetTranslatedAdventureTitleIfAny(this.AdventureFolder);
        if (AdventureTitle == null) AdventureTitle = this.AdventureFolder;

        string AdventureFolderPath = "Logic/Adventures/" + AdventureFolder + "/";
        Icon = Game.Instance.LoadImageRaw(AdventureFolderPath + "Icon", true);
        BorderTop = Game.Instance.LoadImageRaw(AdventureFolderPath + "BorderTop", true);
        BorderBottom = Game.Instance.LoadImageRaw(AdventureFolderPath + "BorderBottom", true);
        Fog = Game.Instance.LoadImageRaw(AdventureFolderPath + "Fog", true);
        Clouds = Game.Instance.LoadImageRaw(AdventureFolderPath + "Clouds", true);
        ScrollingIndicator = Game.Instance.LoadImageRaw(AdventureFolderPath + "ArrowNormal", true);
        ScrollingIndicatorHighlight = Game.Instance.LoadImageRaw(AdventureFolderPath + "ArrowHighlight", true);


        #region Add Map Segments
        // Segments are numbered 1.png, 2.png and so on, and loading stops at the first missing
        // number. So files 1, 2 and 4 give two segments, and 4 is ignored.
        int MapCounter = 1;
        while (File.Exists(Configuration.CurrentDirectory + AdventureFolderPath + MapCounter.ToString() + ".png"))
        {
            MapSegments.Add(Game.Instance.LoadImageRaw(AdventureFolderPath + MapCounter.ToString(), true));
            MapCounter++;
        }
        #endregion

        #region Add Marker sets
        int MarkerCounter = 1;
        bool success = false;
        string name, markerSetPath = ""; ;
        GameImageAnimator[] newSet;
        AdventureMapNodeMarkerState state; 
        List<GameImage> animationList;
        
        // For set N and each marker state, looks for a Marker_SetN_<state> folder in the adventure
        // and otherwise in Images/MapIcons. A set is kept if any of its states was found, with the
        // missing states left null. The loop ends at the first N for which no state folder exists
        // anywhere.
        do
        {
            success = false;
            newSet = new GameImageAnimator[(int)AdventureMapNodeMarkerState.Length];
            name = "Marker_Set" + MarkerCounter + "_";
            for (state = 0; state < AdventureMapNodeMarkerState.Length; state = (AdventureMapNodeMarkerState)((int)state + 1))
            {
                string correctName = name + state.ToString();
                markerSetPath = AdventureFolderPath + correctName;
                if (!Directory.Exists(Configuration.CurrentDirectory + markerSetPath))
                    //it ought to be in Images in this particular case
                    markerSetPath = "Images/MapIcons/" + correctName;
                    
                if (Directory.Exists(Configuration.CurrentDirectory + markerSetPath))
                {
                    success = true;
                    animationList = new List<GameImage>();
                    Game.Instance.FillAnimationListRaw(animationList, markerSetPath, true );
                    newSet[(int)state] = Game.Instance.LoadAnimator(markerSetPath,animationList,true);
                }
            }
            
            if (!success)
                break;

            MarkerImageSets.Add(newSet);
            MarkerCounter++;
        }
        while (success);
        #endregion


        #region define the titles list
        // Each pair holds an int key with a localized title. The keys rise from 0 to 100, in steps
        // of 1 at first and later in steps of 2, 3, 4 and 5. Titles 12 to 34 skip keys, so the
        // pairs are not indexed by position.
        PuzzleTitles.Add(Pair<int, string>.Create(0, Language.Current.GetValue("PuzzleTitle_01")));
        PuzzleTitles.Add(Pair<int, string>.Create(1, Language.Current.GetValue("PuzzleTitle_02")));
        PuzzleTitles.Add(Pair<int, string>.Create(2, Language.Current.GetValue("PuzzleTitle_03")));
        PuzzleTitles.Add(Pair<int, string>.Create(3, Language.Current.GetValue("PuzzleTitle_04")));
        PuzzleTitles.Add(Pair<int, string>.Create(4, Language.Current.GetValue("PuzzleTitle_05")));
        PuzzleTitles.Add(Pair<int, string>.Create(5, Language.Current.GetValue("PuzzleTitle_06")));
        PuzzleTitles.Add(Pair<int, string>.Create(6, Language.Current.GetValue("PuzzleTitle_07")));

        PuzzleTitles.Add(Pair<int, string>.Create(7, Language.Current.GetValue("PuzzleTitle_08")));
        PuzzleTitles.Add(Pair<int, string>.Create(8, Language.Current.GetValue("PuzzleTitle_09")));
        PuzzleTitles.Add(Pair<int, string>.Create(9, Language.Current.GetValue("PuzzleTitle_10")));
        PuzzleTitles.Add(Pair<int, string>.Create(10, Language.Current.GetValue("PuzzleTitle_11")));
        PuzzleTitles.Add(Pair<int, string>.Create(12, Language.Current.GetValue("PuzzleTitle_12")));
        PuzzleTitles.Add(Pair<int, string>.Create(14, Language.Current.GetValue("PuzzleTitle_13")));
        PuzzleTitles.Add(Pair<int, string>.Create(16, Language.Current.GetValue("PuzzleTitle_14")));
        PuzzleTitles.Add(Pair<int, string>.Create(18, Language.Current.GetValue("PuzzleTitle_15")));
        PuzzleTitles.Add(Pair<int, string>.Create(20, Language.Current.GetValue("PuzzleTitle_16")));
        PuzzleTitles.Add(Pair<int, string>.Create(23, Language.Current.GetValue("PuzzleTitle_17")));
        //second line 
        PuzzleTitles.Add(Pair<int, string>.Create(26, Language.Current.GetValue("PuzzleTitle_18")));
        PuzzleTitles.Add(Pair<int, string>.Create(29, Language.Current.GetValue("PuzzleTitle_19")));
        PuzzleTitles.Add(Pair<int, string>.Create(32, Language.Current.GetValue("PuzzleTitle_20")));
        PuzzleTitles.Add(Pair<int, string>.Create(36, Language.Current.GetValue("PuzzleTitle_21")));
        PuzzleTitles.Add(Pair<int, string>.Create(40, Language.Current.GetValue("PuzzleTitle_22")));
        PuzzleTitles.Add(Pair<int, string>.Create(45, Language.Current.GetValue("PuzzleTitle_23")));
        PuzzleTitles.Add(Pair<int, string>.Create(50, Language.Current.GetValue("PuzzleTitle_24")));
        PuzzleTitles.Add(Pair<int, string>.Create(55, Language.Current.GetValue("PuzzleTitle_25")));
        PuzzleTitles.Add(Pair<int, string>.Create(60, Language.Current.GetValue("PuzzleTitle_26")));
        PuzzleTitles.Add(Pair<int, string>.Create(65, Language.Current.GetValue("PuzzleTitle_27")));
        //second line 
        PuzzleTitles.Add(Pair<int, string>.Create(70, Language.Current.GetValue("PuzzleTitle_28")));
        PuzzleTitles.Add(Pair<int, string>.Create(75, Language.Current.GetValue("PuzzleTitle_29")));
        PuzzleTitles.Add(Pair<int, string>.Create(80, Language.Current.GetValue("PuzzleTitle_30")));
        PuzzleTitles.Add(Pair<int, string>.Create(85, Language.Current.GetValue("PuzzleTitle_31")));
        PuzzleTitles.Add(Pair<int, string>.Create(90, Language.Current.GetValue("PuzzleTitle_32")));
        PuzzleTitles.Add(Pair<int, string>.Create(95, Language.Current.GetValue("PuzzleTitle_33")));
        PuzzleTitles.Add(Pair<int, string>.Create(100, Language.Current.GetValue("PuzzleTitle_34")));
        #endregion
    }

    /// <summary>
    /// Top y of the 512-pixel map band: centred vertically, then raised so the band plus the
    /// 110-pixel button row fits, but never above -10. Example: height 720 gives 104, and 104+622
    /// &gt; 720 lowers it to 98. Height 600 gives -22, which is clamped to -10.
    /// </summary>
    public int GetBaseY()
    {
        int result = (GameDisplay.Instance.EffectiveHeight / 2) - (MAP_SEGMENT_WIDTH / 2);
        if (result + MAP_SEGMENT_WIDTH + BUTTON_ROW_HEIGHT > GameDisplay.Instance.EffectiveHeight) result = GameDisplay.Instance.EffectiveHeight - MAP_SEGMENT_WIDTH - BUTTON_ROW_HEIGHT;
        if (result < -10) result = -10;
        return result;
    }

    /// <summary>
    /// Screen square around a node, sized by the texture width of the current frame of its marker.
    /// A NOT_REVEALED node is measured with its REVEALED_BUT_NOT_COMPLETED image. Example: node
    /// (1000,200), offset 360, width 64 and baseY 98 give x=608 and y=266. With no image the width
    /// is 0, which gives an empty square at the node centre.
    /// </summary>
    public ZenmevelRectangle GetZenmevelRectangleForNode(AdventureMapNode node, int CurrentXOffset)
    {
        int Originx = 0;

        int Originy = GetBaseY();

        int MarkerWidth = 0;
        if (node != null)
        {
            GameImage img = null; GameImageAnimator[] images = GetMarkerImageSet(node.MarkerImageSetID);
            if (images != null)
            {
                AdventureMapNodeMarkerState renderState = node.CurrentState;
                if (renderState == AdventureMapNodeMarkerState.NOT_REVEALED) renderState = AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED;
                GameImageAnimator animator = images[(int)renderState];
                if (animator != null)
                {
                    img = animator.CurrentImage;
                    if (img != null && img.Texture != null) MarkerWidth = img.Texture.width;
                }
            }
        }
        int HalfMarkerWidth = MarkerWidth / 2;

        int x = Originx + node.MapLocation.X - CurrentXOffset - HalfMarkerWidth;
        int y = Originy + node.MapLocation.Y - HalfMarkerWidth;

        return ZenmevelRectangle.Create(x, y, MarkerWidth, MarkerWidth);
    }

    #region handling of available collectible display and special hacky nonsense
    /// <summary>
    /// Set only inside Render when the most-collected line is drawn; it keeps its last value when
    /// later frames skip that line and stays default until the first draw.
    /// </summary>
    private ZenmevelRectangle lastCollectibleDisplayZenmevelRectangle = default(ZenmevelRectangle);
    public ZenmevelRectangle GetZenmevelRectangleForCollectibleDisplay()
    {
        return lastCollectibleDisplayZenmevelRectangle;
    }
    #endregion
    #region handling of achievement and special hacky nonsense
    /// <summary>
    /// Same rule as the collectible rectangle: Render sets it only when the plushy counter is
    /// drawn.
    /// </summary>
    private ZenmevelRectangle lastPlushyDisplayZenmevelRectangle = default(ZenmevelRectangle);
    public ZenmevelRectangle GetZenmevelRectangleForPlushyDisplay()
    {
        return lastPlushyDisplayZenmevelRectangle;
    }
    #endregion

    /// <summary>
    /// Advances the scroll offsets by one fixed step per call and wraps them back into the image
    /// size: width for the clouds, height for the fog. Images with zero size are skipped, which
    /// keeps the wrap loops from running forever. FogUVY1 and FogUVY6 move up while the others move
    /// down, each with its own step, so the layers drift at different speeds.
    /// </summary>
    public void Update()
    {
        if (Clouds != null && Clouds.Width > 0)
        {
            FInt cloudW = (FInt)Clouds.Width;
            CloudUVX -= FInt.FromParts(0, 200);//	Update Cloud coordinates
            while (CloudUVX < Mat.Zero) CloudUVX = cloudW + CloudUVX;
            CloudUVY -= FInt.FromParts(0, GameAdventure.FOG_WIDTH);
            while (CloudUVY < Mat.Zero) CloudUVY = cloudW + CloudUVY;
        }
        if (Fog != null && Fog.Height > 0)
        {
            FInt fogH = (FInt)Fog.Height;
            FogUVY1 += FInt.FromParts(0, 255); while (FogUVY1 > fogH) FogUVY1 -= fogH;
            FogUVY2 -= FInt.FromParts(0, 153); while (FogUVY2 < Mat.Zero) FogUVY2 = fogH + FogUVY2;
            FogUVY3 -= FInt.FromParts(0, 306); while (FogUVY3 < Mat.Zero) FogUVY3 = fogH + FogUVY3;
            FogUVY4 -= FInt.FromParts(0, 255); while (FogUVY4 < Mat.Zero) FogUVY4 = fogH + FogUVY4;
            FogUVY5 -= FInt.FromParts(0, 153); while (FogUVY5 < Mat.Zero) FogUVY5 = fogH + FogUVY5;
            FogUVY6 += FInt.FromParts(0, 170); while (FogUVY6 > fogH) FogUVY6 -= fogH;


        }
    }

    /// <summary>
    /// -1 means no frame has been rendered yet, which suppresses the arrow highlights on the first
    /// frame.
    /// </summary>
    private int Render_LastXOffset = -1;
    private readonly List<AdventureCollectibleType> availableAdventureCollectibleTypes = new List<AdventureCollectibleType>();
    /// <summary>
    /// Draws in layer order: segments, markers, clouds, fog, scroll arrows, borders, then counters.
    /// Missing textures are queued for loading and skipped for that frame. IsFullRender false draws
    /// only the map, clouds, fog, arrows and borders.
    /// </summary>
    public void Render(UnityRenderer R, int CurrentXOffset, bool IsFullRender)
    {
        int Originx = 0;

        int Originy = GetBaseY();

        #region Render Map Segments
        for (int i = 0; i < MapSegments.Count; i++)
        {
            GameImage img = MapSegments[i];
            int x = (i * MAP_SEGMENT_WIDTH) - CurrentXOffset;
            int y = 0;
            
            // Culls strips entirely off-screen: a strip at x=-512 ends exactly at the left edge,
            // and one at x=width starts past the right edge.
            if (x <= -MAP_SEGMENT_WIDTH || x >= GameDisplay.Instance.EffectiveWidth)
                continue;
            
            if (img.Texture != null)
                R.DrawImage(img, Originx + x, Originy + y, ShaderType.Normal);
            else
                img.QueueForLoading();
        }
        #endregion

        #region render Marker Icons
        if (IsFullRender)
        {
            foreach (AdventureMapNode node in MapNodes)
            {
                GameImageAnimator[] images = GetMarkerImageSet(node.MarkerImageSetID);
                if (images == null) continue;

                AdventureMapNodeMarkerState renderState = node.CurrentState;
                // Editor mode shows unrevealed nodes as revealed so they can be placed. In play,
                // an unrevealed node draws its own NOT_REVEALED image if the set has one.
                if (renderState == AdventureMapNodeMarkerState.NOT_REVEALED && Game.Instance.GameMode == GameMode.AdventureEditor)
                    renderState = AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED;

                // Hover swaps to the _High variant of three states; other states keep their normal
                // image.
                if (node.HadMouseOverOnLastUpdate)
                {
                    switch (renderState)
                    {
                        case AdventureMapNodeMarkerState.COMPLETED: renderState = AdventureMapNodeMarkerState.COMPLETED_High; break;
                        case AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED: renderState = AdventureMapNodeMarkerState.REVEALED_BUT_NOT_COMPLETED_High; break;
                        case AdventureMapNodeMarkerState.ATTEMPTED_BUT_NOT_COMPLETED: renderState = AdventureMapNodeMarkerState.ATTEMPTED_BUT_NOT_COMPLETED_High; break;
                    }
                }
                GameImageAnimator animator = images[(int)renderState];
                if (animator == null) continue;
                GameImage img = animator.CurrentImage;
                if (img == null) continue;

                int x = node.MapLocation.X - CurrentXOffset;
                int y = node.MapLocation.Y;
                // Centred on the node using the texture width for both axes, matching the square
                // from GetZenmevelRectangleForNode.
                if (img.Texture != null) R.DrawImage(img, Originx + x - img.Texture.width / 2, Originy + y - img.Texture.width / 2, ShaderType.Normal);
                else img.QueueForLoading();
            }
        }
        #endregion

        if (Clouds != null)
        {
            R.DrawUVImage(Clouds, 0, Originy, CloudUVX.ToRoundedIntNonSim() - CurrentXOffset, CloudUVY.ToRoundedIntNonSim(), GameDisplay.Instance.EffectiveWidth, MAP_SEGMENT_WIDTH, Color.white, ShaderType.Normal, 0f, false, false, true);
        }
        #region Render Fog
        if (Fog != null)
        {
            int fogEndX = GetFogEndX();
            int totalWidth = MapSegments.Count * MAP_SEGMENT_WIDTH;

            // Fog is drawn only when the stop point lies before the map end. GetFogEndX is
            // converted to screen space and moved FOG_WIDTH left, and then six copies are placed
            // at staggered x positions.
            if (fogEndX < totalWidth)
            {
                fogEndX = fogEndX - CurrentXOffset - FOG_WIDTH;
                R.DrawUVImage(Fog, Originx + fogEndX + -20, Originy, 0, FogUVY1.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
                R.DrawUVImage(Fog, Originx + fogEndX + -43, Originy, 0, FogUVY2.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
                R.DrawUVImage(Fog, Originx + fogEndX + -63, Originy, 0, FogUVY3.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
                R.DrawUVImage(Fog, Originx + fogEndX + -87, Originy, 0, FogUVY4.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
                R.DrawUVImage(Fog, Originx + fogEndX + -118, Originy, 0, FogUVY5.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
                R.DrawUVImage(Fog, Originx + fogEndX + 0, Originy, 0, FogUVY6.ToRoundedIntNonSim(), Fog.Width, Fog.Height, Color.white, ShaderType.Normal, 0f, false, false, true);
            }
        }
        #endregion

        #region render scrolling indicators
        // Shared bob distance for both arrows, scaled by 10 from GameDisplay.UndulatingZeroToOne.
        int moveInOut = (int)(GameDisplay.UndulatingZeroToOne * 10);
        // The left arrow shows whenever the view is not at x=0. Its highlight shows only when the
        // offset fell since the previous frame, meaning the view is moving left.
        if (CurrentXOffset > 0)
        {
            if (ScrollingIndicator != null)
            {
                if (ScrollingIndicator.Texture == null) ScrollingIndicator.QueueForLoading();
                else
                {
                    R.DrawImage(ScrollingIndicator, 4 + moveInOut, GameDisplay.Instance.EffectiveHeight / 2 - (ScrollingIndicator.Height / 2), Color.white, ShaderType.Normal, 0.0f, true, false, false);
                    if (CurrentXOffset < Render_LastXOffset && Render_LastXOffset != -1)
                    {
                        if (ScrollingIndicatorHighlight != null)
                        {
                            if (ScrollingIndicatorHighlight.Texture == null) ScrollingIndicatorHighlight.QueueForLoading();
                            else
                            {
                                R.DrawImage(ScrollingIndicatorHighlight, 4 + moveInOut, GameDisplay.Instance.EffectiveHeight / 2 - (ScrollingIndicatorHighlight.Height / 2), ColorMath.FromAlphaAndColor(Color.white, GameDisplay.UndulatingZeroToOne), ShaderType.Normal, 0.0f, true, false, false);
                            }
                        }
                    }
                }
            }
        }

        // The right arrow shows while scrolling can still advance, using the same limit as
        // SetOffsetToCenterIncompleteNonHiddenLevel. Its highlight shows when the offset grew
        // since the last frame.
        if (CurrentXOffset < Game.Instance.CurrentAdventure.GetFogEndX() - GameDisplay.Instance.EffectiveWidth )
        {
            if (ScrollingIndicator != null)
            {
                if (ScrollingIndicator.Texture == null) ScrollingIndicator.QueueForLoading();
                else
                {
                    R.DrawImage(ScrollingIndicator, GameDisplay.Instance.EffectiveWidth - 4 - moveInOut - ScrollingIndicator.Width, GameDisplay.Instance.EffectiveHeight / 2 - (ScrollingIndicator.Height / 2), Color.white, ShaderType.Normal, 0.0f, false, false, false);
                    if (CurrentXOffset > Render_LastXOffset && Render_LastXOffset != -1)
                    {
                        if (ScrollingIndicatorHighlight != null)
                        {
                            if (ScrollingIndicatorHighlight.Texture == null) ScrollingIndicatorHighlight.QueueForLoading();
                            else
                            {
                                R.DrawImage(ScrollingIndicatorHighlight, GameDisplay.Instance.EffectiveWidth - 4 - moveInOut - ScrollingIndicatorHighlight.Width, GameDisplay.Instance.EffectiveHeight / 2 - (ScrollingIndicatorHighlight.Height / 2), ColorMath.FromAlphaAndColor(Color.white, GameDisplay.UndulatingZeroToOne), ShaderType.Normal, 0.0f, false, false, false);
                            }
                        }
                    }
                }
            }
        }
        

        #endregion

        // Stored after both arrow checks, so those checks compare against the previous frame's
        // offset.
        Render_LastXOffset = CurrentXOffset;

        // Borders scroll with the map through the UV offset and are centred on the top and bottom
        // edges of the band.
        if (BorderTop != null) R.DrawUVImage(BorderTop, 0, Originy - (BorderTop.Height / 2), -CurrentXOffset, 0, GameDisplay.Instance.EffectiveWidth, BorderTop.Height, Color.white);
        if (BorderBottom != null) R.DrawUVImage(BorderBottom, 0, Originy + MAP_SEGMENT_WIDTH - (BorderBottom.Height / 2), -CurrentXOffset, 0, GameDisplay.Instance.EffectiveWidth, BorderBottom.Height, Color.white);

        #region render current collectible
        // Counters are drawn only in Adventure mode on a full render. The collectible line is
        // skipped when its count is 0, and it is centred as image, a 10-pixel gap, then text,
        // sitting 10 pixels above the screen bottom.
        if (Game.Instance.GameMode == GameMode.Adventure)
        {
            if (IsFullRender)
            {
                if (Game.Instance.CurrentAdventureState != null)
                {
                    AdventureCollectibleType typeOfThingMostOftenCollected = Game.Instance.CurrentAdventureState.GetMostCollectedCollectibleType();

                    AdventureCollectibleTypeData typeOfThingMostOftenCollectedData = AdventureCollectibleTypeData.Dictionary[typeOfThingMostOftenCollected];
                    long count = Game.Instance.CurrentAdventureState.GetCountOfCollectibleType(typeOfThingMostOftenCollected);

                    if (count != 0)
                    {

                        string text = Language.Current.GetValue("MostCollected") + ": " + typeOfThingMostOftenCollectedData.Name + " " + count;

                        ZenmevelSize measure = R.MeasureGUIText(text, FontType.BlackSemiSmall, 1);

                        int x = Originx + GameDisplay.Instance.EffectiveWidth / 2 - ((typeOfThingMostOftenCollectedData.Image.Width + measure.Width) / 2);
                        int y = GameDisplay.Instance.EffectiveHeight - 10 - typeOfThingMostOftenCollectedData.Image.Height;

                        R.DrawImage(typeOfThingMostOftenCollectedData.Image, x, y, ShaderType.Normal);
                        R.DrawRawText(text, x + typeOfThingMostOftenCollectedData.Image.Width + 10, GameDisplay.Instance.EffectiveHeight - 10 - (typeOfThingMostOftenCollectedData.Image.Height / 2) - (measure.Height / 2), Color.white, FontType.BlackSemiSmall);

                        int width = typeOfThingMostOftenCollectedData.Image.Width + 10 + measure.Width;
                        int height = typeOfThingMostOftenCollectedData.Image.Height;
                        lastCollectibleDisplayZenmevelRectangle.X = x;
                        lastCollectibleDisplayZenmevelRectangle.Y = y;
                        lastCollectibleDisplayZenmevelRectangle.Width = width;
                        lastCollectibleDisplayZenmevelRectangle.Height = height;
                    }
                }

                // special case so that the achievement plushy has some utility early on, but it somewhat breaks the collectible "grammar" of the render method.
                if (Game.Instance.CurrentAdventureState != null && Game.Instance.CurrentAdventureState.Statistics.Achievements.Count > 0)
                {
                    // The plushy counter sits in the bottom-left corner with its text vertically
                    // centred on the image, and it records its own rectangle the same way.
                    GameDisplay.Instance.ImgPlushy.SetAnimation();
                    int x = Originx + 10;
                    int y = GameDisplay.Instance.EffectiveHeight - 10 - GameDisplay.Instance.ImgPlushy.CurrentImage.Height;

                    R.DrawImage(GameDisplay.Instance.ImgPlushy.CurrentImage, x, y, ShaderType.Normal);

                    string text = "x" + Game.Instance.CurrentAdventureState.Statistics.Achievements.Count;
                    ZenmevelSize measure = R.MeasureGUIText(text, FontType.BlackSemiSmall, 1);
                    R.DrawRawText(text, x + GameDisplay.Instance.ImgPlushy.CurrentImage.Width + 10, GameDisplay.Instance.EffectiveHeight - 10 - (GameDisplay.Instance.ImgPlushy.CurrentImage.Height / 2) - (measure.Height / 2), Color.white, FontType.BlackSemiSmall);

                    int width = GameDisplay.Instance.ImgPlushy.CurrentImage.Width + 10 + measure.Width;
                    int height = GameDisplay.Instance.ImgPlushy.CurrentImage.Height;
                    lastPlushyDisplayZenmevelRectangle.X = x;
                    lastPlushyDisplayZenmevelRectangle.Y = y;
                    lastPlushyDisplayZenmevelRectangle.Width = width;
                    lastPlushyDisplayZenmevelRectangle.Height = height;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Clears both registries, then loads every subfolder of Logic/Adventures except names starting
    /// with "." and empty names. A folder that throws is logged and skipped. The outer catch covers
    /// a failure to list the directory, which leaves both registries empty. The dictionary is
    /// assigned by key, so duplicate folder names keep the last load.
    /// </summary>
    public static void ResetAdventuresList()
    {
        AdventureDictionary.Clear();
        AdventureList.Clear();
        try
        {
            // Each folder loads on its own, so an adventure that fails to load is logged and
            // skipped while the others still load. The lists were cleared first.
            string[] dirs = Directory.GetDirectories(Configuration.CurrentDirectory + "Logic" + Path.DirectorySeparatorChar + "Adventures" + Path.DirectorySeparatorChar);
            string s = "";
            foreach (string d in dirs)
            {
                s = Path.GetFileName(d);
                if (s.StartsWith(".") || s == "") continue;
                try
                {
                    GameAdventure Load = GameAdventure.Load(s);
                    AdventureList.Add(Load);
                    AdventureDictionary[Load.AdventureFolder] = Load;
                }
                catch (Exception e)
                {
                    MainCameraLogic.Instance.LogWritten("Load error: " + s + ": " + e.ToString(), e.StackTrace, LogType.Error, e);
                }
            }
        }
        catch (Exception e)
        {
            MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(), e.StackTrace, LogType.Error, e);
        }
    }

    /// <summary>
    /// Deletes any existing file before appending, so adventure.dat ends up holding only the new
    /// text.
    /// </summary>
    public void Save(bool ShowPopup)
    {
        string s = Configuration.CurrentDirectory + "Logic" + Path.DirectorySeparatorChar + "Adventures" + Path.DirectorySeparatorChar + AdventureFolder + Path.DirectorySeparatorChar + "adventure.dat";
        StringBuilder B = SaveToStringBuilder();
        if (File.Exists(s)) File.Delete(s);
        Configuration.AppendTextToFile(s, B.ToString());
        if (ShowPopup) GameDisplay.Instance.ShowInternalPopup("", Language.Current.GetValue("Adventure_Saved"));
    }

    /// <summary>
    /// Writes "Version:2", an optional LevelSetFolder line, then one line per node:
    /// MapNode:title|x|y|markerSet|clickFlag|levels|scene|showFlag. Levels list only the non-empty
    /// slots as "type,file" joined by ";". For example, slot 0 "a" and slot 2 "b" give "0,a;2,b".
    /// An empty scene leaves its field blank, and LoadFromLines reads these fields back in the same
    /// order.
    /// </summary>
    public StringBuilder SaveToStringBuilder()
    {
        StringBuilder B = new StringBuilder();
        B.AppendLine("Version:2");
        if (levelSetFolderName != null && levelSetFolderName != "")
        {
            B.Append("LevelSetFolder:"); B.AppendLine(levelSetFolderName);
        }
        foreach (AdventureMapNode node in MapNodes)
        {
            B.Append("MapNode:");
            B.Append(node.Title);
            B.Append("|" + node.MapLocation.X);
            B.Append("|" + node.MapLocation.Y);
            B.Append("|" + node.MarkerImageSetID);
            B.Append("|" + (Configuration.WriteBool(node.RequiresClickToAppear)));
            B.Append("|");
            bool first = true;
            string levelFileName;
            for (AdventureMapNodeLevelVariationType levelType = AdventureMapNodeLevelVariationType.NO_VARIATION; levelType < AdventureMapNodeLevelVariationType.Length; levelType++)
            {
                levelFileName = node.Levels[(int)levelType];
                if (levelFileName != null && levelFileName != "")
                {
                    if (first) first = false;
                    else B.Append(";");
                    B.Append((int)levelType).Append(",").Append(levelFileName);
                }
            }
            B.Append("|");
            if (node.NameOfSceneUnlockedWithThisNode != null && node.NameOfSceneUnlockedWithThisNode != "") B.Append(node.NameOfSceneUnlockedWithThisNode);
            B.Append("|").Append(Configuration.WriteBool(node.ShowSceneImmediately));
            
            B.AppendLine();
        }
        return B;
    }
    /// <summary>
    /// With no adventure.dat this returns a fresh adventure straight from the constructor. It has
    /// assets but no nodes and no prerequisite links, and
    /// GenerallyAvailableAdventureCollectibleTypes stays empty.
    /// </summary>
    public static GameAdventure Load(string AdventureFolder)
    {
        string s = Configuration.CurrentDirectory + "Logic" + Path.DirectorySeparatorChar + "Adventures" + Path.DirectorySeparatorChar + AdventureFolder + Path.DirectorySeparatorChar + "adventure.dat";
        if (!File.Exists(s)) return new GameAdventure(AdventureFolder);
        string[] Lines = File.ReadAllLines(s);
        return LoadFromLines(AdventureFolder, Lines);
    }

    /// <summary>
    /// Converts CR and CRLF endings to LF and collapses double line feeds; any remaining blank
    /// lines are skipped by LoadFromLines.
    /// </summary>
    public static GameAdventure LoadFromStateString(string AdventureFolder, string StateString)
    {
        StateString = StateString.Replace("\r", "\n");
        StateString = StateString.Replace("\n\n", "\n");
        string[] Lines = StateString.Split('\n');
        return LoadFromLines(AdventureFolder, Lines);
    }
    /// <summary>
    /// Each line is split on ':' and only the first two parts are used. Lines without a ':' and
    /// unknown keys are ignored. LevelSetFolder is written to the field directly, bypassing the
    /// LevelSet setter, so no pruning of node levels happens on load. Number parse failures throw
    /// to the caller.
    /// </summary>
    public static GameAdventure LoadFromLines( string AdventureFolder, string[] lines )
    {
        GameAdventure result = new GameAdventure(AdventureFolder);

        int fileVersion = 0;

        foreach (string s in lines)
        {
            if (s.Length == 0) continue; //it was a double return or somehow truncated, and it doesn't matter, just ignore it
            string[] split = s.Split(':');
            if (split.Length < 2) continue;

            string Key = split[0];
            string Value = split[1];
            switch (Key)
            {
                case "Version": fileVersion = Convert.ToInt32(Value); break;
                case "LevelSetFolder": result.levelSetFolderName = Value; break;
                case "MapNode":
                    {
                        #region Load in a map node
                        split = Value.Split('|');
                        AdventureMapNode mapNode = new AdventureMapNode(
                            split[0],
                            Convert.ToInt32(split[1]),
                            Convert.ToInt32(split[2]),
                            Convert.ToInt32(split[3]),
                            Configuration.ReadBool(split[4])
                        );
                        string levelsString = split[5];
                        if (levelsString != "")
                        {
                            string[] levels = levelsString.Split(';');
                            foreach (string level in levels)
                            {
                                string[] levelPair = level.Split(',');
                                AdventureMapNodeLevelVariationType levelType = (AdventureMapNodeLevelVariationType)Convert.ToInt32(levelPair[0]);
                                string levelFileName = levelPair[1];
                                mapNode.SetVariationLevel(levelType, levelFileName);
                            }
                        }
                        // Scene and show flag are optional trailing fields, so lines with only six
                        // fields still load.
                        if (split.Length > 6) mapNode.NameOfSceneUnlockedWithThisNode = split[6];
                        if (split.Length > 7) mapNode.ShowSceneImmediately = Configuration.ReadBool(split[7]);
                        result.MapNodes.Add(mapNode);
                        #endregion
                        break;
                    }
            }

        }
        // Chains the non-hidden nodes in file order, each requiring the previous one. Example: A,
        // H (click-to-appear), B, C gives B requiring A and C requiring B, while H gets no link.
        // Then the first prerequisite of the last chained node, here B, is flagged to give the
        // final collectible, which requires at least two non-hidden nodes.
        if ( result.automaticallyInferLinearPrerequisitesForNonHiddenNodes )
        {
            AdventureMapNode previousNode = null;
            foreach (AdventureMapNode node in result.MapNodes)
            {
                if (!node.RequiresClickToAppear)
                {
                    if (previousNode != null)
                        node.NodesThatMustBeCompleteForThisToAppear.Add(previousNode);

                    previousNode = node;
                }
            }
            
            //allow getting the item for the final level, even if you've somehow progressed past it
            if (previousNode != null && previousNode.NodesThatMustBeCompleteForThisToAppear.Count > 0 && previousNode.NodesThatMustBeCompleteForThisToAppear[0] != null)
            {
                previousNode.NodesThatMustBeCompleteForThisToAppear[0].GivesFinalLevelCollectible = true;
            }
        }
        result.availableAdventureCollectibleTypes.AddRange(AdventureCollectibleTypeData.GenerallyAvailableEnumList);

        return result;
    }

    public List<AdventureCollectibleType> GenerallyAvailableAdventureCollectibleTypes
    {
        get
        {
            return this.availableAdventureCollectibleTypes;
        }
    }

    /// <summary>
    /// Returns the first node that unlocks this scene and has a level in slot 0. The name comes
    /// from the level set's display-name map when present, and otherwise is the raw file name.
    /// Matching nodes with an empty slot 0 are passed over, and no match returns "".
    /// </summary>
    public string GetTitleAssociatedWithScene( Scene scene )
    {
        foreach (AdventureMapNode node in MapNodes)
        {
            if ( node.NameOfSceneUnlockedWithThisNode == scene.FileName)
            {
                if (node.Levels.Length > 0 && node.Levels[0] != null)
                {
                    string levelFileName = node.Levels[0];
                    GameLevelSet levelSet = LevelSet;
                    if (levelSet != null && levelSet.levelFilenamesToDisplayNameMapping.ContainsKey(levelFileName)) return levelSet.levelFilenamesToDisplayNameMapping[levelFileName];
                    return levelFileName;
                }
            }
        }
        return "";
    }
    /// <summary>
    /// Registries filled by ResetAdventuresList; the dictionary is keyed by AdventureFolder.
    /// </summary>
    public static Dictionary<string, GameAdventure> AdventureDictionary = new Dictionary<string, GameAdventure>();
    public static List<GameAdventure> AdventureList = new List<GameAdventure>();



    public readonly List<Pair<int, string>> PuzzleTitles = new List<Pair<int, string>>();


}
