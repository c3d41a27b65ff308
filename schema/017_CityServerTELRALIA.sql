-- 017's repair materials (rest/services/telralia.svc): the material library (维修_材料库: type, name, spec and unit)
-- and the materials a case used (维修_工单材料使用表). Its district metered areas are 019's tables, its cases 302's.
CREATE TABLE 维修_材料库 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    材料类型 nvarchar(100),
    材料名称 nvarchar(100),
    材料规格 nvarchar(100),
    单位 nvarchar(20),
    是否删除 int
);

CREATE TABLE 维修_工单材料使用表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    数量 nvarchar(20),
    操作人 nvarchar(50),
    操作时间 datetime,
    材料类型 nvarchar(100),
    材料名称 nvarchar(100),
    材料规格 nvarchar(100),
    单位 nvarchar(20),
    是否删除 int
);
