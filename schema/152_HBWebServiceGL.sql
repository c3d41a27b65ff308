-- 152's web service for the meter installation system, on 218's GLInterfaceFor3H_New: the customers' payment bills
-- that PayCost marks paid (by 付费编号), and the totals that 218's ChangeTools.AfterTableEdit_YHFFXXB writes back to
-- the installation order (029's 户表报装工单表) of the bill's 工单编号.
CREATE TABLE 户表_用户付费信息表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    工单编号 nvarchar(50),
    付费编号 nvarchar(50),
    付费状态 nvarchar(20),
    付费时间 datetime,
    总计 decimal(18, 2)
);

ALTER TABLE 户表报装工单表 ADD 应收工程款 decimal(18, 2) NULL, 已收总金额 decimal(18, 2) NULL, 未收总金额 decimal(18, 2) NULL, 剩余总金额 decimal(18, 2) NULL;

-- The payment records' columns that 055 enters and lists (AddPayRecordInfo, GetPayRecordInfoList).
ALTER TABLE 户表_用户付费信息表 ADD 项目工程款 decimal(18, 2) NULL, 勘查设计费 decimal(18, 2) NULL, 管道建设工程款 decimal(18, 2) NULL, 付费截止日期 datetime NULL, 通知日期 datetime NULL, 付费说明 nvarchar(500) NULL, 操作人 nvarchar(50) NULL, 操作时间 datetime NULL;
