-- 017's GIS updates (rest/services/telralia.svc GisUpdate/*): the audit state of a gathered feature (审核状态: 待审核 is
-- set on the list's reading for those neither updated nor closed and not imported from the point and line tables).
ALTER TABLE CIV_PATROL_ATT_REPORT ADD 审核状态 nvarchar(20);
-- Who audited it, with what opinion and when (GisUpdate/{userId}/CheckProject).
ALTER TABLE CIV_PATROL_ATT_REPORT ADD 审核人 nvarchar(50), 审核意见 nvarchar(500), 审核时间 datetime;
-- The event's remark that GetGisProperty gives with the update.
ALTER TABLE CIV_PATROL_ATT_REPORT ADD 事件备注 nvarchar(500);

-- 017's project workflow (UpdateProcessNode, AddProjectReviewData, CommitProject, GoBackNode, WareHousingUpdateProcessNode,
-- the case box for projects): the project management events (工程管理事件表) that a gathering project belongs to
-- (CIV_PATROL_ATT_PROJECT.工程事件编号): the project, its review, its completion papers, its storing into the GIS and its
-- record number (备案号).
ALTER TABLE CIV_PATROL_ATT_PROJECT ADD 工程事件编号 nvarchar(50);
CREATE TABLE 工程管理事件表 (
    ID int IDENTITY(1,1) PRIMARY KEY,
    事件编号 nvarchar(50),
    工程编号 nvarchar(50),
    工程名称 nvarchar(200),
    工程类型 nvarchar(50),
    所属营业分公司 nvarchar(100),
    最大管径 nvarchar(20),
    建设单位 nvarchar(200),
    转递部门 nvarchar(100),
    审核日期 datetime,
    审核人员 nvarchar(50),
    审核情况 nvarchar(500),
    工作量成果资料 nvarchar(500),
    竣工验收资料 nvarchar(500),
    竣工测量负责人 nvarchar(50),
    竣工测量单位名称 nvarchar(200),
    竣工测量联系电话 nvarchar(50),
    录入日期 datetime,
    录入人员 nvarchar(50),
    成功入库情况 nvarchar(50),
    备案号 nvarchar(50),
    是否删除 int,
    -- the case manager's fields of an event (the project workflow's cases: UpdateProcessNode, GoBackNode; the case and event boxes)
    事件名称 nvarchar(50),
    事件状态 nvarchar(20),
    上报人名称 nvarchar(50),
    上报人部门 nvarchar(50),
    上报时间 datetime,
    上报站点 nvarchar(50),
    处理站点 nvarchar(50),
    更新时间 datetime,
    更新状态 nvarchar(50),
    工单编号 nvarchar(50),
    坐标位置 nvarchar(100),
    是否置顶 int
);
