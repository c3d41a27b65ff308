namespace CityServer.Lawer.GISServerK9.supportClasses
{
    /// <summary>
    /// Query shape flags of the GIS server's requests (nGeomType), as
    /// GISServerK9ClientUtils.GeometryType2QueryType gives them.
    /// </summary>
    public enum QueryTypeFlag
    {
        AI_RECT_QUERY = 1,
        AI_CIRLE_QUERY = 2,
        AI_POLYGON_QUERY = 4,
        AI_POINT_QUERY = 8,
        AI_LINE_QUERY = 16
    }

    /// <summary>
    /// Statistics the GIS server computes over a field, named as the requests spell them.
    /// </summary>
    public enum StatisticType
    {
        count,
        sum,
        min,
        max,
        avg,
        stddev,
        var
    }

    /// <summary>
    /// How many '#' separators SocketOper2.Send skips before the payload it returns, per kind of
    /// reply: one (the PwReturn header) for data and for image replies alike.
    /// </summary>
    public static class GVPServiceCode
    {
        public const int SSSC_Default = 1;
        public const int SSSC_GetScenePic = 1;
        public const int SSSC_IncidentOperNew_export = 1;
    }
}
