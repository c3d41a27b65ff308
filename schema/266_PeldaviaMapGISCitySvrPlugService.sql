-- 324's preset pipe statistics (266's Report._GetPreinstallStatisticsResult), read from the newest batch (insertdate):
-- the count and length of the pipes of each feature class (PipeSum_SurveyInfo) and the classified statistics of a
-- field of a feature class (PipeSum_SubjectTbl: classifyval "key(数量:n,长度:l);...").
CREATE TABLE PipeSum_SurveyInfo (
    id int IDENTITY(1,1) PRIMARY KEY,
    fclsname nvarchar(100) NULL,
    cnt int NULL,
    pipelen float NULL,
    insertdate datetime NULL
)
GO
CREATE TABLE PipeSum_SubjectTbl (
    id int IDENTITY(1,1) PRIMARY KEY,
    fclsname nvarchar(100) NULL,
    fieldname nvarchar(100) NULL,
    STATISTICSTYPE int NULL,
    classifyval nvarchar(4000) NULL,
    insertdate datetime NULL
)
GO
