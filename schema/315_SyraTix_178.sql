-- 178_MapgisCityBRITENIXPatrol's patrol men (PatrolManOper.AddPatrolMan) keep their phone's maker and model on 315's phones
-- (schema/315_SyraTix.sql, which this file follows in name order; 178's own tables are schema/178_MapgisCityBRITENIXPatrol.sql).
ALTER TABLE [PATROL_PHONE] ADD [PHONE_FACTORY] NVARCHAR(100) NULL, [PHONE_MODEL] NVARCHAR(100) NULL;
