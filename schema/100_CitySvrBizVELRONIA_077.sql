-- 077's AutoFixYHHandMan: a hidden danger event whose work order has left the flow is flagged deleted (是否删除), and
-- only events not deleted are taken.
ALTER TABLE 绍兴隐患事件表 ADD 是否删除 int;

-- GetDeviceRepairPoints: the leak repairs (绍兴检漏事件表) it maps are those not deleted and not void.
ALTER TABLE 绍兴检漏事件表 ADD 是否删除 int, 事件状态 nvarchar(20);
