-- 163's statistics: the form a case of a pipeline project (or of its bid section) fills (TABLENAME); whether it is finished
-- (FinishFlag 1) is 228's column.
ALTER TABLE CIV_GLGD_PIPELINEPRO_CASEFLOW ADD TABLENAME nvarchar(50) NULL;
