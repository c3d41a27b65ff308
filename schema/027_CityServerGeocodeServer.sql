-- 027 GeocodeServer: the GIS database's annotation classes, whose MA<ACLSID>/MANN<ACLSID> tables
-- FindAddressCandidates searches by place name.
CREATE TABLE MPDB_ACLS (
    ACLSID int,
    Name nvarchar(128)
);
