-- 034 BRAVIRO (rest/services/braviro.svc): the meters of the water user database (connection "usercharge": 018's
-- WaterMeterInfo with 019's columns) that its district meter lists read also name the meter's place. Its area alarms
-- read 019's DMA tables; its sync makes its own meters and readings in the "user" connection's database.
ALTER TABLE WaterMeterInfo ADD 水表地址 nvarchar(200) NULL;
