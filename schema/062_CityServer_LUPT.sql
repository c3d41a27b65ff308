-- Tables of 062's OMS service (rest/services/OMS.svc) that its login, department, user, patrol and
-- tool operations use beside 048's FLOW_USERS, FLOW_GROUPS, FLOW_USER_ROLE, SYSMENUTREE, SYSPURVIEW and
-- SYSDATADICTIONARY and 315's PATROLMAN and PATROL_PHONE.

-- The last IDs handed out, by table and field (DbOper.GetMaxPlusOne).
CREATE TABLE SYSSEQUENCETBL (
    TBLNAME nvarchar(100),
    FIELDNAME nvarchar(100),
    CURRENTVALUE int
);

-- Deleted users, kept whole (用户信息, JSON) until they are brought back.
CREATE TABLE RECOVERYUSER (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户ID int,
    工号 nvarchar(50),
    名称 nvarchar(50),
    机构ID int,
    机构名称 nvarchar(100),
    用户信息 nvarchar(max),
    隐藏 int DEFAULT 0,
    插入时间 datetime,
    已恢复 int DEFAULT 0,
    恢复时间 nvarchar(50)
);

-- The WebGIS layer roles and their users.
CREATE TABLE LayerRole_Info (
    LayerRoleID int PRIMARY KEY,
    LayerRoleName nvarchar(100),
    description nvarchar(500),
    visible nvarchar(50)
);

CREATE TABLE LayerRole_User_LayerRole (
    UserID int,
    LayerRoleID int
);

-- The portal's sites, their companies (each a department) and the users who joined them.
CREATE TABLE CIV_门户_站点资源表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    站点代码 nvarchar(50),
    站点名称 nvarchar(100),
    服务器地址 nvarchar(100),
    服务器端口号 nvarchar(20)
);

CREATE TABLE CIV_门户_企业信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    名称 nvarchar(100),
    站点ID int,
    机构ID int
);

CREATE TABLE CIV_门户_用户信息扩展表 (
    用户ID int,
    名称 nvarchar(50),
    加入企业时间 datetime,
    申请渠道 nvarchar(50),
    所属企业ID int,
    是否为管理员 int,
    备注 nvarchar(500),
    登陆时间 datetime
);

-- The area that a role's output may cover (the console's roles, C_).
CREATE TABLE CIV_OUTPUT_AUTHORITY (
    ROLEID int,
    AREA float
);

-- The third level menus: the items of a function box group.
CREATE TABLE 工单功能集成配置表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    组名 nvarchar(50),
    标签名称 nvarchar(100),
    视图模块 nvarchar(200),
    显示顺序 int
);

-- The users' logins (what 048's CheckWorkflowDataBaseV3 creates when it is missing).
CREATE TABLE 用户登录记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户登录名 nvarchar(50),
    用户名 nvarchar(50),
    系统类型 nvarchar(50),
    终端 nvarchar(50),
    IP nvarchar(50),
    登录时间 datetime
);
