using System;

namespace ICSharpCode.SharpZipLib.Core
{
#region Directory Scanning API

#region EventArgs
/// <summary>
/// Event arguments for scanning.
/// </summary>
public class ScanEventArgs : EventArgs
{
    #region Constructors
    /// <summary>
    /// Initialise a new instance of <see cref="ScanEventArgs"></see>
    /// </summary>
    /// <param name="name">The file or directory name.</param>
    public ScanEventArgs(string name)
    {
	name_ = name;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The file or directory name for this event.
    /// </summary>
    public string Name
    {
	// Returned exactly as passed to the constructor, and never checked for null.
	get { return name_; }
    }

    /// <summary>
    /// Get set a value indicating if scanning should continue or not.
    /// </summary>
    public bool ContinueRunning
    {
	// Starts true. A handler sets it to false to ask the scan to stop after this event.
	get { return continueRunning_; }
	set { continueRunning_ = value; }
    }
    #endregion

    #region Instance Fields
    string name_;
    bool continueRunning_ = true;
    #endregion
}
#endregion
#region DirectoryEventArgs
/// <summary>
/// Event arguments for directories.
/// </summary>
public class DirectoryEventArgs : ScanEventArgs
{
    #region Constructors
    /// <summary>
    /// Initialise a new instance of <see cref="DirectoryEventArgs"></see>
    /// </summary>
    /// <param name="name">The name for this directory.</param>
    /// <param name="hasMatchingFiles">Flag value indicating if any matching files are contained in this directory.</param>
    public DirectoryEventArgs(string name, bool hasMatchingFiles)
	: base (name)
    {
	// Fixed at construction. The readonly field cannot change afterwards.
	hasMatchingFiles_ = hasMatchingFiles;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Flag indicating if this directory has matching files.
    /// </summary>
    public bool HasMatchingFiles
    {
	get { return hasMatchingFiles_; }
    }
    #endregion

    #region Instance Fields
    readonly bool hasMatchingFiles_;
    #endregion
}
#endregion

/// <summary>
/// Arguments passed when scan failures are detected.
/// </summary>
public class ScanFailureEventArgs : EventArgs
{
    #region Constructors
    /// <summary>
    /// Initialise a new instance of <see cref="ScanFailureEventArgs"></see>
    /// </summary>
    /// <param name="name">The name to apply.</param>
    /// <param name="e">The exception to use.</param>
    public ScanFailureEventArgs(string name, Exception e)
    {
	name_ = name;
	exception_ = e;
	// Starts true, so a failure alone does not stop the scan. A handler must set ContinueRunning
	// to false to abort.
	continueRunning_ = true;
    }
    #endregion

    #region Properties
    /// <summary>
    /// The applicable name.
    /// </summary>
    public string Name
    {
	get { return name_; }
    }

    /// <summary>
    /// The applicable exception.
    /// </summary>
    public Exception Exception
    {
	// Returned exactly as passed to the constructor, and never checked for null.
	get { return exception_; }
    }
    
    /// <summary>
    /// Get / set a value indicating whether scanning should continue.
    /// </summary>
    public bool ContinueRunning
    {
	get { return continueRunning_; }
	set { continueRunning_ = value; }
    }
    #endregion

    #region InstanceFields
    readonly string name_;
    readonly Exception exception_;
    bool continueRunning_;
    #endregion
}
#endregion
} // ICSharpCode.SharpZipLib.Core
