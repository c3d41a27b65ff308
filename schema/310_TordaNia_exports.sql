-- 310 TordaNia's hotline orders uploaded from a workbook (uploadDataForGDByExcel): the acceptor its form gives the pipe repair
-- event it reports (管道维修上报, saved into 管道维修事件表 with the form's other values).
ALTER TABLE 管道维修事件表 ADD 受理人 nvarchar(50) NULL;
