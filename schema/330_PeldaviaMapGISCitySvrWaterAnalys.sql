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
