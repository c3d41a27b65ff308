-- 099_CitySvrBizFenvoLor: whether a pre-acceptance record's item has been checked, read with 300's records.
ALTER TABLE [CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD] ADD [CHECK_FLAG] INT NULL;
