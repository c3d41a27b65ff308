-- 025's sync of the pressure regulators' readings (SyncEquipDataForDYQ) writes each day's last readings of a regulator's
-- branches into its maintenance feedback: the Reynolds type's main, auxiliary and high/low auxiliary pressures, the
-- self-operated type's A and B branches.
ALTER TABLE 调压器养护反馈表 ADD 运行压力 nvarchar(20) NULL, 切断压力 nvarchar(20) NULL, 主体关闭压力 nvarchar(20) NULL, 雷诺式放散压力 nvarchar(20) NULL,
    辅调运行压力 nvarchar(20) NULL, 辅调关闭压力 nvarchar(20) NULL, 辅调切断压力 nvarchar(20) NULL, 高辅关闭压力 nvarchar(20) NULL, 低辅关闭压力 nvarchar(20) NULL,
    A运行压力 nvarchar(20) NULL, A切断压力 nvarchar(20) NULL, A关闭压力 nvarchar(20) NULL, 自立式放散压力 nvarchar(20) NULL,
    B运行压力 nvarchar(20) NULL, B关闭压力 nvarchar(20) NULL, B切断压力 nvarchar(20) NULL;
