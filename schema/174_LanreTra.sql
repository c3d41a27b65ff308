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
