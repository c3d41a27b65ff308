-- 057 DALRERO: the meter centre's messages (a meter removal or installation case's site feedback, as its flow hook
-- PatrolInterface merges it in; updateNoticeState marks one read).
CREATE TABLE 表务中心消息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    用户名 nvarchar(100),
    用户号 nvarchar(50),
    用户地址 nvarchar(200),
    用水地址 nvarchar(200),
    现场图片 nvarchar(1000),
    现场视频 nvarchar(1000),
    现场反馈 nvarchar(1000),
    是否已读 int,
    录入时间 datetime,
    流程名称 nvarchar(100)
);
