-- 317 VelmeTec: the push notice devices of the users (updateInfo, pushMsg).
CREATE TABLE RE_USER_NOTIFICATION (
    user_id NVARCHAR(50),
    login_name NVARCHAR(50),
    user_name NVARCHAR(50),
    registration_id NVARCHAR(100)
);
