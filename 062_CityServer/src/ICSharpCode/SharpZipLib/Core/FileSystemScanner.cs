namespace ICSharpCode.SharpZipLib.Core
{
    using System;

    /// <summary>
    /// Delegate invoked when a file has been found.
    /// </summary>
    /// <param name="sender">The <see cref="object">source</see> of the event</param>
    /// <param name="e">The event arguments.</param>
    public delegate void ProcessFileHandler(object sender, ScanEventArgs e);

    /// <summary>
    /// Delegate invoked when a directory failure is detected.
    /// </summary>
    /// <param name="sender">The <see cref="object">source</see> of the event</param>
    /// <param name="e">The event arguments.</param>
    public delegate void DirectoryFailureHandler(object sender, ScanFailureEventArgs e);

    /// <summary>
    /// Delegate invoked when a directory has been found
    /// </summary>
    /// <param name="sender">The <see cref="object">source</see> of the event</param>
    /// <param name="e">The event arguments.</param>
    public delegate void ProcessDirectoryHandler(object sender, DirectoryEventArgs e);

    /// <summary>
    /// Delegate invoked when a file failure is detected.
    /// </summary>
    /// <param name="sender">The <see cref="object">source</see> of the event</param>
    /// <param name="e">The event arguments.</param>
    public delegate void FileFailureHandler(object sender, ScanFailureEventArgs e);

    /// <summary>
    /// Delegate invoked when a complete file has been found.
    /// </summary>
    /// <param name="sender">The <see cref="object">source</see> of the event</param>
    /// <param name="e">The event arguments.</param>
    public delegate void CompletedFileHandler(object sender, ScanEventArgs e);
}
