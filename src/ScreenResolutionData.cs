/*
 * Builds a deduplicated, sorted list of screen resolutions, each keyed by "WxH" text. Initialize
 * runs once. It first takes the sizes Screen.resolutions reports, then adds the fixed
 * DefinedResolutions table, skipping any size outside 300 to 1920 wide or 300 to 1200 high and any
 * size already present. Entries from the screen are marked supported and their Name gets a
 * trailing " *", so a size that appears in both sources keeps the marked entry. List and
 * Dictionary hold the same objects, and List ends up ordered by pixel count.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenResolutionData {
    /// <summary>
    /// Both width and height must be at least this value.
    /// </summary>
    public const int MIN_SIZE = 300;
    /// <summary>
    /// Upper bound on height, applied by both loops in Initialize.
    /// </summary>
    public const int MAX_HEIGHT_UNLESS_BORDERLESS = 1200;
    public const int MAX_WIDTH = 1920;

    public int Width;
    public int Height;
    public int TotalPixels;
    public bool IsDefinitelySupported;

    public string Name = string.Empty;
    public string Key = string.Empty;

    public ScreenResolutionData(int Width, int Height,
                                bool IsDefinitelySupported) {
        this.Width = Width;
        this.Height = Height;
        // The product of width and height is the primary sort key; for example, 1280x600 gives
        // 768000.
        this.TotalPixels = this.Width * this.Height;
        this.IsDefinitelySupported = IsDefinitelySupported;

        this.Key = this.Width + "x" + this.Height;
        // For example, 1024x768 from the screen list is named "1024x768 *", while the same size
        // from the fixed table is named just "1024x768".
        this.Name = Key + (this.IsDefinitelySupported ? " *" : string.Empty);
    }

    /// <summary>
    /// Filled only by Initialize and left in the order set by SortListOfResolutions.
    /// </summary>
    public static List<ScreenResolutionData> List
        = new List<ScreenResolutionData>();

    public static Dictionary<string, ScreenResolutionData> Dictionary
        = new Dictionary<string, ScreenResolutionData>();

    public static ScreenResolutionData BestMatchingAvailableNativeResolution
        = null;

    /// <summary>
    /// Makes repeated calls to Initialize do nothing, so entries are never added twice.
    /// </summary>
    private static bool HasInitialized = false;

    public static int[][] DefinedResolutions = new int[][] {
                                                               new[] {
                                                                         800,
                                                                         600
                                                                     },
                                                               new[] {
                                                                         1024,
                                                                         600
                                                                     },
                                                               new[] {
                                                                         1024,
                                                                         768
                                                                     },
                                                               new[] {
                                                                         1280,
                                                                         600
                                                                     },
                                                               new[] {
                                                                         1280,
                                                                         720
                                                                     },
                                                               new[] {
                                                                         1280,
                                                                         768
                                                                     },
                                                               new[] {
                                                                         1280,
                                                                         960
                                                                     },
                                                               new[] {
                                                                         1280,
                                                                         1024
                                                                     },
                                                               new[] {
                                                                         1400,
                                                                         1050
                                                                     },
                                                               new[] {
                                                                         1680,
                                                                         1050
                                                                     }
                                                           };

    public static void Initialize() {
        if (ScreenResolutionData.HasInitialized) {
            return;
        }

        ScreenResolutionData.HasInitialized = true;

        {
            ScreenResolutionData data;

            // Screen.resolutions can list the same size at several refresh rates; the key check
            // below keeps only the first.
            foreach (Resolution resolution in Screen.resolutions) {
                if (resolution.height < MIN_SIZE
                    || resolution.width < MIN_SIZE)

                {
                    continue;
                }

                if (resolution.height > MAX_HEIGHT_UNLESS_BORDERLESS
                    || resolution.width > MAX_WIDTH)

                {
                    continue;
                }

                data = new ScreenResolutionData(resolution.width,
                                                resolution.height,
                                                true);
                // Duplicates are skipped before Dictionary.Add, which would throw on an existing
                // key.
                if (Dictionary.ContainsKey(data.Key)) {
                    continue;
                }

                Dictionary.Add(data.Key, data);
                List.Add(data);
            }
        }

        // Each pair is width then height, so rez[0] is the width and rez[1] the height.
        foreach (int[] rez in DefinedResolutions) {
            if (rez[1] < MIN_SIZE || rez[0] < MIN_SIZE) {
                continue;
            }

            if (rez[1] > MAX_HEIGHT_UNLESS_BORDERLESS || rez[0] > MAX_WIDTH) {
                continue;
            }

            ScreenResolutionData data
                = new ScreenResolutionData(rez[0], rez[1], false);
            if (Dictionary.ContainsKey(data.Key)) {
                continue;
            }

            Dictionary.Add(data.Key, data);
            List.Add(data);
        }

        // Sorting happens after both sources are merged, so supported and fixed entries interleave
        // by size.
        ScreenResolutionData.SortListOfResolutions(ScreenResolutionData.List);
    }

    private static void SortListOfResolutions(
        List<ScreenResolutionData> ListToSort) {
        // Orders by total pixels, then height, then width. For example, 1280x600 (768000) comes
        // before 1024x768 (786432), and at equal pixel counts the shorter height comes first.
        ListToSort.Sort((s1, s2) => {
                            int res = s1.TotalPixels.CompareTo(s2.TotalPixels);
                            if (res != 0) {
                                return res;
                            }

                            res = s1.Height.CompareTo(s2.Height);
                            if (res != 0) {
                                return res;
                            }

                            res = s1.Width.CompareTo(s2.Width);
                            return res;
                        });
    }
}
