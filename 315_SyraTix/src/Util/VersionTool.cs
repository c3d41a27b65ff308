namespace SyraTix.Util
{
    /// <summary>
    /// What differs between versions of the patrol database.
    /// </summary>
    public static class VersionTool
    {
        /// <summary>
        /// The source that the files of patrol events are kept under in CIV_XJ_FILEINFO (FILESRC),
        /// as the event report and the patrol service read them: cityweb_eventinfo.
        /// </summary>
        public static string FileSrc()
        {
            return "cityweb_eventinfo";
        }
    }
}
