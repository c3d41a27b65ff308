-- 098_CitySvrBizMiveLor: an order's state (1 draft, 4 delay asked, 5 return asked, 7 to do, 10 finished by the
-- crew, 11 done), whether it stands, whether it is urgent (SetEmergency) and the day it was received, on 179's orders.
ALTER TABLE [CIV_GD_WX_CASELIST] ADD [工单状态] INT NULL, [是否存在] INT NULL, [IsEmergency] INT NULL, [接报日期] DATETIME NULL;
-- The dispatch (Assign) writes the order's area (the company it goes to), its inner area manager and the dispatch times.
ALTER TABLE [CIV_GD_WX_CASELIST] ADD [所属区域] NVARCHAR(100) NULL, [内部片管名称] NVARCHAR(50) NULL, [内部片管ID] INT NULL, [值班员派遣时间] DATETIME NULL, [站长派遣时间] DATETIME NULL;
-- The site pictures of the order (TransImg), as DownPic/<case>/<file> names.
ALTER TABLE [CIV_GD_WX_CASELIST] ADD [现场图片] NVARCHAR(2000) NULL;
