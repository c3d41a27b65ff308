-- 039_CityServerIntegratedServer's columns of 081's hotline events (热线事件上报表): when an event was reported, whether it
-- was deleted and its state (已处理, 直接关闭: done), by which hotline/getCaseCount counts the received and done events.
ALTER TABLE 热线事件上报表 ADD 上报时间 datetime NULL;
ALTER TABLE 热线事件上报表 ADD 是否删除 int NULL;
ALTER TABLE 热线事件上报表 ADD 事件状态 nvarchar(50) NULL;
