-- Schema of the empty EVDERIA database (EVDERIAEmpty.mdb), which FillDBFromXmlFile copies to
-- EVDERIA.mdb before each load. The .mdb is an SQLite file read through the Jet stand-in
-- (stubs/JetOleDb). Rebuild it with: sqlite3 EVDERIAEmpty.mdb < EVDERIAEmpty.sql
PRAGMA page_size = 512;
CREATE TABLE [User] (
    UserID INT PRIMARY KEY, Initials VARCHAR(3), Name VARCHAR(30), Password VARCHAR(20),
    CreateDate DATETIME, Rights INT);
CREATE TABLE [User Setup] (UserID INT, ModuleID INT, SetupData BLOB);
CREATE TABLE [Client] (
    ClientID INT PRIMARY KEY, UserID INT, ClientNo VARCHAR(255), CreateDate DATETIME,
    FirstName VARCHAR(255), MiddleName VARCHAR(255), LastName VARCHAR(255), Sex SMALLINT,
    BirthDate DATETIME, Address1 VARCHAR(255), Address2 VARCHAR(255), State VARCHAR(255),
    Zip VARCHAR(255), City VARCHAR(255), PhoneHome VARCHAR(255), PhoneWork VARCHAR(255),
    PhoneFax VARCHAR(255), [Alpha 1] VARCHAR(255), [Alpha 2] VARCHAR(255), [Alpha 3] VARCHAR(255),
    [Alpha 4] VARCHAR(255), [Alpha 5] VARCHAR(255), [Alpha 6] VARCHAR(255));
CREATE TABLE [Client Setup] (ClientID INT, ModuleID INT, SetupData BLOB);
-- SessionID and ActionID are Jet counters: the database assigns them.
CREATE TABLE [Session] (
    SessionID INTEGER PRIMARY KEY AUTOINCREMENT, ClientID INT, CreateDate DATETIME);
CREATE TABLE [Action] (
    ActionID INTEGER PRIMARY KEY AUTOINCREMENT, SessionID INT, UserID INT, CreateDate DATETIME,
    LastModifiedDate DATETIME, ModuleID INT, DevTypeCode SMALLINT, DataTypeCode SMALLINT,
    DataFmtCodeStd SMALLINT, DataFmtCodePriv SMALLINT, Description VARCHAR(64), PublicData BLOB,
    PrivateData BLOB, Removed TINYINT DEFAULT 0, Hidden TINYINT DEFAULT 0, ActionGroup DATETIME,
    isArchived BIT DEFAULT 0);
CREATE TABLE ActionReference (ActionID INT, Reference INT);
CREATE TABLE ArchivedActions (OriginalActionID INT, ArchivedActionID INT);
CREATE TABLE [PatientIdentification] (PatientID INT, ManufactureID INT, Identification VARCHAR(255));
CREATE TABLE [Preference] (ID INT PRIMARY KEY, Preference BLOB, AllowUpdate BIT);
CREATE TABLE [ManufacturerSetup] (ManufacturerID INT, [Key] VARCHAR(255), SetupData BLOB);
