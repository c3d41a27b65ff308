-- 310 TordaNia's data fixes (CaseManageREST): the columns and table their SQL names that schema/310_TordaNia.sql has not.
-- The paving layers' length, width and depth whose volumes UpdateLsTjData fills in, on the pipe repair and hidden leak orders.
ALTER TABLE 管道维修工单表 ADD 柏油长 float NULL, 柏油宽 float NULL, 柏油深 float NULL;
ALTER TABLE 管道维修工单表 ADD 混凝土长 float NULL, 混凝土宽 float NULL, 混凝土深 float NULL;
ALTER TABLE 管道维修工单表 ADD 花砖长 float NULL, 花砖宽 float NULL, 花砖深 float NULL;
ALTER TABLE 管道维修工单表 ADD 垫层长 float NULL, 垫层宽 float NULL, 垫层深 float NULL;
ALTER TABLE 管道维修工单表 ADD 素土长 float NULL, 素土宽 float NULL, 素土深 float NULL;
ALTER TABLE 管道维修工单表 ADD 稀泥长 float NULL, 稀泥宽 float NULL, 稀泥深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 柏油长 float NULL, 柏油宽 float NULL, 柏油深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 混凝土长 float NULL, 混凝土宽 float NULL, 混凝土深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 花砖长 float NULL, 花砖宽 float NULL, 花砖深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 垫层长 float NULL, 垫层宽 float NULL, 垫层深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 素土长 float NULL, 素土宽 float NULL, 素土深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 稀泥长 float NULL, 稀泥宽 float NULL, 稀泥深 float NULL;
-- The works measured that UpdateCaseTjData reckons its volumes from (backfill, manhole, meter pit, excavation), and the
-- excavation's volume it writes; the facility orders' pipe size, measures and volumes.
ALTER TABLE 管道维修工单表 ADD 回填水稳长 float NULL, 回填水稳宽 float NULL, 回填水稳深 float NULL;
ALTER TABLE 管道维修工单表 ADD 回填石硝长 float NULL, 回填石硝宽 float NULL, 回填石硝深 float NULL;
ALTER TABLE 管道维修工单表 ADD 松填原土长 float NULL, 松填原土宽 float NULL, 松填原土深 float NULL;
ALTER TABLE 管道维修工单表 ADD 表井砌长 float NULL, 表井砌宽 float NULL, 表井砌深 float NULL;
ALTER TABLE 管道维修工单表 ADD 人孔井砌内径 float NULL, 人孔井砌深 float NULL, 路面刨掘体积 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 回填水稳长 float NULL, 回填水稳宽 float NULL, 回填水稳深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 回填石硝长 float NULL, 回填石硝宽 float NULL, 回填石硝深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 松填原土长 float NULL, 松填原土宽 float NULL, 松填原土深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 表井砌长 float NULL, 表井砌宽 float NULL, 表井砌深 float NULL;
ALTER TABLE 暗漏维修工单表 ADD 人孔井砌内径 float NULL, 人孔井砌深 float NULL, 路面刨掘体积 float NULL;
ALTER TABLE 附属设施工单表 ADD 管道口径 float NULL;
ALTER TABLE 附属设施工单表 ADD 回填水稳长 float NULL, 回填水稳宽 float NULL, 回填水稳深 float NULL;
ALTER TABLE 附属设施工单表 ADD 回填石硝长 float NULL, 回填石硝宽 float NULL, 回填石硝深 float NULL;
ALTER TABLE 附属设施工单表 ADD 松填原土长 float NULL, 松填原土宽 float NULL, 松填原土深 float NULL;
ALTER TABLE 附属设施工单表 ADD 路面刨掘深 float NULL, 路面刨掘体积 float NULL;
-- The GIS layer and number of a hidden leak's event, which HistoryDataUpdate finds on the map at its position.
ALTER TABLE 暗漏维修事件表 ADD GIS图层 nvarchar(100) NULL, GIS编号 varchar(50) NULL;
-- The gates' operation records on the GIS database (gdb, this database) that GISDataSynchronization merges the gate
-- orders and their gates' records into (as MA116/MA117 the valves' and hydrants'): MA118, made in 310_TordaNia_hooks.sql.
