-- 078 MELREDEX: the safety protection agreement (安全保护协议书) of a third-party construction event (302's
-- 第三方施工事件表), one of the five documents its one-picture board counts. (After 302's file, which creates the table.)
ALTER TABLE 第三方施工事件表 ADD 安全保护协议书 varchar(500);
