-- 095's project service (111's Project on 285's DAL class Project): the records of a project's steps of the flow 工程管理,
-- by the columns the models that the DAL writes (Mapper) hold; its change records, geometries, monthly supervisor reports and
-- electronic attendance.
-- 受理/前期 (ProjectEarlyInfo).
CREATE TABLE RENRILINEARLY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    ATTACHMENT nvarchar(500) NULL,
    APPROVALNUM nvarchar(500) NULL,
    APPROVALNAME nvarchar(500) NULL,
    DESIGNUNIT nvarchar(500) NULL,
    DESIGNCOST real NULL,
    COSTNUM nvarchar(500) NULL,
    COSTNAME nvarchar(500) NULL,
    ACCEPTCOST real NULL,
    ACCEPTDATE nvarchar(500) NULL,
    CONTENTEXTRA nvarchar(500) NULL,
    GHXKZ nvarchar(500) NULL,
    GHXKZRQ nvarchar(500) NULL,
    GHXKZJE real NULL,
    KWXKZ nvarchar(500) NULL,
    KWXKZRQ nvarchar(500) NULL,
    KWXKZJE real NULL,
    SGXKZ nvarchar(500) NULL,
    SGXKZRQ nvarchar(500) NULL,
    SGXKZJE real NULL,
    AQJD nvarchar(500) NULL,
    AQJDJE real NULL,
    ZLJD nvarchar(500) NULL,
    ZLJDJE real NULL,
    ZLXKZ nvarchar(500) NULL,
    ZLXKZJE real NULL,
    HDXKZ nvarchar(500) NULL,
    HDXKZJE real NULL,
    HDXKZ1 nvarchar(500) NULL,
    HDXKZ1JE real NULL,
    LZXKZ nvarchar(500) NULL,
    LZXKZJE real NULL,
    JJZXGL nvarchar(500) NULL,
    JJZXGLJE real NULL,
    HSXKZ nvarchar(500) NULL,
    HSXKZJE real NULL,
    XZSTZ nvarchar(500) NULL,
    XZSTZJE real NULL,
    TAG1FIELD nvarchar(500) NULL,
    TAG1VALUE nvarchar(500) NULL,
    TAG1JE real NULL,
    TAG2FIELD nvarchar(500) NULL,
    TAG2VALUE nvarchar(500) NULL,
    TAG2JE real NULL,
    TAG3FIELD nvarchar(500) NULL,
    TAG3VALUE nvarchar(500) NULL,
    TAG3JE real NULL,
    TAG4FIELD nvarchar(500) NULL,
    TAG4VALUE nvarchar(500) NULL,
    GHFX nvarchar(500) NULL,
    GHFXJE real NULL,
    JGFX nvarchar(500) NULL,
    JGFXJE real NULL,
    DLPCF nvarchar(500) NULL,
    DLPCFJE real NULL,
    LHQYF nvarchar(500) NULL,
    LHQYFJE real NULL
)
GO
-- 技术交底 (ProjectStartInfo); its construction unit, supervisor and deputy are user IDs.
CREATE TABLE PROJECTSTART (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    PROJECTNAME nvarchar(500) NULL,
    PLANWORKDATE nvarchar(500) NULL,
    CONSUNIT nvarchar(500) NULL,
    CONSUNITMAN nvarchar(500) NULL,
    CONSUNITNUM nvarchar(500) NULL,
    SUPUNIT nvarchar(500) NULL,
    SUPMAN nvarchar(500) NULL,
    SUPNUM nvarchar(500) NULL,
    DEPUTY nvarchar(500) NULL,
    DEPUTYNUM nvarchar(500) NULL,
    WORKORDERMAN nvarchar(500) NULL,
    WORKORDERTIME nvarchar(500) NULL,
    PLANDURATION real NULL
)
GO
-- 施工 (ProjectConsInfo).
CREATE TABLE PROJECTCONSTRUCT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    PROJECTPROGRESS nvarchar(500) NULL,
    PROJECTATTACH nvarchar(500) NULL
)
GO
-- 初验 (ProjectFirstAcceptanceInfo).
CREATE TABLE PROJECTFIRSTACCEPT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    GGFX nvarchar(500) NULL,
    GDMS nvarchar(500) NULL,
    WGPZ nvarchar(500) NULL,
    GZK nvarchar(500) NULL,
    WGKD nvarchar(500) NULL,
    PGZL nvarchar(500) NULL,
    PGPZ nvarchar(500) NULL,
    JKZL nvarchar(500) NULL,
    CKTZ nvarchar(500) NULL,
    PGGD nvarchar(500) NULL,
    YHQK nvarchar(500) NULL,
    GDWG nvarchar(500) NULL,
    WG nvarchar(500) NULL,
    GDJZ nvarchar(500) NULL,
    PJAZ nvarchar(500) NULL,
    HTQK nvarchar(500) NULL,
    ZM nvarchar(500) NULL,
    ST nvarchar(500) NULL,
    XFLT nvarchar(500) NULL,
    XDQX nvarchar(500) NULL,
    JGT nvarchar(500) NULL,
    ZLPJ nvarchar(500) NULL,
    SY1RQ nvarchar(500) NULL,
    SY1ZLQK nvarchar(500) NULL,
    RECORDDATE nvarchar(500) NULL,
    PS nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL
)
GO
-- 初验报告 (ProjectFirstAcceptanceReportInfo).
CREATE TABLE PROJECTFIRSTACCEPTREPORT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    WORKOVERDATE nvarchar(500) NULL,
    FMQBZT nvarchar(500) NULL,
    JSZL nvarchar(500) NULL,
    WLGDFF nvarchar(500) NULL,
    XHSZL nvarchar(500) NULL,
    TQFAZZL nvarchar(500) NULL,
    LSGSFATSG nvarchar(500) NULL,
    SGZLSSX nvarchar(500) NULL,
    QTSX nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    PROJECTNAME nvarchar(500) NULL,
    PROJECTADDRESS nvarchar(500) NULL,
    SPEC nvarchar(500) NULL,
    LENGTH nvarchar(500) NULL,
    CONSUNIT nvarchar(500) NULL,
    CONSUNITMAN nvarchar(500) NULL,
    PLANWORKDATE nvarchar(500) NULL,
    FINISHLENGTH nvarchar(500) NULL
)
GO
-- 竣工验收 (ProjectLastAcceptanceInfo).
CREATE TABLE PROJECTLASTACCEPT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    ACCEPTRANGENUM nvarchar(500) NULL,
    PROBLEM nvarchar(500) NULL,
    PROJECTEVALUATE nvarchar(500) NULL,
    ACCEPTDATE nvarchar(500) NULL,
    WORKSTARTDATE nvarchar(500) NULL,
    WORKFINISHDATE nvarchar(500) NULL,
    CONTRACTCOST real NULL,
    CONSTRUCTBUDGET real NULL,
    ACCEPTFILE nvarchar(500) NULL
)
GO
-- A project's attachment (ProjectAttachment).
CREATE TABLE PROJECTATTACHMENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FILENAME nvarchar(500) NULL,
    FILESIZE real NULL,
    CREATETIME nvarchar(500) NULL,
    USERID nvarchar(500) NULL,
    PATH nvarchar(500) NULL
)
GO
-- A project's changes (ProjectChangeInfo).
CREATE TABLE PROJECTCHANGEINFORMATION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(500) NULL,
    CHANGECONTENT nvarchar(500) NULL,
    CHANGETIME nvarchar(500) NULL,
    CHANGEAMOUNT real NULL,
    ATTACHMENTUPLOAD nvarchar(500) NULL,
    CHANGEREASON nvarchar(500) NULL,
    CHANGERATE real NULL,
    CHANGECODE nvarchar(500) NULL,
    EDITMAN nvarchar(500) NULL
)
GO
-- A project's geometry (PROJECTBASEINFO.GEOID).
CREATE TABLE PROJECTGEOINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    TYPE nvarchar(500) NULL,
    GEOMETRY nvarchar(500) NULL,
    EXTENT nvarchar(500) NULL
)
GO
-- 监理月报 (SupervisorMonthReportInfo).
CREATE TABLE SUPERVISORMONTHREPORT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    YEAR int NULL,
    MONTH int NULL,
    FILENAME nvarchar(500) NULL,
    PS nvarchar(500) NULL,
    DATE nvarchar(500) NULL,
    FILECODE nvarchar(500) NULL
)
GO
-- 电子考勤: a user's (FLOW_USERS) sign-ins at a project's site.
CREATE TABLE ELECTRONICATTENDANCE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    USERID nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    SCENEPHOTOS nvarchar(500) NULL,
    SIGNTIME datetime NULL,
    -- 0 签到, else 签退.
    SIGNTYPE int NULL,
    TIMESPAN nvarchar(500) NULL,
    COOR nvarchar(500) NULL,
    REMARK nvarchar(500) NULL
)
GO
