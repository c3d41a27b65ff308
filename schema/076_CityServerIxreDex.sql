-- Tables of 076_CityServerIxreDex (CityServer.IxreDex): the labour's people (on its SxgcProjectDB connection, here this
-- database), the hidden danger rectification cases' deadlines and the applications to extend them (who applied, for
-- which case and undertakers, the time asked, the checks and their opinions).
CREATE TABLE 劳务人员信息记录表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    用户ID nvarchar(50),
    姓名 nvarchar(50),
    性别 nvarchar(10),
    年龄 nvarchar(10),
    身份证号 nvarchar(30),
    户籍地址 nvarchar(200),
    录入日期 nvarchar(20),
    人脸照片 nvarchar(500),
    联系电话 nvarchar(30),
    是否删除 nvarchar(10)
);

CREATE TABLE 隐患整改工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    整改期限 datetime
);

CREATE TABLE 隐患整改延期申请表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    流程名称 nvarchar(50),
    申请人 nvarchar(50),
    申请人ID nvarchar(50),
    申请部门 nvarchar(100),
    申请时间 datetime,
    申请原因 nvarchar(500),
    计划时间 nvarchar(30),
    延期时间 nvarchar(30),
    承办人ID nvarchar(200),
    审核状态 nvarchar(20),
    审核人 nvarchar(50),
    审核人ID nvarchar(50),
    审核意见 nvarchar(500),
    审核领导人 nvarchar(50),
    审核领导人ID nvarchar(50),
    领导审核意见 nvarchar(500),
    是否删除 nvarchar(10)
);

-- The bidding (BiddingOper) on the tables the part's statistics read: the units of each kind (招投标燃气表,
-- 招投标水务表: 招投标<kind>表), the tenders (招标台账表) and their bidders (招投标单位表).
CREATE TABLE 招投标燃气表 (ID int IDENTITY(1,1) PRIMARY KEY, 单位 nvarchar(200), 负责人 nvarchar(50), 电话 varchar(50), 是否删除 int);
CREATE TABLE 招投标水务表 (ID int IDENTITY(1,1) PRIMARY KEY, 单位 nvarchar(200), 负责人 nvarchar(50), 电话 varchar(50), 是否删除 int);
CREATE TABLE 招标台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 项目编号 varchar(50), 是否删除 int);
CREATE TABLE 招投标单位表 (ID int IDENTITY(1,1) PRIMARY KEY, 台账ID varchar(50), 项目编号 varchar(50), 单位 nvarchar(200), 负责人 nvarchar(50), 电话 varchar(50), 中标时间 datetime, 是否删除 int);
