-- 126's engineering project management (its plug-in, 265's ProjectMng): the projects reported on the pipe network. GetProjectList
-- reads the columns by their place, ID first, in this order.
CREATE TABLE ProjectMng (
    ID int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    SendPersonName nvarchar(50) NULL,
    SendPersonTel nvarchar(50) NULL,
    Datetime nvarchar(50) NULL,
    ProjectNo nvarchar(50) NULL,
    ProjectName nvarchar(200) NULL,
    ProjectState nvarchar(50) NULL,
    ProjectInfor nvarchar(2000) NULL,
    ProjectNote nvarchar(2000) NULL,
    UpLoadFile nvarchar(1000) NULL,
    AreaRange nvarchar(max) NULL,
    EquipType nvarchar(100) NULL,
    EquipEntityIDs nvarchar(2000) NULL,
    ProjectProperty nvarchar(100) NULL,
    PipeMaterial nvarchar(100) NULL,
    CoverTime nvarchar(50) NULL,
    CoverDeep nvarchar(50) NULL,
    ValveNum nvarchar(50) NULL,
    ValveProperty nvarchar(100) NULL,
    RepairRecord nvarchar(2000) NULL
)
GO
