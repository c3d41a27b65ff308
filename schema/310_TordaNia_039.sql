-- 039's RenmeVexBi repair statistics (GetHydrantRepairData, GetValveRepairData) on 310's facility work orders: the upkeep
-- date they count by and the deleted flag.
ALTER TABLE 附属设施工单表 ADD 维护日期 datetime NULL;
ALTER TABLE 附属设施工单表 ADD 是否删除 int NULL;
