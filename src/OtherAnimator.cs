using System;
using System.Linq;
using UnityEngine;
using System.Timers;

/// <summary>
/// An alternative to managing the animation data in the Animator class. Currently the implementation here may be comparatively incomplete, consider it "To Be Continued".
/// However, the implementation takes less processing time (very slightly), and more importantly everything's right here, so it's easier to bugfix/maintain this class than it is for Animator.cs.
/// </summary>
public class OtherAnimator
{
    /// <summary>
    /// Each copy made by CreateCopy gets its own Counter, so copies sharing the same Images still
    /// advance frames independently.
    /// </summary>
    public Counter Counter;
    /// <summary>
    /// The screencap images of each frame of animation in this animator.
    /// </summary>
    public IGameImage[] Images;
    /// <summary>
    /// The frame currently shown; it always points into Images once frames exist, and stays null
    /// for an empty name with no sprite sheet.
    /// </summary>
    public IGameImage Image;

    /// <summary>
    /// An empty name marks an animator whose frames are never advanced by UpdateNonSim.
    /// </summary>
    public string BaseImageName = string.Empty;

    /// <summary>
    /// Keeps track of how many dictionary images were added, last index to have an SpriteImageSize set in it, etc.
    /// </summary>
    private int dictionaryAddCallNumber = 1;

    /// <summary>
    /// The last time this animation was played ("repainted to screen").
    /// </summary>
    public int LastAnimation;

    /// <summary>
    /// An animator made solely of a single image (to fill the constructor requirement of an IGameImage array).
    /// </summary>
    /// <param name="SoleImage">The single image to be used.</param>
    private OtherAnimator(GameImage SoleImage)
    {
        // Image and Images[0] are the same object, so CreateCopy can read Images[0] without a
        // bounds issue here.
        Images = new IGameImage[1] { SoleImage };
        Image = SoleImage;
    }

