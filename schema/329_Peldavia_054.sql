-- 054's UpdateStationByTable: the feedback table a patrol task point's feedback row stands in (it matches on it).
ALTER TABLE CIV_PATROL_TASK_POINT ADD FeedbackTable nvarchar(200);
-- When the alarm close (AutoClostAlarmTask) finished a flood plan's patrol tasks.
ALTER TABLE CIV_PATROL_TASK ADD FinishTime datetime NULL;
