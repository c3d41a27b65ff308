-- 098_CitySvrBizMiveLor: an order's state (1 draft, 4 delay asked, 5 return asked, 7 to do, 10 finished by the
-- crew, 11 done), whether it stands, whether it is urgent (SetEmergency) and the day it was received, on 179's orders.
ALTER TABLE [CIV_GD_WX_CASELIST] ADD [工单状态] INT NULL, [是否存在] INT NULL, [IsEmergency] INT NULL, [接报日期] DATETIME NULL;
