/*
 * Fades in on-screen elements per display type. Drawing code passes colors through Fade, which
 * marks the type as shown in the current draw cycle and applies its fade alpha, and
 * UpdateAllNonSim advances or clears each type's fade. A type keeps fading in only while it was
 * shown in the current cycle or the previous one. Once it misses both, its fade drops to 0, so it
 * fades in again the next time it appears. Initialize must fill Lookup before either method is
 * used.
 */
using UnityEngine;

public class NonWindowFadeDisplayTypeData {
   public NonWindowFadeDisplayType Type;

    public static int LastFrameDrawCycle = 0;
    public static int CurrentFrameDrawCycle = 0;
    public int MostRecentDisplayedFrameDrawCycle;

    public float FadeInAmount;
    public float FadeSpeed = 3f;

    public NonWindowFadeDisplayTypeData(NonWindowFadeDisplayType Type) {
        this.Type = Type;
        switch (this.Type) {
            case NonWindowFadeDisplayType.MessageNPC:
            case NonWindowFadeDisplayType.MessageDeadCharacter:
            case NonWindowFadeDisplayType.MessageFoundBag:
            case NonWindowFadeDisplayType.MessageEntrance:
            case NonWindowFadeDisplayType.DialogueNPC:
            case NonWindowFadeDisplayType.TextInterjection:
                // These message and dialogue types fade in three times faster than the default
                // speed of 3.
                FadeSpeed = 9f;
                break;
        }
    }

    public static NonWindowFadeDisplayTypeData[] Lookup
        = new NonWindowFadeDisplayTypeData
            [(int)NonWindowFadeDisplayType.Length];

    public static Color Fade(NonWindowFadeDisplayType Type, Color Color) {
        // Length acts as a no-fade value and passes the color through untouched.
        if (Type == NonWindowFadeDisplayType.Length) {
            return Color;
        }

        NonWindowFadeDisplayTypeData data = NonWindowFadeDisplayTypeData.Lookup[(int)Type];
        data.MostRecentDisplayedFrameDrawCycle
            = NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle;

        if (data.FadeInAmount < 1f) {
            return ColorMath.FromAlphaAndColor(Color, data.FadeInAmount);
        }

        return Color;
    }

    public void UpdateNonSim() {
        if (this.MostRecentDisplayedFrameDrawCycle
            != NonWindowFadeDisplayTypeData.LastFrameDrawCycle
            && this.MostRecentDisplayedFrameDrawCycle
            != NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle) {
            // -1 can never equal a cycle number, because cycle numbers run from 0 to 200.
            this.MostRecentDisplayedFrameDrawCycle = -1;
            this.FadeInAmount = 0f;
        } else {
            if (this.FadeInAmount < 1f) {
                // For example, at speed 9 and a delta of 0.05, the fade grows by 0.45 per update
                // and reaches 1 on the third update.
                this.FadeInAmount
                    += this.FadeSpeed
                     * World.Instance.GetGameDeltaTime(false);
                if (this.FadeInAmount > 1f) {
                    this.FadeInAmount = 1f;
                }
            }
        }
    }

    public static void Initialize() {
        for (NonWindowFadeDisplayType type
             = NonWindowFadeDisplayType.MessageNPC;
            type < NonWindowFadeDisplayType.Length;
            type = type + 1) {
            NonWindowFadeDisplayTypeData data
                = new NonWindowFadeDisplayTypeData(type);
            NonWindowFadeDisplayTypeData.Lookup[(int)type] = data;
        }
    }

    public static void UpdateAllNonSim() {
        for (NonWindowFadeDisplayType type
             = NonWindowFadeDisplayType.MessageNPC;
            type < NonWindowFadeDisplayType.Length;
            type = type + 1) {
            NonWindowFadeDisplayTypeData data
                = NonWindowFadeDisplayTypeData.Lookup[(int)type];
            data.UpdateNonSim();
        }
    }

    public static void IncrementDrawCycle() {
        NonWindowFadeDisplayTypeData.LastFrameDrawCycle
            = NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle;
        NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle++;
        // For example, starting from 200, LastFrameDrawCycle becomes 200 and the counter wraps to
        // 0.
        if (NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle
            > 200) {
            NonWindowFadeDisplayTypeData.CurrentFrameDrawCycle = 0;
        }
    }
}
