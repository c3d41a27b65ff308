-- 041's reads of a valve operation record (CaseManageOper.GetValveStateChangeRecord): the device chosen and its area.
ALTER TABLE 闸门操作内容表 ADD 设备选择 nvarchar(200) NULL;
ALTER TABLE 闸门操作内容表 ADD 所属分区 nvarchar(100) NULL;
