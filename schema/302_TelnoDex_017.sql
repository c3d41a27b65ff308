-- 017's GIS updates (rest/services/telralia.svc GisUpdate/*): the audit state of a gathered feature (审核状态: 待审核 is
-- set on the list's reading for those neither updated nor closed and not imported from the point and line tables).
ALTER TABLE CIV_PATROL_ATT_REPORT ADD 审核状态 nvarchar(20);
