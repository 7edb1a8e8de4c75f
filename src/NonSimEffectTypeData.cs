/*
 * Keeps one NonSimEffectTypeData per NonSimEffectType in a fixed table of 9 slots, filled once by
 * Initialize. Each entry holds the reference animator and the settings that a NonSimEffect copies
 * from. Image preloading and unloading go through the reference animator. ParseFromString maps a
 * text name to a type and falls back to None.
 */
using System;
using System.Linq;

public class NonSimEffectTypeData {
    public NonSimEffectType Type;
    
    public OtherAnimator ReferenceAnimator;
    public readonly int AnimatorSpriteSize;
	
	#region potential problems
    public int ViewportCullingDistance = 256;
	#endregion
    
    private string AnimatorCreationString;
    private SpriteDict AnimatorCreationSpriteDict;
    private int AnimatorFrames;
    private int NumberOfTimesToCopySingleFrame;
    public bool SkipsFirstFrame;
    /// <summary>
    /// When set, UnloadAllImages leaves this type's images loaded.
    /// </summary>
    public bool LoadImmediatelyAndNeverUnload;

    public NonSimEffectLevel NonSimEffectLevel = global::NonSimEffectLevel.PreForeground;

    public AnchorLocation AnchorType;

    #region Constructing things
    public static NonSimEffectTypeData[] Lookup = new NonSimEffectTypeData[9];
    private static bool HasInitialized = false;
    public static void Initialize() {
        if ( HasInitialized ) {
            return;
        }

        HasInitialized = true;

        for ( NonSimEffectType type = NonSimEffectType.None; (int)type < 9; type++ ) {
            Lookup[(int)type] = new NonSimEffectTypeData( type );
        }
    }

    public NonSimEffectTypeData( NonSimEffectType Type ) {
        this.Type = Type;
    }
    #endregion

    #region Initializing art
    /// <summary>
    /// Warning: this can only be called after all loading should be done.
    /// </summary>
    public void PreloadAllImages() {
        if ( this.ReferenceAnimator != null ) {
            // Any failure is reported with the type name and then rethrown, so callers still see
            // the original exception.
            try {
                this.ReferenceAnimator.PreloadAllImages();
            } catch {
                ZenmevelDebugging.ProcessAssertionFailure( "NonSimEffectTypeData.PreloadAllImages:exception thrown for NonSimEffectType." + this.Type );
                throw;
            }
        }
    }
    public void UnloadAllImages() {
        if ( this.LoadImmediatelyAndNeverUnload == true ) {
            return;
        }
        if ( this.ReferenceAnimator != null ) {
            this.ReferenceAnimator.UnloadAllImages();
        }
    }
    #endregion

    #region loading and setting
    public static NonSimEffectType ParseFromString( string Value ) {
        try {
            // Matching ignores case. A null, empty or unknown name makes Enum.Parse throw, and the
            // catch then shows an on-screen message, writes a log line and returns
            // NonSimEffectType.None.
            return (NonSimEffectType)Enum.Parse( typeof( NonSimEffectType ), Value, true );
        } catch { //proper trycatch
            ZenmevelGUIManager.Instance.AddLocalMessage( "Unknown NonSimEffectType '" + Value + "'", ColorMath.LightRed );
            ZenmevelDebugging.ZenmevelDebugLog( "Unknown NonSimEffectType '" + Value + "'", Verbosity.Displayed );
            return NonSimEffectType.None;
        }
    }
    #endregion
}//NonSimEffectTypeData
