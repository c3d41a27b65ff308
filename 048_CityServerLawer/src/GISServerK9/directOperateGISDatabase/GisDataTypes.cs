namespace CityServer.Lawer.GISServerK9.directOperateGISDatabase
{
    // The class and table kinds that GisDataHelp.GetTableName takes, as its callers name them in
    // this namespace (048's GisDataHelp, 030's GP service). The GIS database's catalogs are those of
    // the simple feature classes (SFCLS), object classes (OCLS) and annotation classes (ANN), and a
    // class's tables its attribute table (MA) and its spatial index table (MF). The GP service's
    // pipe and line classes (Line, Pipeline, 管线) are simple feature classes, and the tables it
    // reads of them (Attribute, Health, 管长表) their attribute tables. 054's pipe statistics name a line class's
    // catalogue Catalog and its attribute table Line. 041's pipe change curve names a feature class 空间数据 and
    // the table it counts by its time field (an attribute) 系统表.
    public enum ClsType
    {
        SFCLS,
        OCLS,
        ANN,
        Line = SFCLS,
        MULTIPLE = SFCLS,
        Pipeline = SFCLS,
        管线 = SFCLS,
        Catalog = SFCLS,
        空间数据 = SFCLS
    }

    public enum TableType
    {
        MA,
        MF,
        Attribute = MA,
        USERDATA = MA,
        Health = MA,
        管长表 = MA,
        Line = MA,
        系统表 = MA
    }
}
