-- 313's map service (through 258's Map plug-in): the layers of a map that each user may see (GetMapInfo with a user id).
CREATE TABLE userlayerpurview (
    ID INT IDENTITY(1,1) PRIMARY KEY,
    用户ID NVARCHAR(50) NOT NULL,
    地图名称 NVARCHAR(100) NOT NULL,
    图层名称 NVARCHAR(100) NOT NULL
)
GO
