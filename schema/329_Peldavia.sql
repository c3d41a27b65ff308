-- 329's patrol trace maintenance (MobileTrace): the patrol tasks (CIV_PATROL_TASK) and the points each task must
-- reach (CIV_PATROL_TASK_POINT), with the columns the patrol plans write them with (their inserts elsewhere in the
-- tree) and those the trace routines read and set, as 062's case manager expects them (TaskState, the points'
-- Radius and index). The patrol history and positions are 315's (315_SyraTix.sql).
CREATE TABLE CIV_PATROL_TASK (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PlanID int NULL,
    Type nvarchar(50) NULL,
    Name nvarchar(200) NULL,
    CycleID int NULL,
    CycleName nvarchar(50) NULL,
    AreaID int NULL,
    FilterID int NULL,
    FilterName nvarchar(200) NULL,
    TolenceTime nvarchar(50) NULL,
    Travel nvarchar(50) NULL,
    StartTime datetime NULL,
    EndTime datetime NULL,
    CheckState nvarchar(50) NULL,
    CheckID int NULL,
    UserIDs nvarchar(500) NULL,
    UserNames nvarchar(500) NULL,
    IsSend int NULL,
    IsFinish int NULL,
    ArriveSum int NULL,
    FeedbackSum int NULL,
    PipeLenth float NULL,
    TotalSum int NULL,
    TotalLenth float NULL,
    TotalFBSum int NULL,
    CreateTime datetime NULL,
    Creator nvarchar(50) NULL,
    Station nvarchar(200) NULL,
    Description nvarchar(500) NULL,
    IsExist int NULL,
    TaskState varchar(100) NULL,
    Condition nvarchar(2000) NULL,
    -- 181's patrol standard: the task's code and patrol type, its sending for examination and the examination.
    Code nvarchar(50) NULL,
    PatrolType nvarchar(50) NULL,
    senderID nvarchar(50) NULL,
    senderName nvarchar(50) NULL,
    SendTime datetime NULL,
    SendRemark nvarchar(500) NULL,
    ExaminerID nvarchar(50) NULL,
    ExaminerName nvarchar(50) NULL,
    ExamineTime datetime NULL,
    ExamineRemark nvarchar(500) NULL
)
GO
CREATE TABLE CIV_PATROL_TASK_POINT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    Type int NULL,
    TaskID int NULL,
    LayerName nvarchar(200) NULL,
    FieldName nvarchar(100) NULL,
    FieldValue nvarchar(200) NULL,
    Position nvarchar(100) NULL,
    Geom nvarchar(max) NULL,
    Lenth float NULL,
    IsArrive int NULL,
    ArriveMan int NULL,
    ArriveTime datetime NULL,
    IsFeedback int NULL,
    FeedbackID int NULL,
    GisLayer nvarchar(200) NULL,
    Remark nvarchar(500) NULL,
    Radius int NULL,
    -- 181's patrol standard: who fed the point back and when, the point's class and its check.
    FeedbackMan int NULL,
    FeedbackTime datetime NULL,
    Class nvarchar(100) NULL,
    IsCheck int NULL,
    Remark1 nvarchar(500) NULL
)
GO
-- The index by task that 062's case manager looks for on the points (its check of the patrol tables).
CREATE INDEX TaskID ON CIV_PATROL_TASK_POINT (TaskID)
GO
