-- Stands in for the LD back-office database: only the tables the data layer reads from it.

-- The firms (companies) kept in LD.
CREATE TABLE FirmMaster (
    FIRMNUMBER  VARCHAR(10) PRIMARY KEY
);
