-- The metering platform's meters that SyncStationInfo keeps as stations (StationTypeID 3): their partition, user,
-- address book, state, water kind, use, installation and meter.
ALTER TABLE station ADD partition nvarchar(100), userCode nvarchar(50), book nvarchar(50), userState nvarchar(50), waterType nvarchar(50),
    usage nvarchar(50), installDate nvarchar(50), meterType nvarchar(50), meterCode nvarchar(50), brand nvarchar(100), model nvarchar(100),
    caliber nvarchar(50), sn nvarchar(100);
