-- The users' logins (the OMS's login log, S_GetLoginLog), created by the database initialisation
-- (S_InitDBv4) where it is missing.
CREATE TABLE [dbo].[用户登录记录表](
	[ID] [int] IDENTITY(1,1) NOT NULL,
	[用户登录名] [varchar](50) NULL,
	[用户名] [varchar](50) NULL,
	[系统类型] [varchar](50) NULL,
	[终端] [varchar](50) NULL,
	[IP] [varchar](50) NULL,
	[登录时间] [datetime] NULL
)
GO
