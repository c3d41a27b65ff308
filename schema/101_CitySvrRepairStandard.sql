-- 101_CitySvrRepairStandard: the procedures and the view its lists read (no file holds them; written from
-- their names and callers), on the BRITENIX product's tables (the orders dispatched into the flow, those with a case) (schema/179_MapgisCityBRITENIXProduct.sql) and
-- the workflow's steps: the work orders at hand, done, received today and by source, time and tag; each
-- undertaker's count of orders at hand; the events valid and void, by source, time and tag, and a change of
-- an event's state.
CREATE VIEW CIV_VIEW_ALL_CASE AS
SELECT c.CASEID AS 工单ID, c.工单编号, c.CASENO, c.EVENTID, c.EVENTSOURCE, c.发生地址, c.反映类别, c.反映内容, c.接报时间, c.处理级别,
       f.处理状态, f.维修人员, f.维修人员部门, f.分派时间, f.修复时间
FROM CIV_GD_WX_CASELIST c LEFT JOIN CIV_GD_WX_FEEDBACK f ON f.CaseID = c.CASEID
WHERE c.EXIST = 1 AND c.CASENO IS NOT NULL AND c.CASENO <> ''
GO
CREATE PROCEDURE CIV_PROC_DOING_CASE @UserID int AS
SELECT c.CASEID AS 工单ID, c.工单编号, c.CASENO, c.EVENTSOURCE, c.发生地址, c.反映内容, c.接报时间, d.ID0, d.活动名称, d.承办人, d.承办时间, f.处理状态
FROM FLOWDOINGCASE d JOIN CIV_GD_WX_CASELIST c ON c.CASENO = d.案件编号 LEFT JOIN CIV_GD_WX_FEEDBACK f ON f.CaseID = c.CASEID
WHERE d.承办人ID = @UserID AND c.EXIST = 1
ORDER BY d.承办时间 DESC
GO
CREATE PROCEDURE CIV_PROC_TODAY_CASE_LIST @UserID int AS
SELECT c.CASEID AS 工单ID, c.工单编号, c.CASENO, c.EVENTSOURCE, c.发生地址, c.反映内容, c.接报时间, d.ID0, d.活动名称, d.承办人, d.承办时间, f.处理状态
FROM FLOWDOINGCASE d JOIN CIV_GD_WX_CASELIST c ON c.CASENO = d.案件编号 LEFT JOIN CIV_GD_WX_FEEDBACK f ON f.CaseID = c.CASEID
WHERE d.承办人ID = @UserID AND c.EXIST = 1 AND DATEDIFF(day, d.承办时间, GETDATE()) = 0
ORDER BY d.承办时间 DESC
GO
CREATE PROCEDURE CIV_PROC_DONE_CASE @UserID int AS
SELECT DISTINCT c.CASEID AS 工单ID, c.工单编号, c.CASENO, c.EVENTSOURCE, c.发生地址, c.反映内容, c.接报时间
FROM LANDFLOWGLOB l JOIN CIV_GD_WX_CASELIST c ON c.CASENO = l.案件编号
WHERE l.承办人ID = @UserID AND l.办结时间 IS NOT NULL AND c.EXIST = 1
GO
CREATE PROCEDURE CIV_PROC_DOING_CASE_NUM AS
SELECT d.承办人ID, d.承办人, COUNT(*) AS 在办数
FROM FLOWDOINGCASE d JOIN CIV_GD_WX_CASELIST c ON c.CASENO = d.案件编号
WHERE c.EXIST = 1
GROUP BY d.承办人ID, d.承办人
GO
CREATE PROCEDURE CIV_PROC_ALL_CASE @source nvarchar(50), @start nvarchar(50), @end nvarchar(50), @tag nvarchar(500) AS
SELECT * FROM CIV_VIEW_ALL_CASE
WHERE (@source IS NULL OR @source = '' OR EVENTSOURCE = @source)
  AND (@start IS NULL OR @start = '' OR 接报时间 >= @start)
  AND (@end IS NULL OR @end = '' OR 接报时间 <= @end)
  AND (@tag IS NULL OR @tag = '' OR 反映内容 LIKE '%' + @tag + '%' OR 发生地址 LIKE '%' + @tag + '%' OR 工单编号 LIKE '%' + @tag + '%')
ORDER BY 接报时间 DESC
GO
CREATE PROCEDURE CIV_PROC_VALID_EVENT AS
SELECT * FROM CIV_GD_PATROLEVENT WHERE (EXIST = 1 OR EXIST IS NULL) AND (EVENTSTATE IS NULL OR EVENTSTATE <> '无效') ORDER BY REPORTTIME DESC
GO
CREATE PROCEDURE CIV_PROC_INVALID_EVENT AS
SELECT * FROM CIV_GD_PATROLEVENT WHERE (EXIST = 1 OR EXIST IS NULL) AND EVENTSTATE = '无效' ORDER BY REPORTTIME DESC
GO
CREATE PROCEDURE CIV_PROC_SOURCE_EVENT @source nvarchar(50), @start nvarchar(50), @end nvarchar(50), @tag nvarchar(500) AS
SELECT * FROM CIV_GD_PATROLEVENT
WHERE (EXIST = 1 OR EXIST IS NULL)
  AND (@source IS NULL OR @source = '' OR EVENTSOURCE = @source)
  AND (@start IS NULL OR @start = '' OR REPORTTIME >= @start)
  AND (@end IS NULL OR @end = '' OR REPORTTIME <= @end)
  AND (@tag IS NULL OR @tag = '' OR DESCRIPTION LIKE '%' + @tag + '%' OR ADDRESS LIKE '%' + @tag + '%' OR EVENTCLASS LIKE '%' + @tag + '%')
ORDER BY REPORTTIME DESC
GO
CREATE PROCEDURE CIV_PROC_CHANGE_EVENT @Source nvarchar(50), @SID int, @State nvarchar(50) AS
UPDATE CIV_GD_PATROLEVENT SET EVENTSTATE = @State WHERE ID = @SID AND EVENTSOURCE = @Source
GO
