namespace ICSharpCode.SharpZipLib.Core
{
    using System;

    /// <summary>
    /// Delegate invoked to report progress.
    /// </summary>
    /// <param name="sender">The source of the event</param>
    /// <param name="e">The <see cref="ProgressEventArgs"/> containing event data.</param>
    public delegate void ProgressHandler(object sender, ProgressEventArgs e);
}
