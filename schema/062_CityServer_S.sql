-- 062 CityServer.OMS, the solution and log operations (S_): the users' logins that the login log
-- reads (as 048's DataBaseManager creates the table).
CREATE TABLE 用户登录记录表 (
    ID int IDENTITY(1,1) NOT NULL,
    用户登录名 varchar(50) NULL,
    用户名 varchar(50) NULL,
    系统类型 varchar(50) NULL,
    终端 varchar(50) NULL,
    IP varchar(50) NULL,
    登录时间 datetime NULL
);
