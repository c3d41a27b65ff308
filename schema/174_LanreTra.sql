-- 174_LanreTra's leak repair events, which its pipe burst list, leak and repair statistics read beside 093's hot line events:
-- 明漏/暗漏 (事件类型), 管道漏水 or 施工损坏 (事件内容), the diameter reported and verified (口径, 口径_验证: 'DN100'...), the station
-- that reported it and the one that deals with it.
CREATE TABLE 检漏维修事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    事件名称 nvarchar(50),
    事件类型 nvarchar(50),
    事件内容 nvarchar(200),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(100),
    上报站点 nvarchar(100),
    上报时间 datetime,
    处理站点 nvarchar(100),
    口径 nvarchar(20),
    口径_验证 nvarchar(20),
    漏点位置 nvarchar(200),
    坐标位置 nvarchar(100)
);

-- The hot line events' kind of fault (HOTXX_20: 爆管, a pipe burst) that its burst list reads beside them (093's table).
ALTER TABLE 热线上报事件表 ADD HOTXX_20 nvarchar(100) NULL;

-- The projects (工程管理项目表: its kind 外来资金/技改/大修理, whether it is a major one, its station and dates) and their site logs
-- (工程管理现场信息表: a day's progress in percent, its pictures by kind, what was done and where), which its project jobs read.
CREATE TABLE 工程管理项目表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    项目类别 nvarchar(50),
    项目名称 nvarchar(200),
    项目批复号 nvarchar(100),
    工程合同编号 nvarchar(100),
    计划资金 nvarchar(50),
    资金来源 nvarchar(100),
    计划区域 nvarchar(200),
    计划开始实施时间 datetime,
    计划结束实施时间 datetime,
    立项申请时间 datetime,
    处理站点 nvarchar(100),
    施工班组 nvarchar(100),
    工程概况 nvarchar(2000),
    是否重大项目 nvarchar(10),
    立项会签部门 nvarchar(500),
    项目实施计划批复单 nvarchar(500),
    竣工会签部门 nvarchar(500),
    竣工批复意见 nvarchar(500),
    上报人名称 nvarchar(50),
    上报时间 datetime
);
CREATE TABLE 工程管理现场信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    当日日期 datetime,
    天气 nvarchar(50),
    完成进度 nvarchar(20),
    工程完成情况 nvarchar(2000),
    当前位置 nvarchar(200),
    需要协调问题 nvarchar(2000),
    隐蔽工程 nvarchar(2000),
    覆土深度 nvarchar(2000),
    回填材料 nvarchar(2000),
    管道接点 nvarchar(2000),
    管沟深度 nvarchar(2000),
    试验照片 nvarchar(2000),
    录音说明 nvarchar(2000),
    录入人 nvarchar(50)
);
