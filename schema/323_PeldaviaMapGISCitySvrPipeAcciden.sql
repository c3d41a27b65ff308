-- 323's pipe accident results sent for the pressure office (sendAccidentResult) and read back by the time they came
-- (queryAccidentResult): each an AccResult as JSON (RESULT), with its name and its task's description.
CREATE TABLE PIPEACCIDENT_RESULT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    RESULTNAME nvarchar(200) NULL,
    SENDTIME datetime NULL,
    RESULT nvarchar(max) NULL,
    SENDTEXT nvarchar(max) NULL
)
GO
