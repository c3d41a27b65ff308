namespace ICSharpCode.SharpZipLib.Zip
{
    using System.IO;

    /// <summary>
    /// IArchiveStorage defines the contract required by ZipFile to update 
    /// the zip data in a storage independent way.
    /// </summary>
    public interface IArchiveStorage
    {
        /// <summary>
        /// Gets a temporary output <see cref="Stream"/> for performing updates on.
        /// </summary>
        /// <returns>The temporary output stream.</returns>
        Stream GetTemporaryOutput();

        /// <summary>
        /// Converts the temporary <see cref="Stream"/> to its final form.
        /// </summary>
        /// <returns>A <see cref="Stream"/> that can be used to read
        /// the final storage for the archive.</returns>
        Stream ConvertTemporaryToFinal();

        /// <summary>
        /// Make a temporary copy of the original stream.
        /// </summary>
        /// <param name="stream">The <see cref="Stream">stream</see> to copy.</param>
        /// <returns>A temporary output <see cref="Stream"/> that is a copy of the input.</returns>
        Stream MakeTemporaryCopy(Stream stream);

        /// <summary>
        /// Return a stream suitable for performing direct updates on the original source.
        /// </summary>
        /// <param name="stream">The original source stream</param>
        /// <returns>A stream suitable for direct updating.</returns>
        /// <remarks>If this is not possible a temporary stream will be created and returned.</remarks>
        Stream OpenForDirectUpdate(Stream stream);

        /// <summary>
        /// Disposes the storage.
        /// </summary>
        /// <remarks>This method is always called to allow the implementation to free
        /// any resources if necessary.</remarks>
        void Dispose();

        /// <summary>
        /// Gets a value indicating how updates to archives should be performed.
        /// </summary>
        FileUpdateMode UpdateMode { get; }
    }
}
