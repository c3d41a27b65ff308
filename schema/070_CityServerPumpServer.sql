-- Tables of 070_CityServerPumpServer (CityServer.PumpServer): pump stations, the users who watch
-- them, their units, the units' readings, alarms, files, video equipment and function libraries;
-- PandaDTU is the DTU list that SCADAServer (072) reads too.
CREATE TABLE PandaDTU (
    终端登录号码 nvarchar(50),
    DTU厂家 nvarchar(100),
    DTU型号 nvarchar(100),
    DTU工作方式 nvarchar(50),
    是否在线 int,
    是否使用 int
);

CREATE TABLE PUMP_PROLIB (
    id int IDENTITY(1,1) PRIMARY KEY,
    libName nvarchar(100),
    mark nvarchar(500)
);

CREATE TABLE PUMP_INFO (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpName nvarchar(100),
    pumpType nvarchar(50),
    address nvarchar(200),
    x float,
    y float,
    dtuCode nvarchar(50),
    proLibID int,
    isFocusMonitor int,
    mark nvarchar(500),
    createBy nvarchar(50),
    createOn datetime,
    updateBy nvarchar(50),
    updateOn datetime
);

CREATE TABLE PUMP_USER (
    pumpID int,
    userID nvarchar(50)
);

CREATE TABLE PUMP_JZ (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpID int,
    jzName nvarchar(100),
    jzArea nvarchar(100),
    pumpNum int,
    bianPinQiNum int,
    mark nvarchar(500)
);

CREATE TABLE PUMP_JZ_DATA (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpJZID int,
    cjTime datetime,
    inLL float,
    outLL float,
    inSSLL float,
    outSSLL float,
    inLJLL float,
    outLJLL float,
    ljDL float,
    yl float,
    zd float,
    ph float,
    ddl float,
    rjy float,
    bfwd float,
    bfsd float,
    sxyw1 float,
    sxyw2 float,
    pump1RunTime float,
    pump1A float,
    pump1State int,
    pump1GL float,
    pump2RunTime float,
    pump2A float,
    pump2State int,
    pump2GL float,
    pump3RunTime float,
    pump3A float,
    pump3State int,
    pump3GL float,
    pump4RunTime float,
    pump4A float,
    pump4State int,
    pump4GL float,
    pump5RunTime float,
    pump5A float,
    pump5State int,
    pump5GL float,
    pump6RunTime float,
    pump6A float,
    pump6State int,
    pump6GL float,
    bian1RunTime float,
    bian1A float,
    bian1PL float,
    bian1Temp float,
    bian1GL float,
    bian1ZLDY float,
    bian1SCDY float,
    bian2RunTime float,
    bian2A float,
    bian2PL float,
    bian2Temp float,
    bian2GL float,
    bian2ZLDY float,
    bian2SCDY float,
    bian3RunTime float,
    bian3A float,
    bian3PL float,
    bian3Temp float,
    bian3GL float,
    bian3ZLDY float,
    bian3SCDY float,
    bian4RunTime float,
    bian4A float,
    bian4PL float,
    bian4Temp float,
    bian4GL float,
    bian4ZLDY float,
    bian4SCDY float,
    bian5RunTime float,
    bian5A float,
    bian5PL float,
    bian5Temp float,
    bian5GL float,
    bian5ZLDY float,
    bian5SCDY float,
    bian6RunTime float,
    bian6A float,
    bian6PL float,
    bian6Temp float,
    bian6GL float,
    bian6ZLDY float,
    bian6SCDY float
);

CREATE TABLE PUMP_ALARM (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpID int,
    pumpJZID int,
    alarmTime datetime,
    alarmContent nvarchar(500),
    status int,
    dealTime datetime
);

CREATE TABLE PUMP_FILE (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpID int,
    pumpJZID int,
    fileName nvarchar(200),
    fileType nvarchar(50),
    filePath nvarchar(500),
    createBy nvarchar(50),
    createOn datetime
);

CREATE TABLE PUMP_VQ (
    id int IDENTITY(1,1) PRIMARY KEY,
    pumpID int,
    quipmentType nvarchar(50),
    brand nvarchar(50),
    modelNumber nvarchar(50),
    userName nvarchar(50),
    passWord nvarchar(50),
    ip nvarchar(50),
    fOrderBy nvarchar(20),
    port nvarchar(20),
    mark nvarchar(500),
    createBy nvarchar(50),
    createOn datetime,
    updateBy nvarchar(50),
    updateOn datetime,
    isActive int,
    rtmp nvarchar(500),
    hls nvarchar(500),
    tongDaoNo nvarchar(50),
    sheBeiNo nvarchar(50),
    fOnLine nvarchar(20)
);
