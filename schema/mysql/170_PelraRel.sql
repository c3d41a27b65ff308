-- 170 PelraRel: the middle database of the 工改 (construction approval reform) system, from which GGHBEventReport takes
-- the applications not yet reported (base_info.status not 1) with their materials and attachments, reports each as an
-- installation application and marks it reported. Its connection string is the data dictionary's 工改系统对接/工改中间库.
CREATE DATABASE IF NOT EXISTS gonggai CHARACTER SET utf8mb4;
USE gonggai;

CREATE TABLE base_info (
    rowguid VARCHAR(50) PRIMARY KEY,
    projectname VARCHAR(200),
    constructionsite VARCHAR(200),
    applyername VARCHAR(100),
    contactperson VARCHAR(100),
    phone VARCHAR(50),
    flowsn VARCHAR(50),
    type VARCHAR(10),
    status VARCHAR(10)
);

CREATE TABLE material_info (
    materialguid VARCHAR(50) PRIMARY KEY,
    baseguid VARCHAR(50),
    materialname VARCHAR(200)
);

CREATE TABLE material_attach (
    attachguid VARCHAR(50) PRIMARY KEY,
    materialguid VARCHAR(50),
    filename VARCHAR(200),
    fileurl VARCHAR(500)
);
