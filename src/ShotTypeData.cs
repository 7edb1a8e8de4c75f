/*
 * Builds one description per shot kind and serves it by enum value. Initialize constructs a
 * ShotTypeData for each ShotType and stores it in the static Lookup array, which GetData reads by
 * casting the enum to an index. The constructor picks animation settings in a switch, then loads
 * either an animator or a single image, attaches hit particle lists from
 * ParticlePatternData.Lookup, and preloads the images. GetData returns null until Initialize has
 * run. Sound arrays stay null until their Set methods are called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
public static class ShotTypeExtensionMethods
{
	/// <summary>
	/// Lookup has (int)ShotType.Length slots, so passing ShotType.Length itself indexes one past
	/// the end and throws.
	/// </summary>
	public static ShotTypeData GetData(this ShotType Type)
	{
		return ShotTypeData.Lookup[(int)Type];
	}
}
public class ShotTypeData
{
	/// <summary>
	/// There are 29 slots, indices 0 to 28, with None at 0; None gets an entry, but it carries no
	/// image or particle lists.
	/// </summary>
	public static ShotTypeData[] Lookup = new ShotTypeData[(int)ShotType.Length];
	public readonly ShotType Type;
	public readonly GameImage SingleImage;
	public readonly OtherAnimator AnimatorToCopy;
	public readonly bool UsesInstaFireAnimation;
	public readonly bool IsHoming;
	public string[] PlayerShotGenerationSounds;
	public string[] EnemyShotGenerationSounds;
	public string[] PlayerShotHitSounds;
	public string[] EnemyShotHitSounds;
	public List<NonSimEffectSpawningProfile> OnHitHullParticles;
    public List<NonSimEffectSpawningProfile> OnHitShieldParticles;
    public List<NonSimEffectSpawningProfile> OnHitDebrisParticles;
    /// <summary>
    /// This is π/2, which is 90 degrees per second. No constructor case changes it.
    /// </summary>
    public float MaxAngularVelocityRadiansPerSecond = (float)Math.PI / 2.0f;
    public float BeamWidthMultiplier = 1f;
    /// <summary>
    /// This stays 16 for every type because the constructor never assigns it.
    /// </summary>
    public readonly int CollisionRadius = 16;
    public ShotTypeData(ShotType Type)
    {
        this.Type = Type;
        bool HasImage = true;
        int AnimationFPS = 0;
        int NumAnimationFrames = 0;
        // Cases that only break (MassDriver, LaserBurst, SniperBullet and others) keep these
        // defaults: 0 fps, 0 frames, d512 and half size 40.
        float HalfSizeAsWorldUnits = 40f;
        SpriteDict Res = SpriteDict.d512;
        // This is the enum name; for example, Sine checks for Images/Shots/Sine_Dict.png and loads
        // Shots/Sine.
        string fileName = this.Type.ToString();
        switch (this.Type)
        {
        // With HasImage false, the whole block after the switch is skipped, so these entries also
        // get no particle lists and no preloading.
        case ShotType.None:
        case ShotType.Length:
              HasImage = false;
              break;
		case ShotType.BulletSmall:
		case ShotType.BulletSmallExplosive:
		        AnimationFPS = 32;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 40;
		        break;
		case ShotType.MassDriver:
		        break;
		case ShotType.MissileSmall:
		        // Only MissileSmall, MissileSmallExplosive, StickyBomb and InterceptorMissile set
		        // IsHoming.
		        this.IsHoming = true;
		        AnimationFPS = 120;
		        Res = SpriteDict.d1024;
		        NumAnimationFrames = 64;
		        HalfSizeAsWorldUnits = 100;
		        break;
		case ShotType.MissileSmallExplosive:
		        this.IsHoming = true;
		        AnimationFPS = 30;
		        Res = SpriteDict.d512;
		        NumAnimationFrames = 64;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.StickyBomb:
		        this.IsHoming = true;
		        AnimationFPS = 60;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.GravityLanceWeak:
		        // The five beam types set this flag, and it also selects Repeat wrapping, but only
		        // when the single-image path is taken; the animator always uses Clamp.
		        this.UsesInstaFireAnimation = true;
		        this.BeamWidthMultiplier = 0.3f;
		        AnimationFPS = 16;
		        Res = SpriteDict.d2048;
		        NumAnimationFrames = 512;
		        HalfSizeAsWorldUnits = 60;
		        break;
		case ShotType.GravityLanceStrong:
		        this.UsesInstaFireAnimation = true;
		        this.BeamWidthMultiplier = 0.3f;
		        AnimationFPS = 16;
		        Res = SpriteDict.d2048;
		        NumAnimationFrames = 512;
		        HalfSizeAsWorldUnits = 60;
		        break;
		case ShotType.CaptureBeam:
		        this.UsesInstaFireAnimation = true;
		        this.BeamWidthMultiplier = 0.15f;
		        AnimationFPS = 16;
		        Res = SpriteDict.d2048;
		        NumAnimationFrames = 512;
		        HalfSizeAsWorldUnits = 60;
		        break;
		case ShotType.AntiGravityLance:
		        this.UsesInstaFireAnimation = true;
		        this.BeamWidthMultiplier = 0.3f;
		        AnimationFPS = 16;
		        Res = SpriteDict.d2048;
		        NumAnimationFrames = 512;
		        HalfSizeAsWorldUnits = 60;
		        break;
		case ShotType.Laser:
		        this.UsesInstaFireAnimation = true;
		        this.BeamWidthMultiplier = 0.3f;
		        AnimationFPS = 1;
		        Res = SpriteDict.d512;
		        NumAnimationFrames = 512;
		        HalfSizeAsWorldUnits = 2;
		        break;
		case ShotType.LaserBurst:
		        break;
		case ShotType.InterceptorMissile:
		        this.IsHoming = true;
		        AnimationFPS = 30;
		        Res = SpriteDict.d512;
		        NumAnimationFrames = 64;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.SniperBullet:
		        break;
		case ShotType.IonShot:
		        break;
		case ShotType.Gigacannon:
		        break;
		case ShotType.Dumbfire:
		        break;
		case ShotType.Minigun:
		        break;
		case ShotType.Spreadshot:
		        break;
		case ShotType.BountyHunterShot:
		        break;
		case ShotType.RemoteShield:
		        AnimationFPS = 44;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 40;
		        break;
		case ShotType.OrbitalBomb:
		        AnimationFPS = 20;
		        Res = SpriteDict.d512;
		        NumAnimationFrames = 64;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.BurstShot:
		case ShotType.EnergyBall:
		        AnimationFPS = 32;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.Sine:
		        AnimationFPS = 47;
		        Res = SpriteDict.d128;
		        NumAnimationFrames = 16;
		        HalfSizeAsWorldUnits = 80;
		        break;
		case ShotType.DisruptorSmall:
		        break;
		case ShotType.BugZap:
		        AnimationFPS = 32;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 40;
		        // Setting the debris list here makes the null check after the switch skip the
		        // ShotHitDebris default. If the pattern has no entry, the list stays null and the
		        // default applies instead.
		        AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern.BugZap);
		        break;
		case ShotType.ChemicalStorageExplosion:
		        AnimationFPS = 32;
		        Res = SpriteDict.d256;
		        NumAnimationFrames = 32;
		        HalfSizeAsWorldUnits = 40;
		        AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern.ChemicalStorageExplosion);
		        break;
        // This throws for an enum member added without a case. Because HasInitialized is already
        // true by then, later Lookup entries stay null and a second Initialize call will not
        // rebuild them.
        default:
            throw new Exception("ShotTypeData.ctor: no switch case defined for Type '" + this.Type.ToString() + "'!");
        }

        if ( HasImage )
        {
            // A _Dict.png file decides the animator path; otherwise one image is loaded, so at
            // most one of AnimatorToCopy and SingleImage is set.
            if ( File.Exists( Configuration.CurrentDirectory +  "Images/Shots/" + fileName + "_Dict.png" ) )
                AnimatorToCopy = OtherAnimator.Create("Shots/" + fileName, AnimationFPS, true,
                        HalfSizeAsWorldUnits, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, NumAnimationFrames, Res, true );
            else
                SingleImage = Game.Instance.LoadImage( "Shots/" + fileName, 32, CompressionType.None, this.UsesInstaFireAnimation ? TextureWrapMode.Repeat : TextureWrapMode.Clamp, true );

            // These defaults run after the switch; ShotHitDebris is used only when a case set no
            // debris list of its own.
            AddOnHitHullParticleListsFromParticlePattern(ParticlePattern.ShotHitShip);
            // Unlike the debris list, the hull and shield lists are assigned without a check, so a
            // switch case that set either would be overwritten here.
            AddOnHitShieldParticleListsFromParticlePattern(ParticlePattern.ShotHitShield);
            if ( this.OnHitDebrisParticles == null )
                AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern.ShotHitDebris);
            // This runs last so that the particle lists just attached are preloaded along with the
            // shot's own image.
            PreloadAllImages();
        }
    }
    /// <summary>
    /// The flag is set before the loop, so a repeated call returns at once even if the first call
    /// threw partway.
    /// </summary>
    static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized ) return;
        
        HasInitialized = true;
        // Every member except Length is constructed, in declaration order, including None.
        foreach (ShotType Type in Enum.GetValues(typeof(ShotType)))
        {
            if (Type == ShotType.Length)
                continue;
            Lookup[(int)Type] = new ShotTypeData(Type);
        }
    }
    /// <summary>
    /// Each member is null-checked because types without images, or with missing particle patterns,
    /// leave these fields null. Each particle profile's TypeData preloads its own images.
    /// </summary>
    public void PreloadAllImages()
    {
        if ( this.SingleImage != null )
        {
            this.SingleImage.CheckIfNeedsToLoad();
        }
        if ( this.AnimatorToCopy != null )
        {
            this.AnimatorToCopy.PreloadAllImages();
        }

        if ( this.OnHitHullParticles != null )
        {
            for (int i = 0; i < this.OnHitHullParticles.Count; i++)
            {
                this.OnHitHullParticles[i].TypeData.PreloadAllImages();
            }
        }
        if ( this.OnHitShieldParticles != null )
        {
            for (int i = 0; i < OnHitShieldParticles.Count; i++)
            {
                this.OnHitShieldParticles[i].TypeData.PreloadAllImages();
            }
        }
        if ( this.OnHitDebrisParticles != null )
        {
            for (int i = 0; i < OnHitDebrisParticles.Count; i++)
            {
                this.OnHitDebrisParticles[i].TypeData.PreloadAllImages();
            }
        }
    }
    /// <summary>
    /// The pattern's own list object is stored, not a copy, so every shot type using the same
    /// pattern shares one list, and changing it affects them all. A missing pattern entry leaves
    /// the field unchanged.
    /// </summary>
    private void AddOnHitHullParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
		ParticlePatternData PatternData = ParticlePatternData.Lookup[(int)Pattern];
        if ( PatternData == null ) return;

		this.OnHitHullParticles = PatternData.PerFrameNonSimEffectSpawningProfiles;
    }
    private void AddOnHitShieldParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
		ParticlePatternData PatternData = ParticlePatternData.Lookup[(int)Pattern];
        if ( PatternData == null ) return;

		this.OnHitShieldParticles = PatternData.PerFrameNonSimEffectSpawningProfiles;
    }
    private void AddOnHitDebrisParticleListsFromParticlePattern(ParticlePattern Pattern)
    {
		ParticlePatternData PatternData = ParticlePatternData.Lookup[(int)Pattern];
        if ( PatternData == null ) return;

		this.OnHitDebrisParticles = PatternData.PerFrameNonSimEffectSpawningProfiles;
    }
    /// <summary>
    /// With params, a call with no arguments stores an empty array rather than null, and passing an
    /// existing array stores that same array.
    /// </summary>
    public void SetPlayerShotGenerationSounds( params string[] SoundFilenames )
    {
      this.PlayerShotGenerationSounds = SoundFilenames;
    }
    public void SetEnemyShotGenerationSounds( params string[] SoundFilenames )
    {
      this.EnemyShotGenerationSounds = SoundFilenames;
    }
    public void SetPlayerShotHitSounds( params string[] SoundFilenames )
    {
      this.PlayerShotHitSounds = SoundFilenames;
    }
    public void SetEnemyShotHitSounds( params string[] SoundFilenames )
    {
      this.EnemyShotHitSounds = SoundFilenames;
    }
}
