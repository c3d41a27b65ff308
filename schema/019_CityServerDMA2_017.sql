-- 017's leak reports (rest/services/telralia.svc ALFormList, MLCompanyByMonth, ALLeakByYear, GetAllLeakage, GetLeakageBy*):
-- the columns they read of 019's leak events: when it was dug, the pipe's diameter (DN..), the part, the branch company,
-- the event's state, how it was handled and the cause found.
ALTER TABLE 检漏_明漏事件表 ADD 开挖时间 datetime, 管径 nvarchar(20), 部位 nvarchar(50), 分公司 nvarchar(100), 事件状态 nvarchar(20), 处理方式 nvarchar(50), 分析原因 nvarchar(100);
ALTER TABLE 检漏_暗漏事件表 ADD 开挖时间 datetime, 管径 nvarchar(20), 部位 nvarchar(50), 分公司 nvarchar(100), 事件状态 nvarchar(20), 处理方式 nvarchar(50), 分析原因 nvarchar(100);
-- The case manager's fields of the leak events that the leak workflows report (ImportHistoryDataByExcel's cases).
ALTER TABLE 检漏_明漏事件表 ADD 事件编号 nvarchar(50), 事件名称 nvarchar(50), 工单编号 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新时间 datetime, 更新状态 nvarchar(50);
ALTER TABLE 检漏_暗漏事件表 ADD 事件编号 nvarchar(50), 事件名称 nvarchar(50), 工单编号 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新时间 datetime, 更新状态 nvarchar(50);

-- 017's repair statistics (CaseManage/GetMaintenanceList): the repair cases' work order and event numbers, who built the
-- repair (施工者), whether it belongs to the water company (是否归属自来水) and the station that handled it.
ALTER TABLE 维修_抢维修事件工单表 ADD 工单编号 nvarchar(50), 事件编号 nvarchar(50), 施工者 nvarchar(200), 是否归属自来水 nvarchar(10), 处理站点 nvarchar(200);
-- 017's repair event boxes (EventManage/GetEventOverview, ...ForHeat): the case manager's fields of the repair events and
-- the pipe's diameter (DN..).
ALTER TABLE 维修_抢维修事件工单表 ADD 事件名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(50), 更新时间 datetime, 更新状态 nvarchar(50), 是否置顶 int, 管径 nvarchar(20);
-- The repair report's fields that UpdateErrorEvent reports again as a new repair event.
ALTER TABLE 维修_抢维修事件工单表 ADD 维修类型 nvarchar(50), 示范区 nvarchar(50), 用户名称 nvarchar(100), 用户电话 nvarchar(50), 登记情况 nvarchar(200), 施工票图片 nvarchar(500), 上报录音 nvarchar(500), 备注 nvarchar(500);
