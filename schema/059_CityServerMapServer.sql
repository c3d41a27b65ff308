-- 059_CityServerMapServer (CityServer.MapServer), on the gdb connection (ConfCenter/default/ConnectionString.xml, here this database):
-- the GIS database's catalog of feature classes, whose data stand in tables MA<FCLSID> (the pipe statistics read
-- them; Query3DFlowInfo reads each class's model colour "type|r,g,b"); and, on the main connection, the damage points.
CREATE TABLE MPDB_FCLS (
    FCLSID int PRIMARY KEY,
    Name nvarchar(100),
    模型颜色 nvarchar(100)
);

CREATE TABLE DamagePoint (
    损坏位置 nvarchar(200)
);
