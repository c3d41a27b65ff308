-- 163's statistics: a case of a pipeline project (or of its bid section) finished (FinishFlag 1) and the form it fills (TABLENAME).
ALTER TABLE CIV_GLGD_PIPELINEPRO_CASEFLOW ADD FinishFlag int NULL;
ALTER TABLE CIV_GLGD_PIPELINEPRO_CASEFLOW ADD TABLENAME nvarchar(50) NULL;
