namespace CityServer.Lawer.GISServerK9.ClipOutOperTable
{
    /// <summary>
    /// The shape of a clip-out area (PwOutPutOpr.rType): a rectangle (1) or a polygon (4), as the
    /// clip-out request reads them.
    /// </summary>
    public enum OGC_SHAPETYPE
    {
        rectangle = 1,
        polygon = 4
    }

    /// <summary>
    /// The file kind of a clip-out (PwOutPutOpr.outType): a CAD drawing or a MapGIS data set.
    /// </summary>
    public enum CLIP_EXPORT_TYPE
    {
        CAD_NORMAL = 0,
        MAPGIS_EXPORT = 1
    }
}
