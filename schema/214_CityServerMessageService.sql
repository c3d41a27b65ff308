-- 214 MessageService: the messages waiting for the SMS plug (SendMessage adds them, SendMessageJob
-- sends those of the last InvalidTime minutes with 发送状态 0 and marks them 1 sent or 2 failed).
CREATE TABLE SMSDATA (
    ID int IDENTITY(1,1) NOT NULL,
    电话号码 nvarchar(20),
    短信内容 nvarchar(1000),
    系统名称 nvarchar(100),
    发送人 nvarchar(100),
    发送状态 int DEFAULT 0,
    记录时间 datetime DEFAULT getdate(),
    发送时间 datetime,
    短信平台返回结果 nvarchar(100)
);
