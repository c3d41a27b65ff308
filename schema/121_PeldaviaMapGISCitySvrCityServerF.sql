-- 121's fund management (RalveNia's FundManage DAL, 283, and the service's own SQL): the payments and receipts of a
-- contract (CONTRACTNUM) or of a fund bag (BagId), the materials of a payment, and the projects of a fund bag (ITEMNAME: the bag's ID).
CREATE TABLE PROJECTPAYRECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CONTRACTNAME nvarchar(500) NULL,
    CONTRACTNUM nvarchar(500) NULL,
    PAYTIMES int NULL,
    PAYNOW nvarchar(500) NULL,
    PAYTOTALEARLIER nvarchar(500) NULL,
    PAYTOTAL nvarchar(500) NULL,
    FINALCOST nvarchar(500) NULL,
    KEEPCOST nvarchar(500) NULL,
    RECORDID int NULL,
    RECORDNAME nvarchar(500) NULL,
    RECORDTIME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    CHANGEMONEY nvarchar(500) NULL,
    BAGNAME nvarchar(500) NULL,
    BAGID int NULL,
    PAYITEMNAME nvarchar(500) NULL
)
GO
CREATE TABLE PROJECTRECEIPTRECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    CONTRACTNAME nvarchar(500) NULL,
    CONTRACTNUM nvarchar(500) NULL,
    FINSOURCE nvarchar(500) NULL,
    RECEIVED nvarchar(500) NULL,
    PAYAPPOINT nvarchar(500) NULL,
    RECEIVEDDATE nvarchar(500) NULL,
    RECEIVEDTIMES int NULL,
    GRANDMONEY nvarchar(500) NULL,
    RECORDID int NULL,
    RECORDNAME nvarchar(500) NULL,
    RECORDTIME nvarchar(500) NULL,
    PROJECTNUM nvarchar(500) NULL,
    CHANGEMONEY nvarchar(500) NULL,
    BAGNAME nvarchar(500) NULL,
    BAGID int NULL,
    RECEIVEITEMNAME nvarchar(500) NULL
)
GO
CREATE TABLE CONTRACTMATERIAL (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PIPEDIAMETER nvarchar(500) NULL,
    CAIZHI nvarchar(500) NULL,
    PIPELENGTH real NULL,
    SINGLEPRICE real NULL,
    TOTALPRICE real NULL,
    PAYRECORDBIAOSHI nvarchar(500) NULL
)
GO
CREATE TABLE PROJECTRELATEBAG (
    ID int IDENTITY(1,1) PRIMARY KEY,
    ITEMNAME nvarchar(50) NULL,
    PROJECTNUM nvarchar(50) NULL
)
GO
