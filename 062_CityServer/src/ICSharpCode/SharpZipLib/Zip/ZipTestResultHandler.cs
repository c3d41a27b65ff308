namespace ICSharpCode.SharpZipLib.Zip
{
    using System;

    /// <summary>
    /// Delegate invoked during <see cref="ZipFile.TestArchive(bool, TestStrategy, ZipTestResultHandler)">testing archive integrity</see> 
    /// to give the status, and optionally an error message for specific stages.
    /// </summary>
    public delegate void ZipTestResultHandler(TestStatus status, string message);

    /// <summary>
    /// The operation in progress reported by a <see cref="ZipTestResultHandler">ZipTestResultHandler</see> during testing.
    /// </summary>
    /// <seealso cref="ZipFile.TestArchive(bool, TestStrategy, ZipTestResultHandler)">TestArchive</seealso>
    public enum TestOperation
    {
        /// <summary>
        /// Setting up testing.
        /// </summary>
        Initialising,

        /// <summary>
        /// Testing an individual entries header
        /// </summary>
        EntryHeader,

        /// <summary>
        /// Testing an individual entries data
        /// </summary>
        EntryData,

        /// <summary>
        /// Testing an individual entry has completed.
        /// </summary>
        EntryComplete,

        /// <summary>
        /// Running miscellaneous tests
        /// </summary>
        MiscellaneousTests,

        /// <summary>
        /// Testing is complete
        /// </summary>
        Complete,
    }

    /// <summary>
    /// How far testing of an archive goes once an error is met.
    /// </summary>
    public enum TestStrategy
    {
        /// <summary>
        /// Stop at the first error found.
        /// </summary>
        FindFirstError,

        /// <summary>
        /// Carry on and report every error found.
        /// </summary>
        FindAllErrors,
    }

    /// <summary>
    /// This interface is internal, so only code in this assembly can implement or call it.
    /// </summary>
    internal interface ITaggedDataFactory
    {
        /// <summary>
        /// Builds tagged data from a 16-bit tag and count bytes of data starting at offset. For
        /// example, offset 4 with count 6 covers data[4] through data[9].
        /// </summary>
        ITaggedData Create(short tag, byte[] data, int offset, int count);
    }

    /// <summary>
    /// Determines how Zip64 extensions are used for a <see cref="ZipEntry"/>.
    /// </summary>
    public enum UseZip64
    {
        /// <summary>
        /// Zip64 will not be forced on entries during processing.
        /// </summary>
        /// <remarks>An entry can have this overridden if required <see cref="ZipEntry.ForceZip64"></see></remarks>
        Off,

        /// <summary>
        /// Zip64 should always be used.
        /// </summary>
        On,

        /// <summary>
        /// #ZipLib will determine use based on entry values when added to archive.
        /// </summary>
        Dynamic,
    }
}
