-- 181: the third-party works' columns that their station's workbook reads and filters by (管控级别, the drawings had, the safety
-- publicity photos, the progress).
ALTER TABLE 第三方施工事件表 ADD 管控级别 nvarchar(50) NULL;
ALTER TABLE 第三方施工事件表 ADD 是否有GIS图 nvarchar(10) NULL;
ALTER TABLE 第三方施工事件表 ADD 是否有竣工图 nvarchar(10) NULL;
ALTER TABLE 第三方施工事件表 ADD 安全宣传照片 nvarchar(2000) NULL;
ALTER TABLE 第三方施工事件表 ADD 施工进度 nvarchar(100) NULL;
