-- CityServer.LogManager: Logger.GetMongodbUrl reads the file server's address from the data dictionary
-- (node '文件服务器地址' under the top-level node '通用配置', PARENTID = -1).
CREATE TABLE SYSDATADICTIONARY (
    NODEID int NOT NULL,
    NODENAME nvarchar(200) NULL,
    NODEVALUE nvarchar(max) NULL,
    PARENTID int NULL
)
GO
