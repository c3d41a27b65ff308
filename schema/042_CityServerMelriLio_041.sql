-- 041's reads of 042's hydrant tables: a hydrant's GUID, area and deleted flag, and its maintenance feedback's fields
-- (StatisticsManageOper.GetHydrantsMaintenanceInfo, FirePlugOper's statistics).
ALTER TABLE 消防栓台账表 ADD GUID varchar(50) NULL;
ALTER TABLE 消防栓台账表 ADD 区域名称 nvarchar(100) NULL;
ALTER TABLE 消防栓台账表 ADD 是否删除 int NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 消防栓是否完好 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 放水量 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 使用状态 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 到场拍照 nvarchar(1000) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 结束拍照 nvarchar(1000) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 维护耗材 nvarchar(200) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD GIS图层 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 备注 nvarchar(500) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 到场时间 datetime NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 反馈坐标 nvarchar(100) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 余氯 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 浊度 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD PH nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 反馈人 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 压力 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 管网所 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 消防栓具体位置 nvarchar(200) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 形式 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 有无消防闸门 nvarchar(20) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 发现问题 nvarchar(500) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 消防使用性质 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 放水时间 nvarchar(50) NULL;
ALTER TABLE 设备养护消防栓记录表 ADD 与GIS吻合情况 nvarchar(50) NULL;
-- The layer of a survey problem's device (PCPatrolOper.GetPCStatisticsInfo counts valves and hydrants by it).
ALTER TABLE 普查问题上报事件表 ADD GIS图层 nvarchar(50) NULL;
-- The work order of the facilities' event that a survey problem belongs to (041's WorkContextSync).
ALTER TABLE 普查问题上报事件表 ADD 附属设施工单编号 varchar(50) NULL;
-- What a survey problem's assignment to the repair system (041's CaseManageOper.pcAassign) reads of it.
ALTER TABLE 普查问题上报事件表 ADD 上报站点 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 维护内容 nvarchar(200) NULL;
ALTER TABLE 普查问题上报事件表 ADD 处结时限 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 联系电话 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 工作内容 nvarchar(500) NULL;
ALTER TABLE 普查问题上报事件表 ADD 设备选择 nvarchar(200) NULL;
ALTER TABLE 普查问题上报事件表 ADD 设施编号 nvarchar(50) NULL;
ALTER TABLE 普查问题上报事件表 ADD 设施口径 nvarchar(50) NULL;
-- A survey problem's repair remark, whether its result is told to the district, and the other problems reported with it
-- (041's CaseManageOper.FaultByDept, PcExportEventBoxInfo).
ALTER TABLE 普查问题上报事件表 ADD 维修备注 nvarchar(500) NULL;
ALTER TABLE 普查问题上报事件表 ADD 处理结果通知区所 nvarchar(10) NULL;
ALTER TABLE 普查问题上报事件表 ADD 其他问题上报 nvarchar(500) NULL;
