namespace CityServer.Lawer.GISServerK9.directOperateGISDatabase
{
    // The class and table kinds that GisDataHelp.GetTableName takes, as its callers name them in
    // this namespace (048's GisDataHelp, 030's GP service). The GIS database's catalogs are those of
    // the simple feature classes (SFCLS), object classes (OCLS) and annotation classes (ANN), and a
    // class's tables its attribute table (MA) and its spatial index table (MF); GetTableName finds
    // no table (null) for the other kinds.
    public enum ClsType
    {
        SFCLS,
        OCLS,
        ANN,
        Line,
        Pipeline,
        管线
    }

    public enum TableType
    {
        MA,
        MF,
        Attribute,
        Health,
        管长表
    }
}
