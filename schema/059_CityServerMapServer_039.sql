-- 039's RenmeVexBi pipe statistics (GetGISPipeOverview, Statistics) on the GIS database's classes: the network a class
-- belongs to (MPDB_NCLS's NClsID) and its kind (2: lines, whose MA<id> carry 管长).
ALTER TABLE MPDB_FCLS ADD GNETID int NULL;
ALTER TABLE MPDB_FCLS ADD FType int NULL;
