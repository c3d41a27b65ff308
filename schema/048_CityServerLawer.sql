-- Tables of the services' shared base (CityServer.Lawer) that the jobs of 002 and 013 use:
-- users and their tokens, roles, menus and their grants, and the data dictionary (which
-- CityServer.LogManager.Logger.GetMongodbUrl also reads).
CREATE TABLE FLOW_USERS (
    用户ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(50),
    工号 nvarchar(50),
    PHONE nvarchar(50),
    状态 nvarchar(20) DEFAULT '正常',
    token nvarchar(100),
    tokenexpiration float,
    -- 062's OMS users (U_; 195's schema adds 备注, PASSWORD, INDEXORDER, 315's USERIMGE): contacts, lockout.
    coordinate nvarchar(100),
    email nvarchar(100),
    ddid nvarchar(50),
    wxid nvarchar(50),
    mark nvarchar(2000),
    failNumber int,
    openTime datetime,
    lastPwdModifyTime datetime,
    -- 055's sync of the office system's users (and 062's GARVEREN_SynUserInfo): the user's login there.
    OA登录名 nvarchar(50)
);

CREATE TABLE FLOW_GROUPS (
    机构ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100),
    编码 nvarchar(50),
    类型 int,
    VISIBLE nvarchar(50)
);

CREATE TABLE FLOW_USER_ROLE (
    用户ID int,
    机构ID int
);

CREATE TABLE SYSMENUTREE (
    NODEID int IDENTITY(1,1) PRIMARY KEY,
    NODENAME nvarchar(100),
    PARENTID int,
    PAGEURL nvarchar(500),
    VISIBLE nvarchar(50),
    -- 062's OMS menus: their number, order, icon and settings.
    ID0 int,
    ORDERID int,
    DEFAULTIMGURL nvarchar(200),
    CONFIG nvarchar(2000)
);

CREATE TABLE SYSPURVIEW (
    RESID int,
    ROLECODE nvarchar(50),
    -- 062's OMS grants: their number and kinds.
    ID0 int,
    RESTYPE int,
    ROLETYPE int,
    PURVIEW int
);

-- The columns in the order 062's OMS has them (EnumCollection.OMSTableList), which its import of the
-- dictionary (DbOper.DataDictionaryImport) maps by position.
CREATE TABLE SYSDATADICTIONARY (
    -- 062's OMS dictionary (M_, D_): the row's ID.
    ID0 int,
    NODEID int IDENTITY(1,1) PRIMARY KEY,
    NODENAME nvarchar(100),
    NODEVALUE nvarchar(500),
    PARENTID int,
    ORDERID int,
    -- 062's OMS: a node's extra value (LDAP settings; the handheld settings' label).
    RESERVE1 nvarchar(500),
    -- 062's OMS dictionary (M_, D_): a node's description.
    RESERVE2 nvarchar(500)
);
