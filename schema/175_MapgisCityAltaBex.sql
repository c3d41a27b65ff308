-- 175 MapgisCity_AltaBex (EventManagerREST) and the data layer it hands on to (225's EventManage): the repair
-- cases of the hotline and field events, their feedback from the site, delays, the devices linked to them.
-- The cases are 179's CIV_GD_WX_CASELIST (schema/179_MapgisCityBRITENIXProduct.sql), with the columns this service reads.

-- The hotline's events (EventState: the node of 未处理 and the other states in SYSDATADICTIONARY).
CREATE TABLE CIV_GD_HOTLINEEVENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    EventState int,
    EventType nvarchar(50),
    事件类型 nvarchar(50),
    上报时间 datetime,
    客户编号 nvarchar(50),
    联系电话 nvarchar(50),
    客户名称 nvarchar(100),
    客户地址 nvarchar(200),
    信息类型 nvarchar(50),
    发送部门 nvarchar(50),
    事项内容 nvarchar(1000)
);

-- The field (patrol) events waiting to be made cases are 079's CIV_GD_PATROLEVENT (with the columns this service reads).

-- A case's delays are 179's CIV_GD_CASEDELAY (DelayCaseNo: the case of the delay flow that approves it).

-- The site's feedback of a pipe repair (GW) and of a meter repair (SB).
CREATE TABLE CIV_GD_WX_GW_FEEDBACK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50),
    到场时间 datetime,
    结束时间 datetime,
    维修员 nvarchar(50),
    具体原因 nvarchar(500),
    维修方法 nvarchar(500),
    材质类型 nvarchar(50),
    服务内容 nvarchar(500),
    是否有材料 nvarchar(10),
    主管规格 int,
    关联状态 nvarchar(10)
);

CREATE TABLE CIV_GD_WX_SB_FEEDBACK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50),
    到场时间 datetime,
    结束时间 datetime,
    维修员 nvarchar(50),
    具体原因 nvarchar(500),
    维修方法 nvarchar(500),
    材质类型 nvarchar(50),
    服务内容 nvarchar(500),
    处理结果 nvarchar(500),
    原表底数 float,
    水表口径 int,
    新表底数 float,
    新表编号 nvarchar(50),
    封铅号 nvarchar(50),
    损坏部位 nvarchar(100),
    是否有材料 nvarchar(10),
    主管规格 int
);

-- The GIS device a case is linked to (one a case) and how often it was repaired.
CREATE TABLE CIV_WX_GD_GISRECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Guid nvarchar(50),
    caseno nvarchar(50),
    图层名称 nvarchar(50),
    维修次数 int,
    审核人 nvarchar(50),
    审核人ID nvarchar(50),
    备注 nvarchar(500),
    挂接时间 datetime,
    position nvarchar(200)
);

-- The billing system's customers (QueryCustomerByNo, on the YingYeString connection).
CREATE TABLE yhjbxx (
    yhbh nvarchar(50) PRIMARY KEY,
    yhmc nvarchar(100),
    yhdz nvarchar(200),
    yhsj nvarchar(50),
    chmc nvarchar(50)
);

-- The GIS database's fields of each class (MapGisDBOper: TableName MA<FCLSID>, CLSID the class; a field whose EdtEnable has
-- bit 8 is not shown), beside its catalog of classes (059's MPDB_FCLS).
CREATE TABLE MPDB_FLDINF (
    CLSID int,
    TableName nvarchar(50),
    FldName nvarchar(50),
    AliasName nvarchar(50),
    EdtEnable int
);
