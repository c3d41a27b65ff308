namespace ICSharpCode.SharpZipLib.Zip
{
    using System.IO;

    /// <summary>
    /// Defines a contract for dynamic data sources.
    /// </summary>
    public interface IDynamicDataSource
    {
        /// <summary>
        /// Get a <see cref="Stream"/> for the specified <see cref="ZipEntry"/>
        /// </summary>
        /// <param name="entry">The <see cref="ZipEntry"/> to return a <see cref="Stream"/> for.</param>
        /// <param name="name">The name, if any, passed from <see cref="ZipFile"/> to <see cref="ZipEntryFactory"/> for this entry.</param>
        /// <returns>Returns a <see cref="Stream"/> for the requested item or null if no instance is appropriate.</returns>
        Stream GetSource(ZipEntry entry, string name);
    }
}
