-- 054's UpdateStationByTable: the feedback table a patrol task point's feedback row stands in (it matches on it).
ALTER TABLE CIV_PATROL_TASK_POINT ADD FeedbackTable nvarchar(200);
