-- Tables of 062's OMS service (rest/services/OMS.svc) that its WebGIS and Web4 operations (W_, W4_,
-- W5_, Web4) use beside 048's SYSMENUTREE, SYSPURVIEW, FLOW_GROUPS and 062_CityServer_LUPT.sql's
-- LayerRole_Info and LayerRole_User_LayerRole.

-- The WebGIS sub-systems' roles and the menus (config.xml widget IDs) granted them.
CREATE TABLE CIVROLEMENU (
    角色ID int,
    菜单ID int
);

-- The layers of the map services that a WebGIS layer role holds.
CREATE TABLE LayerRole_Role_Layer (
    LayerRoleID int,
    MapServerName nvarchar(50),
    LayerName nvarchar(50)
);

-- The Web4 client's UI resources (SYSMENUTREE nodes of PARENTID -2): their place.
ALTER TABLE [SYSMENUTREE] ADD [LEFT] INT NULL;
ALTER TABLE [SYSMENUTREE] ADD [TOP] INT NULL;
ALTER TABLE [SYSMENUTREE] ADD [RIGHT] INT NULL;
ALTER TABLE [SYSMENUTREE] ADD [BOTTOM] INT NULL;
