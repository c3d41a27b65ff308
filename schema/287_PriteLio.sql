-- 287_PriteLio: the flow its SyncEquipMaintenanceInfo (033's SyncOper) starts a repair case in; its tables are in
-- schema/053_CityServerMaintenance_033.sql and schema/033_CityServerSelveLiaDevice.sql.

-- The repair flow 设备维修流程 as the sync and the flow's hooks (Interface.PatrolInterface) run it: reported (设备维修上报), handled
-- by its reporter (维修自处理), closed in the office system (维修OA处理, the activity 81 the sync hands over to), all in the hands of
-- the office system's repair administrator (OA维修流程管理员) of the role 设备管理系统_OA; the event 设备维修 (SBWX) of 设备管理_维修记录表.
INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (81, N'OA维修流程管理员', 'oawx', 0);
INSERT INTO FLOW_GROUPS (机构ID, 名称, 编码, 类型, 级别, INDEXORDER, 主管人) VALUES (81, N'设备管理系统_OA', '2-81', 2, 1, 81, 0);
INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (81, 81);
INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (8, N'设备维修流程', 8, 5, 1, 'SBWX', N'设备管理', 0, 1, 2026);
INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) VALUES
    (79, 8, 1, N'设备维修上报', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1), (80, 8, 2, N'维修自处理', 0, 1, 1, 2, 0, 0, 0, 0, 0, 2, 1), (81, 8, 3, N'维修OA处理', 2, 1, 1, 2, 0, 0, 0, 0, 0, 3, 1);
INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (8, 1, 1, 2, 0, 0, 0), (8, 2, 2, 3, 0, 0, 0);
INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (79, 81), (80, 81), (81, 81);
INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (N'设备维修', N'设备管理', 'SBWX', N'设备管理_维修记录表', N'设备名称', N',业务系统', 1, 1);
INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'设备维修', N'设备维修流程');
INSERT INTO 工单流程配置表 (流程名称, 接口配置) VALUES (N'设备维修流程', 'CityServer.SelveLia.Device.dll');
INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (N'设备维修流程', N'设备维修上报', N'上报', N'设备管理_维修记录表', N'上报人部门,上报人名称,维修人,维修时间,维修原因,处理过程,处理结果,来源,上报人ID,维修人ID,操作人ID,操作人,操作时间,PcUrl,AppUrl,事件状态'),
    (N'设备维修流程', N'维修自处理', N'办理关单', N'设备管理_维修记录表', N'上报人部门,上报人名称,维修人,维修时间,维修原因,处理过程,处理结果,来源,上报人ID,维修人ID,操作人ID,操作人,操作时间,PcUrl,AppUrl,事件状态'), (N'设备维修流程', N'维修OA处理', N'办理', N'设备管理_维修记录表', N'上报人部门,上报人名称,维修人,维修时间,维修原因,处理过程,处理结果,来源,上报人ID,维修人ID,操作人ID,操作人,操作时间,PcUrl,AppUrl,事件状态');

-- The fields its steps fill in (the sync's values).
INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES
    (N'设备管理_维修记录表', N'上报人部门', N'上报人部门', N'维修', N'文本', N'文本框', 0, '', 1, 1),
    (N'设备管理_维修记录表', N'上报人名称', N'上报人名称', N'维修', N'文本', N'文本框', 0, '', 1, 2),
    (N'设备管理_维修记录表', N'维修人', N'维修人', N'维修', N'文本', N'文本框', 0, '', 1, 3),
    (N'设备管理_维修记录表', N'维修时间', N'维修时间', N'维修', N'文本', N'文本框', 0, '', 1, 4),
    (N'设备管理_维修记录表', N'维修原因', N'维修原因', N'维修', N'文本', N'文本框', 0, '', 1, 5),
    (N'设备管理_维修记录表', N'处理过程', N'处理过程', N'维修', N'文本', N'文本框', 0, '', 1, 6),
    (N'设备管理_维修记录表', N'处理结果', N'处理结果', N'维修', N'文本', N'文本框', 0, '', 1, 7),
    (N'设备管理_维修记录表', N'来源', N'来源', N'维修', N'文本', N'文本框', 0, '', 1, 8),
    (N'设备管理_维修记录表', N'上报人ID', N'上报人ID', N'维修', N'文本', N'文本框', 0, '', 1, 9),
    (N'设备管理_维修记录表', N'维修人ID', N'维修人ID', N'维修', N'文本', N'文本框', 0, '', 1, 10),
    (N'设备管理_维修记录表', N'操作人ID', N'操作人ID', N'维修', N'文本', N'文本框', 0, '', 1, 11),
    (N'设备管理_维修记录表', N'操作人', N'操作人', N'维修', N'文本', N'文本框', 0, '', 1, 12),
    (N'设备管理_维修记录表', N'操作时间', N'操作时间', N'维修', N'文本', N'文本框', 0, '', 1, 13),
    (N'设备管理_维修记录表', N'PcUrl', N'PcUrl', N'维修', N'文本', N'文本框', 0, '', 1, 14),
    (N'设备管理_维修记录表', N'AppUrl', N'AppUrl', N'维修', N'文本', N'文本框', 0, '', 1, 15),
    (N'设备管理_维修记录表', N'事件状态', N'事件状态', N'维修', N'文本', N'文本框', 0, '', 1, 16);
