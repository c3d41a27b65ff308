-- 033's syncs from the equipment office system (287's PriteLio web service, SyncOper.SyncEquipInfo): the columns of
-- the device ledger that they write beside 053's.
ALTER TABLE 设备管理_设备台账表_设备 ADD 制造商 nvarchar(200) NULL, 备注 nvarchar(500) NULL, 采购时间 datetime NULL, 操作人 nvarchar(50) NULL, 操作时间 datetime NULL, 操作人ID nvarchar(50) NULL;
