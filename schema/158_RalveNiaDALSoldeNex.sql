-- Tables of the meter and pipeline projects' data layer (the RalveNia.DAL.SoldeNex classes that 224's factory makes, 158's and
-- those written in lib/) that the jobs of 220's and 157's BLLs read and write, with the columns their SQL and models name.
CREATE TABLE CIV_GLGD_PIPELINEPRO_MAIN (
    PROJECTID int IDENTITY(1,1) PRIMARY KEY,
    CASENO nvarchar(50) NULL,
    PROJECTNAME nvarchar(255) NULL,
    PROJECTADDRESS nvarchar(255) NULL,
    PROJECTTYPE nvarchar(50) NULL,
    PROJECTCLASS nvarchar(50) NULL,
    FUNDSOURCE nvarchar(100) NULL,
    PROJECTBUDGET nvarchar(50) NULL,
    FUNDDETAIL nvarchar(500) NULL,
    PROJECTNO nvarchar(50) NULL,
    YEARPLAN nvarchar(50) NULL,
    PROJECTMAN nvarchar(50) NULL,
    PLANSTARTTIME nvarchar(50) NULL,
    PLANENDTIME nvarchar(50) NULL,
    APPROVALTIME nvarchar(50) NULL,
    APPROVALMAN nvarchar(50) NULL,
    APPROVALMANID nvarchar(50) NULL,
    PROJECTSTATE nvarchar(50) NULL,
    PROJECTCONTENT nvarchar(2000) NULL,
    PROJECTAREA nvarchar(100) NULL,
    GEOMID int NULL,
    EXIST int NULL
);
