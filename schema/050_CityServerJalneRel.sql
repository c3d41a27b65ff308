-- Tables of 050_CityServerJalneRel (CityServer.JalneRel): the points of a patrol plan (their layer, field value,
-- position "x,y" and place; 是否选中, which the export adds when missing), and the case manager's deadline records
-- (工单时限记录表: a work order's rule of 工单时限规则配置表, its start, expected and actual finish and whether it is
-- still open, 现状标志 1), which the overdue box reads.
CREATE TABLE CIV_PATROL_PLAN_POINT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanId int,
    LayerName nvarchar(200),
    FieldName nvarchar(100),
    FieldValue nvarchar(200),
    Position nvarchar(100),
    Remark nvarchar(500),
    -- 181's task making reads the point's GIS layer.
    GisLayer nvarchar(200)
);

CREATE TABLE 工单时限记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    规则ID int,
    开始时间 datetime,
    预计完成时间 datetime,
    实际完成时间 datetime,
    现状标志 int,
    -- 032's overdue counts filter the records by their report time
    上报时间 datetime
);
