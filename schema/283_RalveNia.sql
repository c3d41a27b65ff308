-- Tables of the RalveNia data layer (103/115/138's DAL classes in 283/285 and lib/, 096's report DAL) that
-- the project, fund, audit and report jobs read and write, with the columns their SQL and models name.
CREATE TABLE PROJECTBASEINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(50) NULL,
    PROJECTNAME nvarchar(255) NULL,
    CASENUM nvarchar(50) NULL,
    TYPEID int NULL,
    AREAID int NULL,
    PLANID int NULL,
    PROJECTDETAIL nvarchar(2000) NULL,
    PROJECTADDRESS nvarchar(255) NULL,
    EMPLOYER nvarchar(255) NULL,
    FUNDTYPE nvarchar(50) NULL,
    GEOID int NULL,
    SPONSORID int NULL,
    SPONSORNAME nvarchar(50) NULL,
    SPONSORDEPT nvarchar(100) NULL,
    SPONSORTIME nvarchar(50) NULL,
    REGISTERID int NULL,
    REGISTERNAME nvarchar(50) NULL,
    REGISTERTIME nvarchar(50) NULL,
    PROJECTSTATE nvarchar(50) NULL,
    WORKSTARTDATE nvarchar(50) NULL,
    WORKENDDATE nvarchar(50) NULL,
    AUDITPASSDATE nvarchar(50) NULL,
    SETTLEMENTDATE nvarchar(50) NULL,
    CONTRACTCOST real NULL,
    FINALSETTLEMENT real NULL,
    MONEY real NULL,
    FINANCIALSOURCE nvarchar(100) NULL,
    ISINBAG nvarchar(10) NULL,
    ISINMARK nvarchar(10) NULL,
    -- 141's contracts mark the projects they hold.
    ISINCONTRACT nvarchar(10) NULL,
    ISHASDESIGNCHART nvarchar(10) NULL,
    ISAUDITCONFIRMED nvarchar(10) NULL
)
GO
CREATE TABLE CONTRACTBASCINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CONTRACTNUM nvarchar(50) NULL,
    CONTRACTNAME nvarchar(255) NULL,
    CONTRACTTYPE nvarchar(50) NULL,
    ITEMID int NULL,
    -- 121's fund management: a contract's unit, price, fund type (a SYSDATADICTIONARY node), signing.
    CONSUNIT nvarchar(255) NULL,
    CONTRACTATTACH nvarchar(500) NULL,
    CONTRACTPRICE real NULL,
    CONTRACTFUNDTYPE int NULL,
    SIGNTIME nvarchar(50) NULL,
    COSTRATE nvarchar(50) NULL,
    REMARK nvarchar(2000) NULL,
    -- 141's contracts: who entered it.
    SENDER nvarchar(50) NULL
)
GO
CREATE TABLE PROJECTCONTRACTRELATION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    CONTRACTID int NULL
)
GO
-- 项目管控: the audit of a project (ITEMID) under a contract, and the log of its remarks.
CREATE TABLE RENRILINBAGAUDIT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMID int NULL,
    CONTRACTID int NULL,
    OUTRECEIVEDDATADATE nvarchar(50) NULL,
    OUTAPPROVALDATE nvarchar(50) NULL,
    OUTAPPROVALMONEY real NULL,
    OUTAUDISTAGE nvarchar(50) NULL,
    AUDITUNIT nvarchar(100) NULL,
    AUDIMONEY real NULL,
    AUDITIME nvarchar(50) NULL,
    OUTREMARK nvarchar(2000) NULL,
    INNERRECEIVEDDATADATE nvarchar(50) NULL,
    APPROVALMONEYBYCONSTRUCTION real NULL,
    INNERAUDISTAGE nvarchar(50) NULL,
    APPROVALMONEY real NULL,
    APPROVALTIME nvarchar(50) NULL,
    INNERREMARK nvarchar(2000) NULL,
    ISHAVEOUTAUDI nvarchar(10) NULL,
    ISHAVEINNERAUDI nvarchar(10) NULL,
    AUDITTYPE nvarchar(50) NULL,
    AUDITMAN nvarchar(50) NULL,
    AUDITOPERATOR nvarchar(50) NULL,
    INNERAPPROVALMONEY real NULL
)
GO
CREATE TABLE RENRILINBAGAUDITLOG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    AUDITID int NULL,
    UPDATETIME nvarchar(50) NULL,
    OUTREMARK nvarchar(2000) NULL,
    INNERREMARK nvarchar(2000) NULL
)
GO
-- 项目包 (fund bags).
CREATE TABLE PROJECTBAGBASCINFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMNAME nvarchar(255) NULL,
    SUBPROJECT nvarchar(255) NULL,
    ITEMDETAIL nvarchar(2000) NULL,
    APPROVALNUM nvarchar(50) NULL,
    PROJECTBUDGET real NULL,
    ITEMTYPE nvarchar(50) NULL
)
GO
-- 141's marks (标段) of a bag, with the bag's marks and the projects of each mark, and the bag's contracts.
CREATE TABLE PROJECTTENDERS (
    ID int IDENTITY(1,1) PRIMARY KEY,
    SECTIONNAME nvarchar(255) NULL,
    ITEMID int NULL,
    SECTIONTYPE nvarchar(50) NULL,
    SECTIONWAY nvarchar(50) NULL,
    SECTIONAGENCY nvarchar(255) NULL,
    STARTMONAD nvarchar(255) NULL,
    SECTIONPRICE real NULL,
    PUBLICTIME nvarchar(50) NULL,
    STARTTIME nvarchar(50) NULL,
    AFFIRMPRICE real NULL,
    AFFIRMMONAD nvarchar(255) NULL,
    REMARK nvarchar(2000) NULL,
    COSTRATE nvarchar(50) NULL,
    SENDER nvarchar(50) NULL,
    MARKNOTIFYOUTTIME nvarchar(50) NULL,
    CONTRACTSIGNTIME nvarchar(50) NULL,
    CONTRACTRECORDTIME nvarchar(50) NULL
)
GO
CREATE TABLE PROJECTBAGMARKRELATION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMID int NULL,
    MARKID int NULL
)
GO
CREATE TABLE PROJECTMARKRELATION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MARKID int NULL,
    PROJECTID int NULL
)
GO
CREATE TABLE PROJECTBAGCONTRACTRELATION (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMID int NULL,
    CONTRACTID int NULL
)
GO
-- 工程造价确认 (115's FundsConfirm).
CREATE TABLE PROJECTAUDITCONFIRM (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTNUM nvarchar(50) NULL,
    CASENO nvarchar(50) NULL,
    PROJECTNAME nvarchar(255) NULL,
    PAID real NULL,
    UNPAID real NULL,
    TOTALFOR real NULL,
    OTHERCOST1 real NULL,
    DESIGNCOST real NULL,
    SUPCOST real NULL,
    CONNECTCOST real NULL,
    OTHERCOST2 real NULL,
    FLOWCOST real NULL,
    COMPCOST real NULL,
    TRIAL real NULL,
    APPROVE real NULL,
    REDUCTIONREASON nvarchar(2000) NULL,
    RECORDID int NULL,
    RECORDNAME nvarchar(50) NULL,
    RECORDTIME nvarchar(50) NULL,
    RECORDDEPT nvarchar(100) NULL
)
GO
