-- 108's InfoExchange (through 254's plug-in): the drawings (dynamic paintings) that a user keeps by name, with their graphics.
CREATE TABLE DYNAMICPAINTING (
    id INT IDENTITY(1,1) PRIMARY KEY,
    name NVARCHAR(200),
    graphics NVARCHAR(MAX),
    用户ID NVARCHAR(50)
);
