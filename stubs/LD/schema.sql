-- Stands in for the LD back-office database: only the tables the data layer reads and writes.

-- The firms (companies) kept in LD.
CREATE TABLE FirmMaster (
    FIRMNUMBER  VARCHAR(10) PRIMARY KEY
);

-- The accounts of an LD firm, its clients among them: OOWNCODE the code (a DP client's
-- CLDCLIENTCODE), FIBSACCT the name, PANGIR the PAN, LDSTATUS the account status, POA
-- the POA flag (Y/N), SPICEPOA the SPICE POA flag (1/0), RESTRICTOUTWARD 'Y' when the DP must
-- restrict the client's outward transfers.
CREATE TABLE ClientMaster (
    FIRMNUMBER  VARCHAR(10) NOT NULL,
    OOWNCODE    VARCHAR(20) NOT NULL,
    FIBSACCT    VARCHAR(135),
    PANGIR      VARCHAR(10),
    LDSTATUS    VARCHAR(20),
    POA         CHAR(1) DEFAULT 'N',
    SPICEPOA    INTEGER NOT NULL DEFAULT 0,
    RESTRICTOUTWARD CHAR(1) DEFAULT 'N',
    PRIMARY KEY (FIRMNUMBER, OOWNCODE)
);

-- The journal voucher series of an LD firm; LASTSERIESNO is the last number used.
CREATE TABLE JVSeries (
    FIRMNUMBER    VARCHAR(10) NOT NULL,
    SERIESCODE    VARCHAR(10) NOT NULL,
    LASTSERIESNO  INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (FIRMNUMBER, SERIESCODE)
);

-- Journal voucher lines posted into LD (by the financial transfer from the DP).
CREATE TABLE JournalVoucher (
    FIRMNUMBER   VARCHAR(10) NOT NULL,
    SERIESCODE   VARCHAR(10) NOT NULL,
    VOUCHERNO    INTEGER NOT NULL,
    LINENO       INTEGER NOT NULL,
    VOUCHERDATE  DATE NOT NULL,
    OOWNCODE     VARCHAR(20) NOT NULL,
    DEBIT        NUMERIC(15,2) NOT NULL DEFAULT 0,
    CREDIT       NUMERIC(15,2) NOT NULL DEFAULT 0,
    NARRATION    VARCHAR(200),
    PRIMARY KEY (FIRMNUMBER, SERIESCODE, VOUCHERNO, LINENO)
);

-- Stock received into LD from the DP (demat credits and transfers), one row a slip line: the
-- DP compares its instructions against these rows.
CREATE TABLE DematTransfer (
    FIRMNUMBER  VARCHAR(10) NOT NULL,
    EXECDATE    DATE NOT NULL,
    SLIPNO      VARCHAR(20) NOT NULL,
    ISINCODE    VARCHAR(12) NOT NULL,
    DPID        VARCHAR(16) NOT NULL,
    BOID        VARCHAR(16) NOT NULL,
    QUANTITY    NUMERIC(18,3) NOT NULL DEFAULT 0
);
