-- 330's water analysis (109's WaterAnalysis plug-in), the SCADA staging tables of scadaConnString
-- (WaterAnalysisDataSourceForStagingTables.xml): each site's latest value of each mark with its bounds, and the marks' history.
-- The users' water use is one table a year, WASTEWATER_<year> (用户号, 抄表日期, 用水量, 抄表员, 水表起度, 水表止度), made by the
-- billing system's sync, which no file holds; the service only reads them, so none is made here.
CREATE TABLE RealtimeScadaData (
    siteid nvarchar(50),
    areaname nvarchar(100),
    sitename nvarchar(100),
    sname nvarchar(50),
    checktime datetime,
    checkvalue float,
    minvalue float,
    maxvalue float,
    maxdifference float
);

CREATE TABLE historyscadadata (
    siteid nvarchar(50),
    sname nvarchar(50),
    checktime datetime,
    checkvalue float
);

-- 330 (through 109's WaterAnalysis plug-in): the meter states. The water users' columns that a meter's users' states
-- read (107's WATERUSERINFO), the billing system's arrears, one row a period owed (QFWater, through the linked server of
-- conf/Peldavia_MapGISCitySvr_WaterAnalysis/ywgw.xml; here in this database), and the blacklist ModifyUserState moves
-- a user's arrears to.
ALTER TABLE WATERUSERINFO ADD 立户日期 NVARCHAR(50), 固定电话 NVARCHAR(50), 用户状态 NVARCHAR(50), 用户类型 NVARCHAR(50), 用水性质 NVARCHAR(50),
    用水性质描述 NVARCHAR(100), 用水状态 NVARCHAR(50), 用水单价 NVARCHAR(50), 工程编号 NVARCHAR(50), 加压级数 NVARCHAR(50), 抄表本号 NVARCHAR(50),
    表身号 NVARCHAR(50), 水表口径 NVARCHAR(50), 装表位置 NVARCHAR(100), 水表厂家 NVARCHAR(100), 水表状态 NVARCHAR(50), 装表类型 NVARCHAR(50);
CREATE TABLE QFWater (Uid NVARCHAR(50), Fid NVARCHAR(50), User_ID NVARCHAR(50));
CREATE TABLE Blacklist (Uid NVARCHAR(50), Fid NVARCHAR(50), User_ID NVARCHAR(50));
