-- 116's design charts (RalveNia's DesignChart DAL, 283): a project's chart, its case of the flow 设计图审核 and the owner
-- (user ID) it goes to, the check's opinion and the chart put out.
CREATE TABLE DESIGNDCHARTINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(255) NULL,
    PROJECTNUM nvarchar(50) NULL,
    CASENUM nvarchar(50) NULL,
    DESIGNCHART nvarchar(500) NULL,
    DESIGNDATE nvarchar(50) NULL,
    DESIGNER nvarchar(50) NULL,
    OWNER nvarchar(50) NULL,
    DESIGNDEPT nvarchar(100) NULL,
    VERIFYIDEA nvarchar(2000) NULL,
    VERIFYUPLOAD nvarchar(500) NULL,
    OUTPUTCHARTDATE nvarchar(50) NULL,
    FINALDESIGNCHART nvarchar(500) NULL
)
GO
