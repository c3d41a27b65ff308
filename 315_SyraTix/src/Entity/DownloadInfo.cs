namespace SyraTix.Entity
{
    /// <summary>
    /// A map file that the mobile client downloads (BufFile/Mobile/Map/&lt;layer&gt;.zip): its address
    /// under Mobile/, title, type and description from the map configuration's layer, and the file's
    /// name, size and last change (milliseconds since 1970-01-01 08:00).
    /// </summary>
    public class DownloadInfo
    {
        public string Uri { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        public long TotalBytes { get; set; }
        public long LastMod { get; set; }
    }
}
