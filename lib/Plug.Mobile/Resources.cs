namespace Plug.Mobile.Properties
{
    /// <summary>
    /// 259's resources, which the part does not hold: the queries of its Jinan maintenance lists (Patch_JN's
    /// GetMaintainInfo adds " WHERE" and its conditions), the orders of the fix and hidden leak tables.
    /// </summary>
    internal static class Resources
    {
        internal static string JINANFIXINFOSQL
        {
            get { return "SELECT * FROM JINANFIXINFO"; }
        }

        internal static string JINANANLOUINFOSQL
        {
            get { return "SELECT * FROM JINANANLOUINFO"; }
        }
    }
}
