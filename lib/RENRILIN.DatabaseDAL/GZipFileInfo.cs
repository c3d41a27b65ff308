namespace RENRILIN.DatabaseDAL
{
    /// <summary>
    /// A file of a compression result (GZipResult.Files); nothing reads its members.
    /// </summary>
    public class GZipFileInfo
    {
    }
}
