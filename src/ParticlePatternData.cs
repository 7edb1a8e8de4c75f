using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Per-ParticlePattern list of effect spawners, shared by the shot, ship and node types that use
/// the pattern. Each pattern is read from Configuration/ParticlePatterns/&lt;Pattern&gt;.txt: one
/// spawner per line, "NonSimEffectType OffsetAboveForCenter"; a missing file gives no spawners.
/// </summary>
public class ParticlePatternData
{
    public static readonly ParticlePatternData[] Lookup = new ParticlePatternData[(int)ParticlePattern.Length];
    private static bool HasInitialized = false;

    public readonly ParticlePattern Pattern;
    public readonly List<NonSimEffectSpawningProfile> PerFrameNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();

    private ParticlePatternData( ParticlePattern Pattern )
    {
        this.Pattern = Pattern;
    }

    public static void Initialize()
    {
        if ( HasInitialized ) return;
        HasInitialized = true;
        for ( ParticlePattern pattern = ParticlePattern.None + 1; pattern < ParticlePattern.Length; pattern++ )
            Lookup[(int)pattern] = new ParticlePatternData( pattern );
        ReadAllExternalConfigurationDataFromDisk();
    }

    /// <summary>Re-reads every pattern's file in place, so the lists already handed out see the change.</summary>
    public static void ReadAllExternalConfigurationDataFromDisk()
    {
        for ( int i = 0; i < Lookup.Length; i++ )
            if ( Lookup[i] != null ) Lookup[i].ReadFromDisk();
    }

    private void ReadFromDisk()
    {
        this.PerFrameNonSimEffectSpawningProfiles.Clear();
        string path = Path.Combine( Configuration.CurrentDirectory, "Configuration/ParticlePatterns/" + this.Pattern + ".txt" );
        if ( !File.Exists( path ) ) return;
        foreach ( string line in File.ReadAllLines( path ) )
        {
            string[] parts = line.Split( new char[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries );
            if ( parts.Length == 0 || parts[0].StartsWith( "#" ) ) continue;
            NonSimEffectType type;
            if ( !Enum.TryParse( parts[0], out type ) ) continue;
            int offset = 0;
            if ( parts.Length > 1 ) int.TryParse( parts[1], out offset );
            this.PerFrameNonSimEffectSpawningProfiles.Add( NonSimEffectSpawningProfile.Create( type, offset ) );
        }
    }
}
