-- 078 MELREDEX: the Asian Games data centre's database, into which UpdateYYHData writes one row of the patrol figures
-- (vehicles, patrollers, cases) each call. Its connection string is the data dictionary's 亚运会MySQL数据库配置/数据中心 (the node 数据中心 under 亚运会MySQL数据库配置).
CREATE DATABASE IF NOT EXISTS yayun CHARACTER SET utf8mb4;
USE yayun;

CREATE TABLE biz_06003160_yyzxzbrqxx (
    ID INT AUTO_INCREMENT PRIMARY KEY,
    YYRQBZD VARCHAR(50),
    CGZBFMS VARCHAR(50),
    CGBZGXZD VARCHAR(50),
    JHXJD VARCHAR(50),
    XJWCL VARCHAR(50),
    XJQXZRS VARCHAR(50),
    XJQXCCS VARCHAR(50),
    QXRSZXL VARCHAR(50),
    XJQXCLDMS VARCHAR(50),
    XJQXCLCCL VARCHAR(50),
    QXXJCLWZ TEXT,
    XJQXRYWZ TEXT,
    RQTS VARCHAR(50),
    QBGD VARCHAR(50),
    YCLGD VARCHAR(50),
    DCLGD VARCHAR(50),
    GJSJ_EJYS VARCHAR(50),
    SCSJ VARCHAR(50),
    op VARCHAR(20),
    Biz_time VARCHAR(50)
);
