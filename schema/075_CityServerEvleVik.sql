-- Table of 075_CityServerEvleVik (CityServer.EvleVik): the work orders of the pipe burst repairs (维修工程): when the
-- repair was reported and finished, where (爆管位置 "x,y") and how the leak was found and its cause, the review's remarks; the
-- repair statistics count them by one of these columns and the repair overview box shows them with its cases.
CREATE TABLE 爆管抢修工程工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    接到报修时间 datetime,
    完工时间 datetime,
    漏水位置 nvarchar(200),
    爆管位置 nvarchar(100),
    管径 nvarchar(50),
    管材 nvarchar(50),
    检漏方式 nvarchar(50),
    漏水方式 nvarchar(50),
    漏水部位 nvarchar(50),
    漏水原因 nvarchar(100),
    复核情况说明 nvarchar(500)
);
