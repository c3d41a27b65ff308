-- 231 ZaldeDex: the contract templates its service lists and counts (FILETYPE 合同模板), read by 224's AttachmentInfoMgr.
CREATE TABLE CIV_GCGL_PROJECT_FILE_INFO (
    ID int IDENTITY(1,1) PRIMARY KEY,
    PROJECTID int NULL,
    FILETYPE nvarchar(50) NULL,
    FILENAME nvarchar(255) NULL,
    FILESIZE nvarchar(50) NULL,
    URL nvarchar(500) NULL,
    UPLOADTIME datetime NULL,
    UPLOADER nvarchar(50) NULL,
    ISFULLPATH int NULL,
    REMARK nvarchar(500) NULL,
    EXIST int NULL
);
