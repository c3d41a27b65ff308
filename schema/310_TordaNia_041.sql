-- 041's reads of a valve operation record (CaseManageOper.GetValveStateChangeRecord): the device chosen and its area.
ALTER TABLE 闸门操作内容表 ADD 设备选择 nvarchar(200) NULL;
ALTER TABLE 闸门操作内容表 ADD 所属分区 nvarchar(100) NULL;
-- The repair events that an area's analysis (RegionCase.GetRegionAnalysisCase) finds by their position: name, position, deleted flag.
ALTER TABLE 管道维修事件表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 管道维修事件表 ADD 坐标位置 varchar(100) NULL;
ALTER TABLE 管道维修事件表 ADD 是否删除 int NULL;
ALTER TABLE 附属设施事件表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 坐标位置 varchar(100) NULL;
ALTER TABLE 附属设施事件表 ADD 是否删除 int NULL;
ALTER TABLE 暗漏维修事件表 ADD 事件名称 nvarchar(50) NULL;
ALTER TABLE 暗漏维修事件表 ADD 坐标位置 varchar(100) NULL;
ALTER TABLE 暗漏维修事件表 ADD 是否删除 int NULL;
-- 041's patrol work orders' sync (CaseManageOper.WorkContextSync): an order's number, its source and the remark it writes.
ALTER TABLE 附属设施事件表 ADD 工单编号 varchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 信息来源 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 备注 nvarchar(500) NULL;
-- The facilities' event that the repair service's survey assignment (310's SyncOper.SyncPcAssignInfo, for 041's pcAassign) reports.
ALTER TABLE 附属设施事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 上报人名称 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 上报时间 datetime NULL;
ALTER TABLE 附属设施事件表 ADD GIS图层 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 设施故障地址 nvarchar(200) NULL;
ALTER TABLE 附属设施事件表 ADD 设施类别 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 维护内容 nvarchar(200) NULL;
ALTER TABLE 附属设施事件表 ADD 事件内容 nvarchar(200) NULL;
ALTER TABLE 附属设施事件表 ADD 处结时限 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 派工时间 datetime NULL;
ALTER TABLE 附属设施事件表 ADD 联系人 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 联系电话 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 派工人 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 处理站点 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 设备选择 nvarchar(200) NULL;
ALTER TABLE 附属设施事件表 ADD GIS编号 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 现场图片 nvarchar(1000) NULL;
ALTER TABLE 附属设施事件表 ADD 设施编号 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 设施口径 nvarchar(50) NULL;
ALTER TABLE 附属设施事件表 ADD 事件状态 nvarchar(20) NULL;
ALTER TABLE 附属设施事件表 ADD 更新时间 datetime NULL;
ALTER TABLE 附属设施事件表 ADD 更新状态 nvarchar(50) NULL;
-- The repair system's orders that 041's survey fault ledger and export (CaseManageOper.FaultByDept, PcExportEventBoxInfo) join
-- through its linked server (the stand-in's own tables): an order's fault cause, facility number and calibre.
ALTER TABLE 附属设施工单表 ADD 故障原因 nvarchar(200) NULL;
ALTER TABLE 附属设施工单表 ADD 设施编号 nvarchar(50) NULL;
ALTER TABLE 附属设施工单表 ADD 设施口径 nvarchar(50) NULL;