    /// <summary>
    /// Every sprite-sheet case sizes Images to MaxAnimationIndex before filling it, because
    /// AddImagesFromDictionary writes into that array and stops at its length.
    /// </summary>
    private OtherAnimator(string BaseImageName, int MaxAnimationIndex, int NumberOfTimesToCopySingleFrame, bool IsAnimationLooping, float AnimationSpeed, CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately)
    {
        this.BaseImageName = BaseImageName;
        // Shared by ref across repeated sheet loads so the second sheet continues where the first
        // stopped, e.g. two 128 sheets of 32-pixel sprites fill indexes 0-15 then 16-31.
        int currentIndex = 0;
        //Noted - 11/4/2013, this is another neat, compact segregation of behavior by an outside value. In this case, a single enum.

        switch (SpriteDict)
        {
            case SpriteDict.d16:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(16, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d32:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(32, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d64:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(64, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d128:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(128, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d128_128:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(128, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                // A second call loads the sheet with suffix 2, since dictionaryAddCallNumber
                // advanced after the first call.
                AddImagesFromDictionary(128, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d256:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(256, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d512:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d512_512:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_1024:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_1024_1024:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                // Three calls load the sheets with no suffix, then "2", then "3", in that order.
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_1024_512:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_1024_256:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(256, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_512:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d1024_1024_1024_1024:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048_512:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(512, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048_1024:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(1024, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048_2048:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048_2048_2048:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.d2048_2048_2048_2048:
                Images = new IGameImage[MaxAnimationIndex];
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                AddImagesFromDictionary(2048, SpriteImageSize, Compression, WrapMode, ref currentIndex, LoadImmediately);
                break;
            case SpriteDict.None:
                // With no sprite sheet and an empty name, Images is left empty and Image stays
                // null.
                if (this.BaseImageName != string.Empty)
                {
                    // A MaxAnimationIndex of 0 or 1 is treated as a single-frame animation.
                    if (MaxAnimationIndex > 1)
                    {
                        Images = new IGameImage[MaxAnimationIndex];
                        for (int i = 0; i < Images.Length; i++)
                        {
                            string finalImageName;
                            // The first frame uses the bare name and later frames append their
                            // 1-based number, e.g. "Walk", "Walk2", "Walk3".
                            if (i == 0)
                            {
                                finalImageName = this.BaseImageName;
                            }
                            else
                            {
                                finalImageName = this.BaseImageName + (i + 1);
                            }
                            GameImage implicitImg = Game.Instance.LoadImage(finalImageName, 0, Compression, WrapMode, LoadImmediately);
                            // A frame that fails to load stops the whole construction rather than
                            // leaving a null slot.
                            if (implicitImg == null) { throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + finalImageName); }
                            Images[i] = implicitImg;
                        }
                    }
                    else //if the animation is for an image of a single frame, copy a single image over and over to save memory and processing time (a lot of these guys don't even use OtherAnimator.
                    {
                        // Every slot holds the same image, so with NumberOfTimesToCopySingleFrame
                        // of 3 the counter runs over 4 identical frames.
                        Images = new IGameImage[1 + NumberOfTimesToCopySingleFrame];
                        GameImage implicitImg = Game.Instance.LoadImage(this.BaseImageName, 0, Compression, WrapMode, LoadImmediately);
                        if (implicitImg == null) { throw new Exception(Language.Current.GetValue("CouldNotLoadImage") + " " + this.BaseImageName); }
                        for (int i = 0; i < Images.Length; i++)
                        {
                            Images[i] = implicitImg;
                        }
                    }

                    Image = Images[0];
                }
                else
                {
                    Images = new IGameImage[0];
                }

                break;
        }

        //I put the instance variable Counter here because I realized variables are local to each copy of an OtherAnimator.
        //The idea is that you create one OtherAnimator per animation, in a static context, load that. You then create individual OtherAnimator copies off that,
        //and each separate object will then be counting up each frame on its own.
        this.Counter = new Counter(AnimationSpeed, 0, Images.Length, !IsAnimationLooping);

        // Covers the sprite-sheet cases, which never set Image themselves.
        if (Images != null && Images.Length > 0)
        {
            Image = Images[0];
        }
    }

    private OtherAnimator(string BaseImageName, IGameImage[] Images, bool IsAnimationLooping, float AnimationSpeed)
    {
        this.BaseImageName = BaseImageName;
        this.Images = Images;

        if (this.Images.Length > 0)
        {
            Image = this.Images[0];
        }

        // Images must not be null, since its Length is read above.
        this.Counter = new Counter(AnimationSpeed, 0, this.Images.Length, !IsAnimationLooping);
    }

    /// <summary>
    /// Used to create copies of character animations. The initial object should be created using the static Create method.
    /// </summary>
    /// <returns>An OtherAnimator identical to the object that called the method.</returns>
    public OtherAnimator CreateCopy()
    {
        // The cast picks the single-image constructor; its Images and Image are replaced straight
        // after.
        OtherAnimator animator = new OtherAnimator((GameImage)null);
        animator.BaseImageName = BaseImageName;
        // A new array holding the same image objects, so loading or unloading through one copy
        // affects every copy.
        animator.Images = new IGameImage[Images.Length];

        for (int i = 0; i < Images.Length; i++)
        {
            animator.Images[i] = Images[i];
        }

        // Throws on an empty Images array.
        animator.Image = animator.Images[0];
        animator.LastAnimation = 0;
        // The copy restarts at frame 0 with the original's speed and direction setting.
        animator.Counter = new Counter(Counter.Increment, 0, Images.Length, Counter.CountsUpAndDown);

        return animator;
    }

    public OtherAnimator CreateCopyStartingOnRandomFrame()
    {
        OtherAnimator animator = CreateCopy();
        // The upper bound is exclusive, so the result is always a valid index into Images.
        animator.LastAnimation = Configuration.FrivolousRandom.Next(0, Images.Length);
        animator.Image = animator.Images[animator.LastAnimation];
        return animator;
    }


    private void AddImagesFromDictionary(int DictionaryImageSize, int SpriteImageSize, CompressionType Compression, TextureWrapMode WrapMode, ref int CurrentIndex, bool LoadImmediately)
    {
        try
        {
            // Integer division gives sprites per row, e.g. 1024 / 128 = 8 per row and 64 per
            // sheet.
            int numberToHold = DictionaryImageSize / SpriteImageSize;
            int totalNumberInDictionary = numberToHold * numberToHold;

            // The first sheet is named "Name_Dict" and later ones "Name_Dict2", "Name_Dict3" and
            // so on.
            GameImage implicitImg = Game.Instance.LoadImage(BaseImageName + "_Dict" + (dictionaryAddCallNumber > 1 ? dictionaryAddCallNumber.ToString() : string.Empty), 0, Compression, WrapMode, LoadImmediately);

            // Stops at the end of Images even if the sheet holds more sprites, so extra sprites
            // are skipped.
            for (int j = 0; j < totalNumberInDictionary && CurrentIndex < Images.Length; j++)
            {
                Images[CurrentIndex] = new GameImageIndexer(implicitImg, SpriteImageSize, j);
                CurrentIndex++;
            }

            // Advanced only on success, so a failed load leaves the sheet suffix unchanged.
            dictionaryAddCallNumber++;
        }
        catch (Exception e)
        {
            // The base name is prepended so the failing animation can be identified.
            throw new Exception(this.BaseImageName + "," + e);
        }
    }

    /// <summary>
    /// Creates a copiable animator from a single image sprite (for animation frames contained in multiple images).
    /// </summary>
    /// <param name="SoleImage">The single image to be used.</param>
    public static OtherAnimator Create(GameImage SoleImage)
    {
        // The resulting animator has no Counter, so calling CreateCopy on it throws.
        return new OtherAnimator(SoleImage);
    }

    /// <summary>
    /// Creates a copiable animator from a list of animation images. Note that each contains the entire character, don't just pass in animation sprites clipped from larger images.
    /// </summary>
    /// <param name="BaseImageName">The images that make up the animation.</param>
    public static OtherAnimator Create(string BaseImageName, int MaxAnimationIndex, CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately)
    {
        // Defaults: no single-frame copies, looping, and a speed of 40.
        return new OtherAnimator(BaseImageName, MaxAnimationIndex, 0, true, 40f,
            Compression, WrapMode, SpriteImageSize, SpriteDict, LoadImmediately);
    }

    /// <summary>
    /// Creates a copiable animator from a list of animation images. Note that each contains the entire character, don't just pass in animation sprites clipped from larger images.
    /// </summary>
    /// <param name="BaseImageName">The images that make up the animation.</param>
    public static OtherAnimator Create(string BaseImageName, int MaxAnimationIndex, bool IsAnimationLooping, float AnimationSpeed, CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately)
    {
        return new OtherAnimator(BaseImageName, MaxAnimationIndex, 0, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, LoadImmediately);
    }

    /// <summary>
    /// Creates a copiable animator from a list of animation images. Note that each contains the entire character, don't just pass in animation sprites clipped from larger images.
    /// </summary>
    /// <param name="BaseImageName">The images that make up the animation.</param>
    public static OtherAnimator Create(string BaseImageName, int MaxAnimationIndex, int NumberOfTimesToCopySingleFrame, bool IsAnimationLooping, float AnimationSpeed, CompressionType Compression, TextureWrapMode WrapMode, int SpriteImageSize, SpriteDict SpriteDict, bool LoadImmediately)
    {
        return new OtherAnimator(BaseImageName, MaxAnimationIndex, NumberOfTimesToCopySingleFrame, IsAnimationLooping, AnimationSpeed, Compression, WrapMode, SpriteImageSize, SpriteDict, LoadImmediately);
    }

    /// <summary>
    /// Creates a copiable animator from a list of animation images. Note that each contains the entire character, don't just pass in animation sprites clipped from larger images.
    /// </summary>
    /// <param name="Images">The images that make up the animation.</param>
    /// <param name="AnimationSpeed">The speed of the animation, with 40 as the speed used be the majority of the game.</param>
    public static OtherAnimator Create(string BaseImageName, IGameImage[] Images, bool IsAnimationLooping, float AnimationSpeed)
    {
        return new OtherAnimator(BaseImageName, Images, IsAnimationLooping, AnimationSpeed);
    }

    public void UpdateNonSim(float EffectiveDeltaTime)
    {
        //Animator will always be IMPLICIT.
        if (BaseImageName == string.Empty)
        {
            return;
        }

        // The counter returns the frame index for the elapsed time; Image is only reassigned when
        // that index changes.
        int animationToPaint = Counter.UpdateNormal(EffectiveDeltaTime);

        if (animationToPaint != LastAnimation)
        {
            LastAnimation = animationToPaint;
            Image = Images[LastAnimation];
        }
    }

    public void PreloadAllImages()
    {
        IGameImage implicitImg;
        for (int i = 0; i < Images.Length; i++)
        {
            implicitImg = Images[i];
            // Each frame is checked even when several slots share one image, so shared images are
            // checked more than once.
            implicitImg.CheckIfNeedsToLoad();
        }
    }

    public void UnloadAllImages()
    {
        IGameImage implicitImg;
        for (int i = 0; i < Images.Length; i++)
        {
            implicitImg = Images[i];
            // Unloads the shared image objects, which also affects every copy made from this
            // animator.
            implicitImg.UnloadTexture();
        }
    }
}
