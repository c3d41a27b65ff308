-- 131_MapgisCityWorkFlow: the table its jobs use that no other part's schema creates.

-- The attachments the workflow service adds (AddAttachment: the columns of its Attachment, the ID the database's);
-- 302's equipment maintenance reads a folder's files from it (path + '/' + fileName).
CREATE TABLE CIV_COMMON_ATTACHMENT (
    ID int IDENTITY(1,1) PRIMARY KEY,
    fileName nvarchar(255),
    fileSize float,
    createTime nvarchar(50),
    userid nvarchar(50),
    path nvarchar(500)
);
