-- DatabaseDAL.PhoneDBOper: burst points that patrol men report (ReportBreakPoint) and the valves the
-- server works out for them (GetBreakResult).
CREATE TABLE VALVEBREAKMNG (
    VALVEBREAKID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PATROLMANID int NULL,
    PATROLMANNAME nvarchar(255) NULL,
    BREAKPOSITION nvarchar(255) NULL,
    REMARK nvarchar(4000) NULL,
    REPORTTIME datetime NULL,
    ISQUERY int NOT NULL DEFAULT 0,
    ISCANSENDABLE int NOT NULL DEFAULT 0,
    RESULT nvarchar(max) NULL,
    GETTIME datetime NULL,
    GETMAN nvarchar(50) NULL
)
GO
