/// <summary>
/// Event handler signatures for progress, directory and file scan notifications.
/// </summary>
public delegate void ProgressHandler(object sender, ProgressEventArgs e);

public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);

public delegate void ProcessFileHandler(object sender, ScanEventArgs e);
