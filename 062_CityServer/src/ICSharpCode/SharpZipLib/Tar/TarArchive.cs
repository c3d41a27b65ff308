namespace ICSharpCode.SharpZipLib.Tar
{
    /// <summary>
    /// The delegate to be invoked during progress when reading or writing archives.
    /// </summary>
    /// <param name="archive">The archive raising the event.</param>
    /// <param name="entry">The entry.</param>
    /// <param name="message">A message for the entry.</param>
    public delegate void ProgressMessageHandler(TarArchive archive, TarEntry entry, string message);
}
