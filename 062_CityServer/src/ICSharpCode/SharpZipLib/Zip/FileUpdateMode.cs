namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Defines how updates to an archive are applied.
    /// </summary>
    public enum FileUpdateMode
    {
        /// <summary>
        /// Apply updates to a temporary copy, keeping the original intact until done.
        /// </summary>
        Safe,
        /// <summary>
        /// Apply updates to the archive directly.
        /// </summary>
        Direct
    }
}
