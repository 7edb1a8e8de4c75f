/// <summary>
/// Pairs a version number with a download location string; Create fills both fields and returns the
/// struct.
/// </summary>
public struct VersionData {
    public int VersionNumber;
    public string DownloadLocation;

    public static VersionData Create(int VersionNumber,
                                     string DownloadLocation) {
        VersionData result;
        result.VersionNumber = VersionNumber;
        result.DownloadLocation = DownloadLocation;
        return result;
    }
}
