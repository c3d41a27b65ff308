-- 061's offline edit tasks: each task's case (CASEID, the workflow's 案件编号), its project GUID, its
-- area (DOTS: the ring's points as x,y pairs of 8-byte doubles) and its district.
CREATE TABLE CIV_TASK_INFO (
    CASEID nvarchar(50),
    PRJGUID nvarchar(50),
    DOTS image,
    QUYU nvarchar(100)
);
