-- Tables of 022_CityServerFileDownload (CityServer.FileDownload): the file manager's folders and
-- files (PARENTID 0 is the root; PATH is the file's name in the file center), the older versions
-- of updated files, and the users a file or folder is shown to.
CREATE TABLE FILECONTENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PARENTID int NOT NULL,
    NAME nvarchar(200) NOT NULL,
    ISFOLDER int NOT NULL,
    PATH nvarchar(500),
    FILESIZE bigint NOT NULL,
    VERSION int NOT NULL,
    CREATEUSER int NOT NULL,
    CREATETIME datetime,
    UPDATETIME datetime
);

CREATE TABLE FILEHISTORY (
    ID int IDENTITY(1,1) PRIMARY KEY,
    FILEID int NOT NULL,
    VERSION int NOT NULL,
    PATH nvarchar(500),
    FILESIZE bigint NOT NULL,
    TIME datetime
);

CREATE TABLE FILEWHITELIST (
    FILEID int NOT NULL,
    USERID int NOT NULL
);
