-- 133's leak evacuation plans (its plug-in, 256's Leak_SX): the plans with their areas and key points, the tasks made of them with
-- their sub-plans, the sub-plans' areas and the tasks' key points. GetLeakTaskInfo reads a task's name and its maker from the task.
CREATE TABLE SX_LEAK_PLAN (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL,
    Position nvarchar(500) NULL,
    UserName nvarchar(50) NULL,
    UserID nvarchar(50) NULL,
    CreateTime datetime NULL,
    PlanType int NULL,
    ISEXIST int NULL
)
GO
CREATE TABLE SX_LEAK_PLAN_REG_LINE (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PlanID int NULL,
    AreaType int NULL,
    AreaRange nvarchar(max) NULL,
    Color nvarchar(50) NULL
)
GO
CREATE TABLE SX_LEAK_PLAN_KEYPOINT (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PlanID int NULL,
    Position nvarchar(200) NULL,
    Remark nvarchar(500) NULL
)
GO
CREATE TABLE SX_LEAK_TASK (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    Name nvarchar(200) NULL,
    CaseNo nvarchar(50) NULL,
    Depart nvarchar(100) NULL,
    UserName nvarchar(50) NULL,
    UserID nvarchar(50) NULL,
    StartTime datetime NULL,
    EndTime datetime NULL,
    ArriveSum int NULL,
    TotalSum int NULL
)
GO
CREATE TABLE SX_LEAK_TASK_POINT (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TaskID int NULL,
    Position nvarchar(200) NULL,
    IsArrive nvarchar(10) NULL,
    ArriveMan nvarchar(50) NULL,
    ArriveTime nvarchar(50) NULL,
    Remark nvarchar(500) NULL
)
GO
CREATE TABLE SX_LEAK_PLAN_SUB (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    TaskID int NULL,
    Name nvarchar(200) NULL,
    Position nvarchar(500) NULL,
    UserName nvarchar(50) NULL,
    UserID nvarchar(50) NULL,
    CreateTime datetime NULL,
    Advise1 nvarchar(2000) NULL
)
GO
CREATE TABLE SX_LEAK_PLAN_REG_LINE_SUB (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    PlanID int NULL,
    AreaType int NULL,
    AreaRange nvarchar(max) NULL,
    Color nvarchar(50) NULL
)
GO
