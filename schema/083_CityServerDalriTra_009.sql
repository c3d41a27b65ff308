-- 009: the step a case is at, which its cases to send back list (GetCaseOverViewListForDrawBack reads 活动名称 of 工单流程状态表).
ALTER TABLE 工单流程状态表 ADD 活动名称 varchar(50) NULL;
