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

-- The engineering logs that getLogSuperviseInfo lists together (the site reports, the inspection logs, the contact sheets'
-- logs), with the columns it reads of each.
CREATE TABLE 工程现场上报表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    现场图片 nvarchar(1000),
    质量情况 nvarchar(500),
    安全情况 nvarchar(500),
    施工现场情况 nvarchar(500),
    文明施工情况 nvarchar(500),
    安全隐患描述 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 datetime,
    当前进度 nvarchar(100),
    管道完成长度 nvarchar(50)
);

CREATE TABLE 工程稽查日志表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    照片 nvarchar(1000),
    质量情况 nvarchar(500),
    安全情况 nvarchar(500),
    施工现场情况 nvarchar(500),
    文明施工情况 nvarchar(500),
    描述 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 datetime,
    当前进度 nvarchar(100)
);

CREATE TABLE 工程类工程联系单日志表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    照片 nvarchar(1000),
    施工现场情况 nvarchar(500),
    描述 nvarchar(1000),
    上报人 nvarchar(50),
    上报时间 datetime,
    当前进度 nvarchar(100)
);

-- The quality supervision orders (getGualityControlInfo, deleteQualityInfo).
CREATE TABLE 质量监管工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50),
    描述 nvarchar(1000),
    照片 nvarchar(1000),
    备注 nvarchar(500),
    上报人名称 nvarchar(50),
    上报时间 datetime,
    整改结果 nvarchar(500),
    整改时限 nvarchar(50),
    不合格项 nvarchar(500),
    整改人 nvarchar(50),
    整改照片 nvarchar(1000),
    整改时间 datetime
);

-- The billing system's customers (BHMIS.da_khxx, read through the linked server BHMIS; the stand-in's linked servers are
-- its own database): customer number KHH, name, account name, mobile, collection number, charge type, phone, account,
-- balance, address, bank branch and number, ID card, mail.
CREATE TABLE da_khxx (
    KHH nvarchar(50),
    KHMC nvarchar(100),
    KHM nvarchar(100),
    SJHM nvarchar(50),
    TSH nvarchar(50),
    SFLX nvarchar(50),
    LXDH nvarchar(50),
    ZH nvarchar(50),
    ZHYE nvarchar(50),
    TXDZ nvarchar(200),
    YHFLC nvarchar(100),
    YHBH nvarchar(50),
    SFZBH nvarchar(50),
    EMAIL nvarchar(100)
);

-- The meter hook-up lists (getMeterHookInfo): the meters installed (工程发表单), the users they are hooked to
-- (工程发表用户信息表, by 水表用户号) and the orders of those users' projects, by their kind.
CREATE TABLE 工程发表单 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    装表位置 nvarchar(200),
    发表凭证 nvarchar(200),
    装表人 nvarchar(50),
    装表时间 datetime,
    水表口径 nvarchar(50),
    表身号 nvarchar(50),
    水表低度 nvarchar(50),
    用途 nvarchar(50),
    水表用户号 nvarchar(50)
);

CREATE TABLE 工程发表用户信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    水表用户号 nvarchar(50),
    用户名 nvarchar(100),
    用户手机 nvarchar(50),
    用户身份证号 nvarchar(50),
    工单编号 nvarchar(50)
);

CREATE TABLE 居民新装与改装工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    用户名 nvarchar(100),
    工程编号 nvarchar(50)
);

CREATE TABLE 单位用户工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    用户名 nvarchar(100),
    工程编号 nvarchar(50)
);

CREATE TABLE 改造工程工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程名称 nvarchar(100)
);

-- A case's users' meters (getUserMeterInfo, ImportUserInfo, getBackUserMeterInfo, BackUserMeter; the flow hook sets
-- their 水表状态 as the case moves on).
CREATE TABLE 居民用户水表表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    申请人 nvarchar(100),
    申请人电话 nvarchar(50),
    申请人身份证 nvarchar(50),
    申请人地址 nvarchar(200),
    表身号 nvarchar(50),
    材质 nvarchar(50),
    类别 nvarchar(50),
    水表口径 nvarchar(50),
    型号 nvarchar(50),
    水表状态 nvarchar(50),
    更新时间 datetime
);

-- The meter centre's flows' order tables that the flow hook (PatrolInterface) numbers (工程编号, by year or by year and month)
-- and, for 故障调表 and 销户, merges into 表务中心消息表 (the user and the site's pictures, video and feedback).
CREATE TABLE 故障调表工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50),
    事件名称 nvarchar(100),
    用户名 nvarchar(100),
    用户号 nvarchar(50),
    用户地址 nvarchar(200),
    用水地址 nvarchar(200),
    现场图片 nvarchar(1000),
    拆表视频 nvarchar(1000),
    反馈备注 nvarchar(1000)
);

CREATE TABLE 销户工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50),
    事件名称 nvarchar(100),
    用户名 nvarchar(100),
    用户号 nvarchar(50),
    用户地址 nvarchar(200),
    用水地址 nvarchar(200),
    现场图片 nvarchar(1000),
    拆表视频 nvarchar(1000),
    反馈备注 nvarchar(1000)
);

CREATE TABLE 改造工程事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50)
);

CREATE TABLE 市政工程事件工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50)
);

CREATE TABLE 污水入网工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50)
);

CREATE TABLE 污水征询工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50)
);

CREATE TABLE 用户管道工单表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    工程编号 nvarchar(50)
);
