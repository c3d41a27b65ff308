-- 067's (CityServer.Portal) portal: the enterprises (tenants) with their sites, their users, WeChat accounts and messages
-- to push, and the platform's servers. The site, enterprise and user extension tables are 062's; 067 adds its columns.
ALTER TABLE CIV_门户_站点资源表 ADD 是否可用 int DEFAULT 1;
ALTER TABLE CIV_门户_站点资源表 ADD 目前空间 nvarchar(50) NULL;
GO
ALTER TABLE CIV_门户_企业信息表 ADD 企业名称 nvarchar(100) NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 企业代码 nvarchar(50) NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 企业类型 nvarchar(50) NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 所属城市 nvarchar(50) NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 管理员ID int NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 注册时间 datetime NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 试用到期时间 datetime NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 是否可用 int DEFAULT 1;
ALTER TABLE CIV_门户_企业信息表 ADD 是否已释放 int NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 释放原因 nvarchar(200) NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 请求释放时间 datetime NULL;
ALTER TABLE CIV_门户_企业信息表 ADD 彻底释放时间 datetime NULL;
GO
ALTER TABLE CIV_门户_企业信息表 ADD 认证发起人ID int NULL;
GO
CREATE TABLE CIV_门户_第三方帐号表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    帐号ID nvarchar(100),
    帐号昵称 nvarchar(100),
    帐号头像 nvarchar(500),
    帐号来源 nvarchar(50),
    关联时间 datetime
);
GO
CREATE TABLE CIV_门户_消息推送中心表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    消息类型 nvarchar(50),
    消息内容JSON串 nvarchar(max),
    跳转URL nvarchar(500),
    消息模板ID nvarchar(100),
    是否需要推送 int,
    是否已推送 int,
    创建时间 datetime,
    推送平台 nvarchar(50),
    接收人用户ID int,
    接收人标志 nvarchar(100),
    发送人用户ID int,
    消息来源 nvarchar(50),
    消息来源ID nvarchar(50),
    推送时间 datetime,
    平台后台消息ID nvarchar(100)
);
GO
CREATE TABLE CIV_运维_服务器资源表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    服务器名称 nvarchar(100),
    服务器代码 nvarchar(50),
    IP地址 nvarchar(50),
    MAC地址 nvarchar(50),
    服务器备注 nvarchar(500)
);
GO
-- The WeChat sign-ins kept by their state (GetWXUserInfo creates it when missing; SimulationWXLogin reads and writes it as well).
CREATE TABLE CIV_TEMP_DIC (
    ID int IDENTITY(1,1),
    KeyName varchar(500) NOT NULL PRIMARY KEY,
    KeyValue varchar(8000),
    CacheType varchar(50),
    CacheTime datetime
);
GO
-- The WeChat service account's token that WXDoingPush reads on the main site.
CREATE TABLE 沃海服务号信息 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    APPID varchar(50),
    TOKEN varchar(512)
);
GO
