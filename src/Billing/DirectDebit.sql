-- Schema of the Direct Debit Setup module (SQLite). Booleans are stored as 'Y' / 'N', dates as 'yyyy-MM-dd' or NULL.
-- BillType and Account are master data of other modules: this script only makes their tables.

CREATE TABLE DirectDebitSetup (
    DirectDebitSetupKey INTEGER PRIMARY KEY AUTOINCREMENT,
    DirectDebitNumberOfCycles INTEGER NOT NULL DEFAULT 0,
    DirectDebitCycle1Day INTEGER NOT NULL DEFAULT 0,
    DirectDebitCycle2Day INTEGER NOT NULL DEFAULT 0,
    DirectDebitCycle3Day INTEGER NOT NULL DEFAULT 0,
    DirectDebitCycle4Day INTEGER NOT NULL DEFAULT 0,
    IsPrenote TEXT NOT NULL DEFAULT 'N',
    PrenoteNumberOfDays INTEGER NOT NULL DEFAULT 0,
    MinimumAmount NUMERIC NOT NULL DEFAULT 0,
    MaximumAmount NUMERIC NOT NULL DEFAULT 0,
    ExtractAmountCriteria TEXT NOT NULL DEFAULT '',
    CombineAmount TEXT NOT NULL DEFAULT 'N',
    RefreshExtractAmount TEXT NOT NULL DEFAULT 'N',
    ACHFormatFile TEXT NOT NULL DEFAULT '',
    ACHOutputDirectory TEXT NOT NULL DEFAULT ''
);

CREATE TABLE BillType (
    BillTypeKey INTEGER PRIMARY KEY,
    BillType TEXT NOT NULL,
    BillingFamily INTEGER NOT NULL,
    EffectiveDate TEXT,
    ExpireDate TEXT
);

CREATE TABLE BillTypeDirectDebitSetup (
    BillTypeDirectDebitSetupKey INTEGER PRIMARY KEY AUTOINCREMENT,
    BillType INTEGER NOT NULL REFERENCES BillType (BillTypeKey),
    MaximumAmount NUMERIC NOT NULL DEFAULT 0,
    ExtractAmountCriteria TEXT NOT NULL DEFAULT '',
    RefreshExtractAmount TEXT NOT NULL DEFAULT 'N',
    CombineAmount TEXT NOT NULL DEFAULT 'N',
    UseDDSetupDefault TEXT NOT NULL DEFAULT 'N'
);

CREATE TABLE Account (
    AccountNumber TEXT PRIMARY KEY,
    AccountStatus TEXT,
    BillingStatus TEXT,
    DirectDebitCycleNumber INTEGER
);

-- The code reads key 1 as "new" and a key above 1 as "saved": saved rows start at key 2.
INSERT INTO sqlite_sequence (name, seq) VALUES ('DirectDebitSetup', 1);
INSERT INTO sqlite_sequence (name, seq) VALUES ('BillTypeDirectDebitSetup', 1);
