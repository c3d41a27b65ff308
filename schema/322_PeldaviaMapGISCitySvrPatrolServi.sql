-- 322's patrol service: the columns of 315's EVENTINFO that its events and statistics read (the checker who reported an
-- event, when and where it happened, its road, detail and pictures, the pipe and plan table it came from). The working hours its statistics count in are 315's WORKTIMESET.
ALTER TABLE EVENTINFO ADD CHECKER_ID int NULL, HAPPENTIME datetime NULL, EVENT_ROAD nvarchar(200) NULL, REPORT_NAME nvarchar(50) NULL,
    EVENT_POSITION nvarchar(100) NULL, EVENT_DETAIL nvarchar(2000) NULL, FIRSTPICS image NULL, BACKPICS image NULL,
    PIPEID0 nvarchar(50) NULL, TABLENAME nvarchar(50) NULL
GO
