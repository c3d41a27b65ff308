namespace ICSharpCode.SharpZipLib.Zip
{
    /// <summary>
    /// Compression method.
    /// </summary>
    public enum CompressionMethod
    {
        /// <summary>
        /// The file is stored (no compression)
        /// </summary>
        Stored = 0,
        /// <summary>
        /// The file has been compressed using Deflate
        /// </summary>
        Deflated = 8,
        /// <summary>
        /// Deflate64(tm)
        /// </summary>
        Deflate64 = 9,
        /// <summary>
        /// The file has been compressed using BZip2
        /// </summary>
        BZip2 = 11,
        /// <summary>
        /// WinZip special for AES encryption, Now obsolete
        /// </summary>
        WinZipAES = 99
    }
}
