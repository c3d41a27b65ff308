namespace ICSharpCode.SharpZipLib.Zip
{
    using System.IO;

    /// <summary>
    /// Defines a contract for static data sources.
    /// </summary>
    public interface IStaticDataSource
    {
        /// <summary>
        /// Get the <see cref="Stream"/> holding the source data.
        /// </summary>
        /// <returns>The source data stream.</returns>
        Stream GetSource();
    }
}
