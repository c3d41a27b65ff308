namespace ICSharpCode.SharpZipLib.Zip.Compression
{
    /// <summary>
    /// The strategies that can be used to compress data
    /// </summary>
    public enum DeflateStrategy
    {
        /// <summary>
        /// The default strategy
        /// </summary>
        Default = 0,

        /// <summary>
        /// This strategy will only allow longer string repetitions using
        /// a Huffman tree for the remaining alphabet.
        /// </summary>
        Filtered = 1,

        /// <summary>
        /// This strategy will not look for string repetitions at all and
        /// only encode with a Huffman tree.
        /// </summary>
        HuffmanOnly = 2,
    }
}
