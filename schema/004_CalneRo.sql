-- Tables of 004_CalneRo (CityServer.CalneRo): the branch companies whose servers its one picture asks (their patrol
-- server bizIp and web GIS server webgisIp, host[:port]), and what its patrol data connection sent to the data centre
-- (a task's record by its code and state, a patroller's trail of a task).
CREATE TABLE 资产汇总表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    companyName nvarchar(100),
    station nvarchar(100),
    bizIp nvarchar(100),
    webgisIp nvarchar(100)
);
CREATE TABLE PatrolTaskDataConnection (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PAT_TASK nvarchar(200),
    PAT_PERSON nvarchar(500),
    PAT_PHONE nvarchar(500),
    PAT_TIME nvarchar(50),
    Missioncode nvarchar(50),
    Status nvarchar(20)
);
CREATE TABLE PatrolTrailDataConnection (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PAT_ID nvarchar(50),
    Positions nvarchar(max),
    PAT_RrolLength nvarchar(50),
    UserID nvarchar(50),
    CraterTime datetime
);
