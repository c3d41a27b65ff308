-- 025 DorleLix (its event lists and the connections' task lists): columns it reads of tables that earlier files create, so this
-- file loads after 058's, 097's and 179's. The connections (碰通, 097's CIV_TOUCHPASS) are the main table of the event 碰通事件上报
-- (the task lists read its configuration with 事件主表 = 'CIV_TOUCHPASS'): the event's own columns, the connection's project and
-- pipe, its tester and the valve and regulator operators; its tests (CIV_TOUCHPASS_TEST) by event number and kind.
ALTER TABLE [CIV_TOUCHPASS] ADD [事件名称] NVARCHAR(50) NULL, [上报人名称] NVARCHAR(50) NULL, [上报人部门] NVARCHAR(100) NULL,
    [上报时间] DATETIME NULL, [更新时间] DATETIME NULL, [上报站点] NVARCHAR(100) NULL, [处理站点] NVARCHAR(100) NULL,
    [更新状态] NVARCHAR(50) NULL, [坐标位置] NVARCHAR(200) NULL, [是否置顶] INT NULL, [是否删除] INT NULL,
    [碰通编号] NVARCHAR(50) NULL, [结束时间] DATETIME NULL, [工程编号] NVARCHAR(50) NULL, [工程名称] NVARCHAR(200) NULL,
    [施工地点] NVARCHAR(200) NULL, [施工单位] NVARCHAR(200) NULL, [管径] NVARCHAR(50) NULL, [材质] NVARCHAR(50) NULL,
    [压力级制] NVARCHAR(50) NULL, [坐标] NVARCHAR(200) NULL, [备注] NVARCHAR(500) NULL, [检测人员] NVARCHAR(50) NULL,
    [阀门调压人员] NVARCHAR(50) NULL, [调压器调压人员] NVARCHAR(50) NULL;
ALTER TABLE [CIV_TOUCHPASS_TEST] ADD [事件编号] NVARCHAR(50) NULL, [检测类别] NVARCHAR(50) NULL, [检测人员] NVARCHAR(50) NULL,
    [检测状态] NVARCHAR(50) NULL;

-- The third-party works (179's CIV_THREEPART_CONSTRUCTION) as the construction events' list reads them, and their follow-ups
-- by event number (the construction overview and the works' export).
ALTER TABLE [CIV_THREEPART_CONSTRUCTION] ADD [预计完工日期] DATETIME NULL;
ALTER TABLE [CIV_THREEPART_CONSTUCTION_FOLLOW] ADD [事件编号] NVARCHAR(500) NULL, [是否删除] INT NULL;

-- A leak report's details (058's 检漏事件上报表) as an event's information reads them.
ALTER TABLE 检漏事件上报表 ADD 事件地址 nvarchar(200), 事件类型 nvarchar(50), 事件描述 nvarchar(500), 现场图片 nvarchar(1000), 现场录音 nvarchar(1000);

-- The valve and regulator feedbacks of a connection (097's) by their work order, as the doing boxes of the valve and regulator
-- flows (配合开关阀门, 配合开关调压器) join them.
ALTER TABLE [阀门碰通反馈表] ADD [工单编号] NVARCHAR(50) NULL, [施工单位] NVARCHAR(200) NULL, [工作日期] NVARCHAR(50) NULL, [GIS编号] NVARCHAR(50) NULL;
ALTER TABLE [老调压器碰通反馈表] ADD [工单编号] NVARCHAR(50) NULL, [施工单位] NVARCHAR(200) NULL, [工作日期] NVARCHAR(50) NULL;
