-- 137's water cut-offs (its plug-in, 263's PipeApplication): the areas cut off (ISEXIT 0 once deleted) and the cut-offs reported on
-- them, by the users of FLOW_USERS.
CREATE TABLE CUTOFFWATER_AREA (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    AREANAME nvarchar(200) NULL,
    AREARANGE nvarchar(max) NULL,
    ISEXIT int NULL,
    AREATYPE nvarchar(50) NULL
)
GO
CREATE TABLE CUTOFFWATER_INFO (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    停水区域ID int NULL,
    停水提交人ID int NULL,
    提交时间 datetime NULL,
    停水时长 int NULL,
    预计停水时间 datetime NULL,
    预计完成时间 datetime NULL,
    停水备注 nvarchar(2000) NULL,
    现场维修人员 nvarchar(100) NULL,
    维修完成时间 datetime NULL
)
GO
