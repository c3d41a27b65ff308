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
