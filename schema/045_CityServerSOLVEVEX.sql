-- 045 SOLVEVEX (rest/services/solvevex.svc): the meters of the water user database (connection "usercharge": 018's
-- WaterMeterInfo with 019's columns) that its sync also fills with the company, the meter book and the reader. The
-- readings of a year WaterUseInfoyyyy are made by the sync; the billing system's zd_yhxx and zd_cbxx are read through
-- the linked server SQL_ORACLE.
ALTER TABLE WaterMeterInfo ADD 所属公司 nvarchar(100) NULL;
ALTER TABLE WaterMeterInfo ADD 表册号 nvarchar(100) NULL;
ALTER TABLE WaterMeterInfo ADD 抄表员 nvarchar(50) NULL;
