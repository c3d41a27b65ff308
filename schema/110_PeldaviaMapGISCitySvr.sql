-- 110's project plans (RalveNia's ProjectPlan DAL, 283): a plan, its kinds (SYSDATADICTIONARY node IDs) and, once registered, its case.
CREATE TABLE PROJECTPLAN (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PLANNAME nvarchar(255) NULL,
    PLANYEAR nvarchar(50) NULL,
    PROJECTADDRESS nvarchar(255) NULL,
    PLANDETAIL nvarchar(2000) NULL,
    BIGTYPE nvarchar(50) NULL,
    SMALLTYPE nvarchar(50) NULL,
    PIPEDIAMETER nvarchar(50) NULL,
    PIPELENGTH nvarchar(50) NULL,
    COST nvarchar(50) NULL,
    REMARK nvarchar(2000) NULL,
    MOVELOG nvarchar(50) NULL,
    GEOID nvarchar(50) NULL,
    CURRENTSTATE nvarchar(50) NULL,
    CASENUM nvarchar(50) NULL
)
GO
