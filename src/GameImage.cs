/*
 * Loads, shares and frees the textures used for drawing sprites. Each GameImage wraps one texture,
 * either a PNG read from disk or a texture passed in directly, and all images with the same lookup
 * name share one TextureData that holds the single loaded root texture plus its clamp and repeat
 * variants. Loading happens in steps: QueueForLoading adds the image to LoadingGameImages,
 * StartLoading launches a coroutine that reads the file through WWW into the TextureData, and
 * CheckLoad then copies the matching variant into the image. GameImageIndexer addresses one square
 * tile of a GameImage sheet and forwards loading and material calls to it, while MutableGameImage
 * wraps a blank texture in a custom GameImage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

#region GameImage
/// <summary>
/// This represents a single texture, whether that has come from a file on disk, or is a custom texture
/// (e.g. sprite text, or a render texture, or something else entirely).
/// </summary>
public class GameImage: IGameImage
{
    /// <summary>
    /// Null until a texture is assigned through SetTexture; IsTextureReady, StartLoading and
    /// GetMaterial all use null here to mean "not loaded".
    /// </summary>
    private Texture2D texture;
    public Texture2D Texture
    {
        get
        {
            return this.texture;
        }
        set
        {
            this.texture = value;
        }
    }
    /// <summary>
    /// Set by the file constructor to "Images/" + name + ".png", or name + ".png" when raw;
    /// StartLoading reads it relative to Configuration.CurrentDirectory.
    /// </summary>
    public string Filename = string.Empty;
    /// <summary>
    /// Key shared with TextureData and the loading queue. The texture constructor leaves it empty,
    /// and QueueForLoading, StartLoading and UnloadTexture return early on an empty name, before
    /// touching Data.
    /// </summary>
    public string TextureLookupName = string.Empty;
    public string OtherText = string.Empty;
    public bool ExtraData_ValidForUVAnimation = true;
    /// <summary>
    /// Read only by SetTexture to size the placeholder; any value below 2, including the default
    /// -1, gives a 32-pixel placeholder.
    /// </summary>
    public int DesiredImageSize = -1;
    public ShaderType PreferredShader = ShaderType.Normal;
    /// <summary>
    /// Set by StartLoading and cleared by CheckLoad and DerefernceTextureInternal; QueueForLoading
    /// and CheckIfNeedsToLoad treat it as "load already in progress".
    /// </summary>
    public bool IsCurrentlyLoading;
    /// <summary>
    /// Set when QueueForLoading appends to LoadingGameImages and cleared alongside
    /// IsCurrentlyLoading.
    /// </summary>
    public bool IsQueuedForLoading;
    /// <summary>
    /// Each constructor takes the current value as id and then increments it, so the first image
    /// gets 1.
    /// </summary>
    private static int NextID = 1;
    public int id = -1;
    public bool IsHighPriorityLoad;
    /// <summary>
    /// Set when the file is missing or SetTexture receives null, and cleared when SetTexture
    /// receives a real texture; QueueForLoading will not retry while it is true.
    /// </summary>
    public bool FailedToLoad;
    public bool shouldSkipSortingBasedOnShader;
    public bool shouldInvertSortingBasedOnDrawOrder;
    public bool isImmuneToOverallRotations;
    public bool ExtraData_RememberToFlipY;
    /// <summary>
    /// Half sizes are taken with a right shift, so an odd width of 33 gives a half width of 16.
    /// </summary>
    public int ImageHalfWidth;
    public int ImageWidth;
    public int ImageHalfHeight;
    public int ImageHeight;
    /// <summary>
    /// Registry of shared texture records, searched linearly by lookup name in the file
    /// constructor; a name gets at most one record through that constructor.
    /// </summary>
    public static List<TextureData> AllGameImageTextureDatas = new List<TextureData>();
    /// <summary>
    /// Both constructors append here; CountImagesInUnmanagedMemory walks it.
    /// </summary>
    private static List<GameImage> AllGameImages = new List<GameImage>();

    public bool IsImmuneToOverallRotations
    {
        get
        {
            return this.isImmuneToOverallRotations;
        }
        set
        {
            this.isImmuneToOverallRotations = value;
        }
    }

    public bool IsCustomTexture;
    public CompressionType Compression;
    /// <summary>
    /// Becomes true the first time TextureScale is assigned, even when the assigned value is 1, and
    /// no shown code sets it back.
    /// </summary>
    private bool useTextureScale = false;
    public bool UseTextureScale
    {
        get
        {
            return this.useTextureScale;
        }
    }
    private float textureScale = 1f;
    public float TextureScale
    {
        get
        {
            return this.textureScale;
        }
        set
        {
            this.textureScale = value;
            this.useTextureScale = true;
        }
    }
    /// <summary>
    /// Active and inactive split every image by whether it holds a texture, so they sum to the list
    /// count. Custom and permanent are counted separately and can overlap with either.
    /// </summary>
    public static void CountImagesInUnmanagedMemory(
        out int countActive,
        out int countInactive,
        out int countCustom,
        out int countPermanent
        )
    {
        countActive = 0;
        countInactive = 0;
        countCustom = 0;
        countPermanent = 0;

        foreach (GameImage gi in AllGameImages)
        {
            if (gi.Texture != null)
                countActive++;
            else
                countInactive++;
            if (gi.IsCustomTexture)
                countCustom++;
            if (gi.IsImageNeverToUnload)
                countPermanent++;
        }
    }

    /// <summary>
    /// Chooses whether this image takes the clamp or the repeat variant from the shared
    /// TextureData.
    /// </summary>
    public TextureWrapMode wrapMode = TextureWrapMode.Clamp;
    /// <summary>
    /// The constructor reads these two dictionaries only to report a lookup name already present
    /// under the same or the other wrap mode.
    /// </summary>
    public static Dictionary<string, GameImage> GameImagesClamp = new Dictionary<string, GameImage>();
    public static Dictionary<string, GameImage> GameImagesRepeat = new Dictionary<string, GameImage>();
    /// <summary>
    /// Images waiting for StartLoading, in the order QueueForLoading added them.
    /// </summary>
    public static List<GameImage> LoadingGameImages = new List<GameImage>();
    /// <summary>
    /// Stored by the constructor; the same flag also makes the image permanent through
    /// IsImageNeverToUnload.
    /// </summary>
    private bool shouldLoadEvenOnServer;
    /// <summary>
    /// Counts WWW requests started, requests that returned an error, and downloaded textures
    /// actually stored as a root.
    /// </summary>
    public static int LoadedTextureWWWs = 0, LoadedTextureWWWErrors = 0, LoadedTextureCallCounts = 0;
    /// <summary>
    /// Matches on lookup name rather than on the instance, so a second image for the same file,
    /// even with the other wrap mode, counts as already queued.
    /// </summary>
    public static bool LoadingGameImagesContains( string Key )
    {
        foreach ( GameImage gi in LoadingGameImages )
        {
            if ( gi.TextureLookupName == Key )
                return true;
        }
        return false;
    }
    /// <summary>
    /// Set by the constructor when LoadImmediately or ShouldLoadEvenOnServer is passed;
    /// UnloadTexture skips such images unless IsCurrentlyForcingUnloadOfEverything is set.
    /// </summary>
    public bool IsImageNeverToUnload;
    /// <summary>
    /// Incremented once for each placeholder texture that SetTexture creates.
    /// </summary>
    public static int NumberOfMissingImages = 0;

    /// <summary>
    /// Shared by every image with this lookup name; the texture constructor never assigns it, so it
    /// stays null for custom textures.
    /// </summary>
    public readonly TextureData Data;
    /// <summary>
    /// Holds one loaded root texture per file. The clamp and repeat variants are created lazily,
    /// and each either points at the root itself or is a pixel copy of it.
    /// </summary>
    public class TextureData
    {
        public string TextureLookupName;
        private Texture2D rootTexture;
        private Texture2D clampTexture;
        private Texture2D repeatTexture;
        /// <summary>
        /// Marks a failed or missing file for all images sharing this record, which stops
        /// QueueForLoading, StartLoading and the coroutine from trying again.
        /// </summary>
        public bool IsNullFile;
        /// <summary>
        /// Every GameImage built on this record; UnloadTexture walks it so that no sharer keeps a
        /// reference to a destroyed texture.
        /// </summary>
        public List<GameImage> ImagesUsingThis = new List<GameImage>();
        public bool HasRootTexture
        {
            get
            {
                return rootTexture != null;
            }
        }
        /// <summary>
        /// The first call stores the root, and later calls are reported and ignored; Filename is
        /// used only in the message.
        /// </summary>
        public void SetTexture( Texture2D Texture, string Filename )
        {
            if ( this.HasRootTexture )
            {
                ZenmevelDebugging.TellTheDeveloper( "tried to set the same TextureData root texture more than once! " + Filename );
                return;
            }
            this.rootTexture = Texture;
        }
        /// <summary>
        /// Requires a root texture, so callers check HasRootTexture first. If the clamp variant
        /// already points at the root, changing the root's wrap mode would also change the clamp
        /// users, so a pixel copy without mipmaps is made instead. Example: GetClamp runs first and
        /// aliases the root, so a later GetRepeat copies it.
        /// </summary>
        public Texture2D GetRepeat()
        {
            if ( this.repeatTexture != null )
                return this.repeatTexture;

            if ( this.clampTexture == this.rootTexture )
            {
                this.repeatTexture = new Texture2D( this.rootTexture.width, this.rootTexture.height, this.rootTexture.format, false );
                this.repeatTexture.SetPixels( rootTexture.GetPixels() );
                this.repeatTexture.Apply();
            }
            else
            {
                this.repeatTexture = this.rootTexture;
            }
            this.repeatTexture.wrapMode = TextureWrapMode.Repeat;

            return this.repeatTexture;
        }
        /// <summary>
        /// Mirror of GetRepeat: aliases the root unless the repeat variant already holds it, in
        /// which case a pixel copy is made and set to clamp.
        /// </summary>
        public Texture2D GetClamp()
        {
            if ( this.clampTexture != null )
                return this.clampTexture;

            if ( this.repeatTexture == this.rootTexture )
            {
                this.clampTexture = new Texture2D( this.rootTexture.width, this.rootTexture.height, this.rootTexture.format, false );
                this.clampTexture.SetPixels( rootTexture.GetPixels() );
                this.clampTexture.Apply();
            }
            else
            {
                this.clampTexture = this.rootTexture;
            }
            this.clampTexture.wrapMode = TextureWrapMode.Clamp;

            return this.clampTexture;
        }
        /// <summary>
        /// Variants that alias the root are only set to null and not destroyed, so the root is
        /// destroyed exactly once, in the last step.
        /// </summary>
        public void UnloadTextureRaw()
        {
            if ( this.clampTexture != null && this.clampTexture != this.rootTexture )
                UnityEngine.Object.Destroy( this.clampTexture );
            this.clampTexture = null;

            if ( this.repeatTexture != null && this.repeatTexture != this.rootTexture )
                UnityEngine.Object.Destroy( this.repeatTexture );
            this.repeatTexture = null;

            if ( this.rootTexture != null )
            {
                UnityEngine.Object.Destroy( this.rootTexture );
                this.rootTexture = null;
            }
        }
    }
    /// <summary>
    /// Reports duplicate names, then joins or creates the shared TextureData, builds the file path,
    /// takes the next id and registers the image. Queueing runs last because QueueForLoading reads
    /// TextureLookupName and Data.
    /// </summary>
    public GameImage( string TextureLookupName, bool IsRaw, CompressionType Compression, TextureWrapMode WrapMode, bool ShouldLoadEvenOnServer, bool LoadImmediately )
    {
        if ( WrapMode == TextureWrapMode.Clamp )
        {
            if ( GameImagesClamp.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Already loaded " + TextureLookupName + " GameImagesClamp!" );
            if (GameImagesRepeat.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Note on clamped texture " + TextureLookupName + " GameImagesRepeat!" );
        }
        else
        {
            if ( GameImagesRepeat.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Already loaded " + TextureLookupName + " GameImagesRepeat!" );
            if ( GameImagesClamp.ContainsKey( TextureLookupName ) )
                ZenmevelDebugging.TellTheDeveloper( "Note on repeated texture " + TextureLookupName + " GameImagesClamp!" );
        }

        // Linear search of the registry; the first record with a matching name is reused.
        TextureData UseTextureData = null;
        TextureData loopTextureData = null;
        for ( int i = 0; i < AllGameImageTextureDatas.Count; i++ )
        {
            loopTextureData = AllGameImageTextureDatas[i];
            if ( loopTextureData.TextureLookupName == TextureLookupName )
            {
                UseTextureData = loopTextureData;
                break;
            }
        }
        if ( UseTextureData != null )
        {
            this.Data = UseTextureData;
        }
        else
        {
            this.Data = new TextureData();
            this.Data.TextureLookupName = TextureLookupName;
            AllGameImageTextureDatas.Add( this.Data );
        }
        this.Data.ImagesUsingThis.Add( this );

        // Images that load immediately, or that must load even on a server, become permanent and
        // are skipped by UnloadTexture.
        if ( LoadImmediately || ShouldLoadEvenOnServer )
            IsImageNeverToUnload = true;
        
        // Example: the name "Icons/Gun" gives "Images/Icons/Gun.png", or "Icons/Gun.png" when
        // IsRaw is true.
        this.Filename = ( IsRaw ? string.Empty : "Images/" ) + TextureLookupName + ".png";
        this.TextureLookupName = TextureLookupName;
        this.Compression = Compression;
        this.wrapMode = WrapMode;
        this.shouldLoadEvenOnServer = ShouldLoadEvenOnServer;
        this.id = NextID;
        NextID++;
        AllGameImages.Add(this);

        if ( LoadImmediately )
            QueueForLoading();
    }

    /// <summary>
    /// Used for textures made in code. Data and TextureLookupName stay unset, so the loading and
    /// unloading paths exit early for these images. A null Tex makes SetTexture produce the
    /// placeholder.
    /// </summary>
    public GameImage( Texture2D Tex)
    {
        this.IsCustomTexture = true;
        this.SetTexture( Tex );
        this.id = NextID;
        NextID++;
        AllGameImages.Add(this);
    }

    public static bool IsCurrentlyForcingUnloadOfEverything = false;
    /// <summary>
    /// Checks run in this order: nothing to do if the image is ready, nameless or failed; skip if
    /// it is already loading or queued; take the shared texture if it is present; skip if the name
    /// is already queued; otherwise append to the queue.
    /// </summary>
    public void QueueForLoading()
    {
        if ( this.IsTextureReady || this.TextureLookupName == string.Empty || this.FailedToLoad || this.Data.IsNullFile )
            return; //nothing to do here
        if ( this.IsCurrentlyLoading || this.IsQueuedForLoading)
            return; //already loaded, or currently loading
        // Another image with the same name has already filled the root, so the right variant is
        // taken at once and the queue is bypassed.
        if ( this.Data.HasRootTexture )
        {
            this.SetTexture( this.wrapMode == TextureWrapMode.Clamp ? this.Data.GetClamp() : this.Data.GetRepeat() );
            return; // we've already got this one, so no need to even bother with the list
        }
        else if ( LoadingGameImagesContains( TextureLookupName ) )
            return; //already in the queue
        else
        {
            LoadingGameImages.Add(this);
            this.IsQueuedForLoading = true;
        }

        return; //now we wait
    }

    /// <summary>
    /// This is basically intended for UselessXIndicator, now that we allow multiple scenes...
    /// </summary>
    public void TryToRepairMissingTexture()
    {
        this.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Only the Game manager should be calling this. Everything else should be queueing for load. 
    /// </summary>
    /// <returns></returns>
    public bool StartLoading()
    {
        if (this.Texture != null || this.TextureLookupName == string.Empty || this.Data.IsNullFile )
            return false; //shouldn't have been queued
        // The root is already present because a sharer loaded it, so CheckLoad adopts it without
        // starting a read.
        if (this.Data.HasRootTexture)
        {
            this.CheckLoad();
            return false; //shouldn't have been queued
        }
        if (this.IsCurrentlyLoading)
            return false; //already loaded, or currently loading
        // Caps the number of WWW reads in flight at 140; the coroutine raises and lowers
        // inProgressWWWCount around each request.
        if ( Game.Instance.inProgressWWWCount >= 140 )
            return false; //too much stuff loading
        if ( !Game.ApplicationHasFocus )
            return false; //not in focus, so don't want to load
        #region Quick check that the file exists and is non zero
        // The size check uses the base directory path, not the texture pack path that the
        // coroutine may choose later.
        try
        {
            FileInfo fi = new FileInfo( Configuration.CurrentDirectory + Filename );
            if ( !fi.Exists || fi.Length <= 0 )
            {
                this.Data.IsNullFile = true;
                this.FailedToLoad = true;
                ZenmevelDebugging.TellTheDeveloper( "File " + TextureLookupName + " does not exist!" );
            }
            else if ( Game.HasHadPThreadError )
            {
                ZenmevelGUIManager.Instance.AddLocalMessage("Could not load image '" + TextureLookupName + "' because of pthread_getschedparam error!  Advice: save your game and restart the program asap.", ColorMath.LightRed);
                this.Data.IsNullFile = true;
            }
            else
            {
                // The coroutine runs on the MainCameraLogic instance, so it depends on that
                // component staying active.
                MainCameraLogic.Instance.StartCoroutine( LoadTextureFromFileAsyncInner( Filename, TextureLookupName ) );
            }

        }
        catch ( Exception e )
        {
            this.Data.IsNullFile = true;
            ZenmevelDebugging.TellTheDeveloper( "File " + TextureLookupName + " error: " + e.ToString() );
            Configuration.WriteToErrorFile( "GameImageErrors.txt", "StartLoading Error", e.ToString() );
        }
        #endregion Quick check that the file exists and is non zero
        this.IsCurrentlyLoading = true;
        return true;
    }

    private IEnumerator LoadTextureFromFileAsyncInner( string Filename, string TextureLookupName )
    {
        
        string finalPath = Configuration.CurrentDirectory + Filename; //don't really want to include the www prefix on this test
        if ( Game.Instance.GameSettings != null && Game.Instance.GameSettings.CurrentTexturePack != null && Game.Instance.GameSettings.CurrentTexturePack != string.Empty )
        {
            string texturePackPath = Configuration.CurrentDirectory + "TexturePacks/" + Game.Instance.GameSettings.CurrentTexturePack + "/" + Filename;
            if ( File.Exists( texturePackPath ) )
            {
                //use this first
                finalPath = texturePackPath;
            }
        }
        //now we turn into the full URL style for WWWs
        finalPath = "file://" + finalPath;
        Texture2D newTexture = null; //set below
        using ( WWW w = new WWW( finalPath ) )
        {
            w.threadPriority = ThreadPriority.High;
            LoadedTextureWWWs++;
            Game.Instance.inProgressWWWCount++;
            yield return w;
            if ( w.error == null )
            {
                // If a sharer already stored a root, or the file has been marked null in the
                // meantime, the downloaded texture is not stored.
                if ( this.Texture == null && !this.Data.IsNullFile && !this.Data.HasRootTexture )
                {
                    LoadedTextureCallCounts++;
                    newTexture = w.texture;
                    if ( newTexture.filterMode != FilterMode.Bilinear )
                    {//we do the safe check to avoid unnecessarily setting the base texture property, which helps with memory efficiency
                        newTexture.filterMode = FilterMode.Bilinear;
                    }
                    // The requesting image's wrap mode is put on the root. GetClamp and GetRepeat
                    // set their own wrap mode on whichever texture they return.
                    if ( newTexture.wrapMode != wrapMode )
                    {//we do the safe check to avoid unnecessarily setting the base texture property, which helps with memory efficiency
                        newTexture.wrapMode = wrapMode;
                    }

                    this.Data.SetTexture( newTexture, TextureLookupName );
                }
            }
            else
            {
                LoadedTextureWWWErrors++;
                //we did totally fail, though
                this.Data.IsNullFile = true;
                ZenmevelDebugging.ZenmevelDebugLog( "Error loading " + TextureLookupName + " " + w.error, Verbosity.Displayed );
            }
            // Runs after both the success and the error branches, inside the using block, so the
            // in-flight count drops once for each request started.
            Game.Instance.inProgressWWWCount--;
        }
    }

    public bool ShouldSkipSortingBasedOnShader
    {
        get
        {
            return this.shouldSkipSortingBasedOnShader;
        }
        set
        {
            this.shouldSkipSortingBasedOnShader = value;
        }
    }

    public bool ShouldInvertSortingBasedOnDrawOrder
    {
        get
        {
            return this.shouldInvertSortingBasedOnDrawOrder;
        }
        set
        {
            this.shouldInvertSortingBasedOnDrawOrder = value;
        }
    }

    /// <summary>
    /// Returns true when the image already holds a texture or can adopt the shared root, and clears
    /// both loading flags when it adopts. Returns false while the root is still loading or after
    /// the file failed.
    /// </summary>
    public bool CheckLoad()
    {
        if ( this.Texture != null )
            return true; //already loaded

        if ( this.Data.HasRootTexture )
        {
            Texture2D loadFrom = null;
            if ( this.WrapMode == TextureWrapMode.Clamp )
            {
                loadFrom = this.Data.GetClamp();
            }
            else
            {
                loadFrom = this.Data.GetRepeat();
            }
            this.SetTexture( loadFrom );
            this.IsCurrentlyLoading = false;
            this.IsQueuedForLoading = false;
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// A null texture is replaced by a hot-pink square placeholder and marks the image failed. The
    /// size comes from DesiredImageSize: -1 or 1 give 32, 2 gives 2, and 64 gives 64. Dimensions
    /// are then cached from whichever texture was stored.
    /// </summary>
    private void SetTexture( Texture2D OrigTex)
    {
        this.Texture = OrigTex;

        if (this.Texture == null )
        {
            this.FailedToLoad = true;
            int size = DesiredImageSize < 2 ? 32 : DesiredImageSize;
            if ( size <= 2 )
                size = 2; //at least make it two pixels wide
            Texture = ColorMath.CreateColoredTexture( size, size, ColorMath.HotPink, false );
            NumberOfMissingImages++;
            ZenmevelDebugging.ZenmevelDebugLog( "Could not load image '" + this.Filename + "'", Verbosity.Displayed );
        }
        else
        {
            FailedToLoad = false;
        }

        try
        {
            // A chat-log notice of the load is shown only during gameplay, when the setting is on
            // and the loading window is hidden; a failure here is only logged.
            if (Game.Instance.GameSettings != null && Game.Instance.GameSettings.ShowImagesLoadingDuringGameplayInChatLog && LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame == false && Game.Instance.RunStatus != RunStatus.MainMenu && this.Filename != null && this.Filename != string.Empty && Game.Instance.LocalPlayerAccount != null )
                ZenmevelGUIManager.Instance.AddLocalMessage("Loaded texture:" + this.Filename, Color.white);
        }
        catch ( Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( (Filename == null ? "null" : Filename) + " SetTexture Part 2: " + e, Verbosity.Silent );
        }

        try //there seems to have been some fun case where this fails, and while it can fail for other reasons, it's sort of a good time to break stuff
        {
            // Cached sizes feed the Sprite and Width properties; the sprite-list lookup is used
            // only to log a missing entry.
            this.ImageWidth = this.Texture.width;
            this.ImageHalfWidth = this.ImageWidth >> 1;
            this.ImageHeight = this.Texture.height;
            this.ImageHalfHeight = this.ImageHeight >> 1;
            if (Game.Instance.GetSpriteListForImage(this) == null)
            {
                ZenmevelDebugging.ZenmevelDebugLog("missing sn" + this.ImageWidth + "x" + this.ImageHeight);
            }
        }
        catch ( Exception e )
        {
            ZenmevelDebugging.ZenmevelDebugLog( "SetTexture Part 3: " + e, Verbosity.Silent );
        }

        // Puts the file name and sizes into the debug text when the cached width is not positive.
        if (this.ImageWidth <= 0)
            Game.Instance.DebugText = this.Filename + "   " + this.Texture.width + "   " + this.Texture.height + "     " +this.ImageWidth + "    " + this.ImageHeight;
    }

    /// <summary>
    /// Polling helper: returns false once the texture is present, and otherwise queues the image if
    /// it is idle and returns true so the caller checks again later.
    /// </summary>
    public bool CheckIfNeedsToLoad()
    {
        if ( this.IsTextureReady )
            return false; //nothing to do here!
        else
        {
            if ( this.IsCurrentlyLoading || this.IsQueuedForLoading )
            {
                //already being loaded
            }
            else
            {
                this.QueueForLoading();
            }
            return true; //let the person know they need to double back around again later
        }
    }

    public bool IsTextureReady
    {
        get
        {
            return this.Texture != null;
        }
    }

    public int Width { get { return this.ImageWidth; } }
    public int Height { get { return this.ImageHeight; } }
    public int SpriteWidth
    {
        get
        {
            return this.ImageWidth;
        }
    }

    public int SpriteHalfWidth
    {
        get
        {
            return this.ImageHalfWidth;
        }
    }

    public int SpriteHeight
    {
        get
        {
            return this.ImageHeight;
        }
    }

    public int SpriteHalfHeight
    {
        get
        {
            return this.ImageHalfHeight;
        }
    }

    public string ImageDisplayName
    {
        get
        {
            return TextureLookupName;
        }
    }

    public Texture2D GetTexture()
    {
        return this.Texture;
    }

    public int ID
    {
        get
        {
            return this.id;
        }
    }

    public TextureWrapMode WrapMode
    {
        get
        {
            return this.wrapMode;
        }
    }

    /// <summary>
    /// Additive types fall back to Normal when the DisableAdditiveBlending setting is on.
    /// Invisible, invalid and unlisted types map to DontDrawAtAll, and unlisted types are also
    /// reported.
    /// </summary>
    public static FinalShaderType GetFinalShaderType( ShaderType ShaderType )
    {
        switch (ShaderType)
        {
            case ShaderType.Normal:
            case ShaderType.NormalAffectsLighting:
            case ShaderType.NormalImmuneToDiffuseOffsets:
            return FinalShaderType.Normal;
            case ShaderType.Additive:
            case ShaderType.AdditiveAffectsLighting:
                if ( Game.Instance.GameSettings.DisableAdditiveBlending )
                    return FinalShaderType.Normal;
                else
                    return FinalShaderType.Additive;
            case ShaderType.PartialBlend:
                return FinalShaderType.PartialBlend;
            case ShaderType.Multiplicative:
            return FinalShaderType.Multiplicative;
            case ShaderType.InverseAdditive:
            return FinalShaderType.InverseAdditive;
            case ShaderType.InverseAdditiveWithAlpha:
            return FinalShaderType.InverseAdditiveWithAlpha;
            case ShaderType.InverseSubtractive:
            return FinalShaderType.InverseSubtractive;
            case ShaderType.Experimental:
            return FinalShaderType.Experimental;
            case ShaderType.ExperimentalCutoff:
            return FinalShaderType.ExperimentalCutoff;
            case ShaderType.HSV:
            return FinalShaderType.HSV;
            case ShaderType.HSVAdditive:
            return FinalShaderType.HSVAdditive;
            case ShaderType.InvisibleAffectsLighting:
            case ShaderType.Invalid:
            return FinalShaderType.DontDrawAtAll;
            default:
            ZenmevelDebugging.TellTheDeveloper("GetFinalShaderType: no switch definition for ShaderType: " + ShaderType);
            return FinalShaderType.DontDrawAtAll;
        }
    }

    /// <summary>
    /// Returns null until a texture is present. Otherwise each call fetches a material from
    /// DelayedRenderer for the blend type and points it at this texture. DontDrawAtAll shares the
    /// Normal branch, and only that branch distinguishes immediate from delayed drawing.
    /// </summary>
    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        if ( this.Texture == null )
            return null;

        switch ( ShaderType )
        {
            case FinalShaderType.Additive:
                {
                    Material mat = DelayedRenderer.GetNextMatAdditive();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.Experimental:
                {
                    Material mat = DelayedRenderer.GetNextMatExperimental();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.ExperimentalCutoff:
                {
                    Material mat = DelayedRenderer.GetNextMatExperimentalCutoff();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.InverseAdditive:
                {
                    Material mat = DelayedRenderer.GetNextMatInverseAdditive();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.InverseAdditiveWithAlpha:
                {
                    Material mat = DelayedRenderer.GetNextMatInverseAdditiveWithAlpha();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.InverseSubtractive:
                {
                    Material mat = DelayedRenderer.GetNextMatInverseSubtractive();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.Multiplicative:
                {
                    Material mat = DelayedRenderer.GetNextMatMultiplicative();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.HSV:
                {
                    Material mat = DelayedRenderer.GetNextMatHSV();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.HSVAdditive:
                {
                    Material mat = DelayedRenderer.GetNextMatHSVAdditive();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.Normal:
            case FinalShaderType.DontDrawAtAll:
                {
                    Material mat;
                    // The immediate and delayed normal materials come from separate
                    // DelayedRenderer getters.
                    if ( IsForImmediateDraw )
                        mat = DelayedRenderer.GetNextMatNormalImmediate();
                    else
                        mat = DelayedRenderer.GetNextMatNormalDelayed();

                    mat.mainTexture = this.Texture;
                    return mat;
                }
            case FinalShaderType.PartialBlend:
                {
                    Material mat = DelayedRenderer.GetNextMatPartialBlend();
                    mat.mainTexture = this.Texture;
                    return mat;
                }
            default:
                throw new Exception("ShaderType " + ShaderType + " not defined for GetMaterial!");
        }
    }
    
    /// <summary>
    /// Permanent, nameless, unloaded, still-loading and failed images are left alone. Otherwise
    /// every image sharing the TextureData drops its texture and resets its flags before the shared
    /// textures are destroyed, so each sharer can queue again and load from disk.
    /// </summary>
    public void UnloadTexture()
    {
        if ( this.IsImageNeverToUnload && !IsCurrentlyForcingUnloadOfEverything )
            return;

        if ( this.Texture == null || this.TextureLookupName == string.Empty )
            return; //can't unload what we never loaded
        if ( this.IsCurrentlyLoading || this.FailedToLoad )
            return;

        if ( !this.Data.HasRootTexture )
            return; //nothing to do here, nothing to unload!

        for ( int i = 0; i < this.Data.ImagesUsingThis.Count; i++ )
        {
            this.Data.ImagesUsingThis[i].DerefernceTextureInternal();
        }
        this.Data.UnloadTextureRaw();
    }

    /// <summary>
    /// Resets both loading flags so a later QueueForLoading can queue this image again.
    /// </summary>
    private void DerefernceTextureInternal()
    {
        this.IsCurrentlyLoading = false;
        this.IsQueuedForLoading = false;
        if ( this.Texture != null )
        {
            UnityEngine.Object.Destroy( this.Texture );
            this.Texture = null;
        }
    }
}
#endregion

#region GameImageIndexer
/// <summary>
/// Represents a specific indexed tile within a GameImage
/// </summary>
public class GameImageIndexer : IGameImage
{
    /// <summary>
    /// The sheet this tile is cut from; several indexers can share one GameImage.
    /// </summary>
    public GameImage Image;
    /// <summary>
    /// Side length of the square tile in pixels; it must be positive, since CheckOffsets divides by
    /// it.
    /// </summary>
    public int DrawSize;
    /// <summary>
    /// Integer half, so a DrawSize of 33 gives 16.
    /// </summary>
    public int DrawHalfSize;
    public int DrawIndex;

    /// <summary>
    /// -1 means not yet computed; CheckOffsets uses a non-negative Draw_WidthPercentage as its
    /// "already computed" flag.
    /// </summary>
    public float Draw_IndexX = -1;
    public float Draw_IndexY = -1;
    public float Draw_WidthPercentage = -1;
    public float Draw_HeightPercentage = -1;
    
    /// <summary>
    /// Limits the "failed to find index" log to one message per indexer.
    /// </summary>
    private bool hasEverFailedToLoadIndex = false;

    public GameImageIndexer( GameImage Image, int DrawSize, int DrawIndex )
    {
        this.Image = Image;
        this.DrawSize = DrawSize;
        this.DrawHalfSize = DrawSize / 2;
        this.DrawIndex = DrawIndex;
    }


    public bool CheckIfNeedsToLoad()
    {
        return this.Image.CheckIfNeedsToLoad();
    }
    public bool UseTextureScale
    {
        get
        {
            return Image.UseTextureScale;
        }
    }
    public float TextureScale
    {
        get
        {
            return Image.TextureScale;
        }
        set
        {
            Image.TextureScale = value;
        }
    }
    /// <summary>
    /// These setters write through to the shared GameImage, so every indexer on the same sheet sees
    /// the change.
    /// </summary>
    public bool IsImmuneToOverallRotations
    {
        get
        {
            return Image.isImmuneToOverallRotations;
        }
        set
        {
            Image.isImmuneToOverallRotations = value;
        }
    }
    public bool ShouldSkipSortingBasedOnShader
    {
        get
        {
            return Image.shouldSkipSortingBasedOnShader;
        }
        set
        {
            Image.shouldSkipSortingBasedOnShader = value;
        }
    }

    public bool ShouldInvertSortingBasedOnDrawOrder
    {
        get
        {
            return Image.shouldInvertSortingBasedOnDrawOrder;
        }
        set
        {
            Image.shouldInvertSortingBasedOnDrawOrder = value;
        }
    }
    public bool IsTextureReady
    {
        get
        {
            return Image.Texture != null;
        }
    }

    /// <summary>
    /// Tiles are square, so width and height both report DrawSize.
    /// </summary>
    public int SpriteWidth
    {
        get
        {
            return DrawSize;
        }
    }

    public int SpriteHalfWidth
    {
        get
        {
            return DrawHalfSize;
        }
    }

    public int SpriteHeight
    {
        get
        {
            return DrawSize;
        }
    }

    public int SpriteHalfHeight
    {
        get
        {
            return DrawHalfSize;
        }
    }

    /// <summary>
    /// Returns the sheet's id, so every tile of one sheet reports the same ID.
    /// </summary>
    public int ID
    {
        get
        {
            return Image.id;
        }
    }

    public string ImageDisplayName
    {
        get
        {
            // For example, "Sheet (Index 3)".
            return Image.TextureLookupName + " (Index " + DrawIndex + ")";
        }
    }

    /// <summary>
    /// Returns the whole sheet texture; the tile is selected through the offsets, not through a
    /// separate texture.
    /// </summary>
    public Texture2D GetTexture()
    {
        return this.Image.Texture;
    }

    public TextureWrapMode WrapMode
    {
        get
        {
            return this.Image.wrapMode;
        }
    }

    /// <summary>
    /// This is basically intended for UselessXIndicator, now that we allow multiple scenes...
    /// </summary>
    public void TryToRepairMissingTexture()
    {
        this.Image.CheckIfNeedsToLoad();
        this.CheckOffsets();
    }

    /// <summary>
    /// Runs once, after the sheet has loaded. It walks full tiles left to right, row by row from y
    /// = 0, and skips partial tiles at the edges. Row numbers count down, so index 0 gets the
    /// highest row. Example: a 128x64 sheet with DrawSize 32 has 4 columns and 2 rows, and
    /// DrawIndex 5 gives X = 1, Y = 0, with percentages 0.25 and 0.5.
    /// </summary>
    public void CheckOffsets()
    {
        if ( this.Draw_WidthPercentage >= 0 )
            return; //already set
        if ( Image.Texture == null )
            return; //can't set yet

        Draw_WidthPercentage = (float)DrawSize / (float)Image.Texture.width;
        Draw_HeightPercentage = (float)DrawSize / (float)Image.Texture.height;

        int width = Image.Texture.width;
        int height = Image.Texture.height;

        int count = 0;
        int rowIndex = (Image.Texture.height / DrawSize) - 1;
        int colIndex = 0;

        for (int y = 0; y + DrawSize <= height; y += DrawSize)
        {
            colIndex = 0;
            for (int x = 0; x + DrawSize <= width; x += DrawSize)
            {
                if (count == DrawIndex)
                {
                    Draw_IndexX = colIndex;
                    Draw_IndexY = rowIndex;
                    return;
                }

                count++;
                colIndex++;
            }

            rowIndex--;
        }
        // Out-of-range indexes fall back to tile 0,0, and the percentages are already set, so
        // later calls do not search again.
        Draw_IndexX = 0;
        Draw_IndexY = 0;
        if ( Image.FailedToLoad == false && hasEverFailedToLoadIndex == false )
        {
            hasEverFailedToLoadIndex = true;
            ZenmevelDebugging.ZenmevelDebugLog("Failed to find index! " + Image.Filename + ", I: " + DrawIndex + ", W:" + Image.Texture.width + ", H: " + Image.Texture.height + ", S:" + DrawSize, Verbosity.Displayed);
        }

    }

    /// <summary>
    /// Offsets are computed before the material is fetched, so they are ready once the sheet has
    /// loaded.
    /// </summary>
    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        CheckOffsets();
        return this.Image.GetMaterial( ShaderType, IsForImmediateDraw );
    }

    /// <summary>
    /// Unloads the whole shared sheet, which affects every indexer and image that uses it.
    /// </summary>
    public void UnloadTexture()
    {
        this.Image.UnloadTexture();
    }

}
#endregion GameImageIndexer


#region MutableGameImage
/// <summary>
/// This represents an image (or the backing for an index) that has been made via program logic, with no file,
/// and which can be adjusted to change its color data over time.
/// 
/// Note that if the texture size is ever changed, it may not update the display.
/// </summary>
public class MutableGameImage
{
    public GameImage Image;
    public Color[] ColorSet;
    public float MinimumAmountOfTimeBetweenUpdates;
    public float MaximumAmountOfTimeBetweenUpdates;

    /// <summary>
    /// Builds an ARGB32 texture without mipmaps and wraps it with the texture constructor, so the
    /// image has no TextureData and the loading and unloading paths skip it. ColorSet gets one
    /// entry per pixel; for example, 4x3 gives 12.
    /// </summary>
    public MutableGameImage( int Width, int Height, float MinimumAmountOfTimeBetweenUpdates, float MaximumAmountOfTimeBetweenUpdates )
    {
        Texture2D tex = new Texture2D( Width, Height, TextureFormat.ARGB32, false );
        tex.filterMode = FilterMode.Bilinear;
        tex.wrapMode = TextureWrapMode.Clamp;
        tex.anisoLevel = 1;
        tex.mipMapBias = 0f;
        this.Image = new GameImage( tex );

        ColorSet = new Color[ Width * Height ];

        this.MinimumAmountOfTimeBetweenUpdates = MinimumAmountOfTimeBetweenUpdates;
        this.MaximumAmountOfTimeBetweenUpdates = MaximumAmountOfTimeBetweenUpdates;
    }

}
#endregion MutableGameImage
