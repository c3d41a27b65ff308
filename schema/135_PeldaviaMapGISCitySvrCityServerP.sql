-- 135's construction management and 136's patrol and construction (RalveNia's ProjectConstruction and
-- ProjectPatrolAndConstruction DALs, 283): a project's amounts by pipe, its monthly progress, its budget, and the logs of
-- its construction, patrols and supervision (their times written by the program, so datetimes).
-- 设计工程量 by pipe diameter and material (MonthDesign).
CREATE TABLE PROJECTAMOUNT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    PIPEDIAMETER nvarchar(500) NULL,
    PIPELENGTH real NULL,
    PIPECHANGELENGTH real NULL,
    BUDGET real NULL,
    MATERIAL int NULL
)
GO
-- 完成工程量 of a month (WorkAmountMonth; the month a number and the month's length a float, as the DAL reads them).
CREATE TABLE PROJECTAMFINIMONTH (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    YEAR nvarchar(500) NULL,
    MONTH int NULL,
    PIPEDIAMETER nvarchar(500) NULL,
    PIPELENGTH nvarchar(500) NULL,
    CURRENCY real NULL,
    COMPLETELENGTH real NULL,
    MTHCOMPLETELENGTH float NULL,
    REMARK nvarchar(500) NULL,
    MATERIAL nvarchar(500) NULL
)
GO
-- A project's budget (MonthDesignBudget).
CREATE TABLE PROJECTAMOUNTBUDGET (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    MOREDN300BUDGET real NULL,
    LESSDN300BUDGET real NULL,
    TOTALBUDGET real NULL,
    FIREHYDRANTCOUNT int NULL
)
GO
-- 施工日志 (ProjectLog).
CREATE TABLE CONSTRUCTLOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    CONSDATE datetime NULL,
    CONSDETAIL nvarchar(500) NULL,
    CONSPROGRESS nvarchar(500) NULL,
    CONSPROBLEM nvarchar(500) NULL,
    SCENEPHOTOS nvarchar(500) NULL,
    WEATHER nvarchar(500) NULL,
    COOR nvarchar(500) NULL,
    TOPLAN nvarchar(500) NULL,
    PIPEDIAMETER nvarchar(500) NULL,
    PIPELENGTH nvarchar(500) NULL,
    CHANGECONTENT nvarchar(500) NULL,
    REMARK nvarchar(500) NULL,
    GISNUM nvarchar(500) NULL
)
GO
-- 巡查记录 (ProjectPatrol).
CREATE TABLE PROJECTPATROL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    CHECKDATE datetime NULL,
    SCENEDETAIL nvarchar(500) NULL,
    COOR nvarchar(500) NULL,
    WEATHER nvarchar(500) NULL,
    SCENEPHOTOS nvarchar(500) NULL,
    REMARK nvarchar(500) NULL,
    CHECKID int NULL,
    CHECKNAME nvarchar(500) NULL,
    CHECKDEPT nvarchar(500) NULL,
    CHECKROLE nvarchar(500) NULL,
    ISNOTIFY nvarchar(500) NULL,
    PROJECTPRINCIPAL nvarchar(500) NULL,
    CONTROLMAN nvarchar(500) NULL
)
GO
-- 监理日志 (ProjectSupervise).
CREATE TABLE SUPERVISELOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    SUPERVISEDATE datetime NULL,
    CONSTRUCTINFO nvarchar(500) NULL,
    FINISHINFO nvarchar(500) NULL,
    TOPLAN nvarchar(500) NULL,
    SCENEPHOTOS nvarchar(500) NULL,
    REMARK nvarchar(500) NULL,
    COOR nvarchar(500) NULL,
    CHANGECONTENT nvarchar(500) NULL
)
GO
-- 136's construction and supervision accounts (ProjectPatrolAndConstruction's AddSupOrConsMan and DelConstructionMan): a
-- platform user added under a unit (FLOW_USERS, FLOW_USER_ROLE), given a role, and removed, by login name (工号).
CREATE PROCEDURE INSERTUSERINFO @iouid nvarchar(50), @iuname nvarchar(50), @iloginname nvarchar(50), @iupassword nvarchar(50), @icoordinate nvarchar(50),
    @iuimagepath nvarchar(500), @phone nvarchar(500), @email nvarchar(500), @oRtn int OUTPUT AS
INSERT INTO FLOW_USERS (名称, 工号, PASSWORD, coordinate, USERIMGE, PHONE, email) VALUES (@iuname, @iloginname, @iupassword, @icoordinate, @iuimagepath, @phone, @email);
INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT MAX(用户ID), @iouid FROM FLOW_USERS WHERE 工号 = @iloginname
GO
CREATE PROCEDURE CHOOSEROLEINFO @iLoginName nvarchar(200), @iRoleCode nvarchar(200), @oRtn int OUTPUT AS
INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT 用户ID, @iRoleCode FROM FLOW_USERS WHERE 工号 = @iLoginName
GO
CREATE PROCEDURE DELETEUSERINFO @iloginname nvarchar(50), @oRtn int OUTPUT AS
DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (SELECT 用户ID FROM FLOW_USERS WHERE 工号 = @iloginname);
DELETE FROM FLOW_USERS WHERE 工号 = @iloginname
GO
