-- 025's reminder of the cases at hand (SendMailByDoingTable): a case's step is texted to its undertaker once, then marked sent.
ALTER TABLE [FLOWDOINGCASE] ADD [是否发送短信] INT NULL;
