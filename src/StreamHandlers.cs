/// <summary>
/// Event handler signatures for scan failures on directories or files, and for completed files.
/// </summary>
public delegate void DirectoryFailureHandler( object sender, ScanFailureEventArgs e );

public delegate void FileFailureHandler( object sender, ScanFailureEventArgs e );

public delegate void CompletedFileHandler( object sender, ScanEventArgs e );
