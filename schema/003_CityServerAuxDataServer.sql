-- Tables of the auxiliary-record service (CityServer.AuxDataServer) kept in the main database:
-- the short message records of its messages, the media files of features (the file itself under
-- CityTemp\<solution>\<STORENAME>\<STOREFILENAME>), and the reported edits of auxiliary records
-- awaiting review (AUDITSTATE 0) or reviewed (1). Water use is read from the tables the caller
-- names by prefix and year (<prefix><yyyy>: USERID, USERNAME, READDATE, WATERVOLUME, READER,
-- STARTMARK, ENDMARK).
CREATE TABLE CIV_SHORTMESSAGE_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    USERCODE nvarchar(50),
    USERNAME nvarchar(100),
    USERPHONE nvarchar(50),
    CONTENT nvarchar(1000),
    SENDTIME datetime,
    SYSTEMNAME nvarchar(100),
    SENDER nvarchar(100)
);

CREATE TABLE CIV_MEDIAFILE (
    ID int IDENTITY(1,1) PRIMARY KEY,
    MAPSERVERNAME nvarchar(100),
    LAYERID nvarchar(20),
    DEVOID nvarchar(20),
    CLASSNAME nvarchar(100),
    FILENAME nvarchar(255),
    UPLOADUSERNAME nvarchar(100),
    DESCRIPT nvarchar(500),
    FILESIZE nvarchar(50),
    GEOMETRYTYPE nvarchar(50),
    GEOMETRY nvarchar(max),
    STORENAME nvarchar(255),
    STOREFILENAME nvarchar(255),
    UPLOADDATE datetime
);

CREATE TABLE CIV_AUXEDIT_RECORD (
    ID int IDENTITY(1,1) PRIMARY KEY,
    LAYERID int,
    LAYERNAME nvarchar(100),
    FEATUREOID int,
    AUXNAME nvarchar(100),
    FEATUREATTR nvarchar(max),
    FEATUREKEYFIELDNAME nvarchar(100),
    FEATUREKEYFIELDVALUE nvarchar(100),
    AUXTABLENAME nvarchar(100),
    AUXRECORDOID int,
    OLDVALUE nvarchar(max),
    NEWVALUE nvarchar(max),
    OPERATETYPE int,
    OPERATEPERSON nvarchar(100),
    OPERATETIME datetime,
    AUDITSTATE int
);
