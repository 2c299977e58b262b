-- Tables and columns that Handler.cs (SQLHandler functions) reads and writes, for the
-- ledger name CRONUS. Loaded at start by the SQL Server stand-in in stubs/sqlserver.

CREATE TABLE tblDocument (
    TrackingId nvarchar(50) NOT NULL,
    ReceivedDate datetime,
    StateId int,
    OriginalFrom nvarchar(50),
    OriginalTo nvarchar(50),
    [Document Type] nvarchar(50),
    RefTrackingId nvarchar(50),
    ErrorMessage nvarchar(max),
    XmlDocument nvarchar(max)
);
CREATE UNIQUE INDEX IX_tblDocument_TrackingId ON tblDocument (TrackingId);
GO

CREATE TABLE [NS TS Integration Setup] (
    [COMPANY EAN] nvarchar(50) NOT NULL
);
GO

CREATE TABLE [CRONUS$NS TS Profile] (
    Code nvarchar(50) NOT NULL
);
GO

CREATE TABLE [CRONUS$NS TS Schematron Setup] (
    Namespace nvarchar(250) NOT NULL,
    Root nvarchar(250) NOT NULL,
    CustomizationID nvarchar(250) NOT NULL
);
GO

CREATE TABLE [CRONUS$NS TS Document Type] (
    Namespace nvarchar(250) NOT NULL,
    Root nvarchar(250) NOT NULL,
    CustomizationID nvarchar(250) NOT NULL
);
GO

CREATE TABLE [CRONUS$NS TS Exchange] (
    Status int,
    [Validation Error] int,
    [Sender Party Identifier] nvarchar(50),
    [Receiver Party Identifier] nvarchar(50),
    Date datetime,
    Time datetime,
    [User ID] nvarchar(50),
    [Tracking ID] nvarchar(50),
    [SendDocument Response] nvarchar(250),
    [Sender Certificate] nvarchar(250),
    [Navision Error] nvarchar(250),
    [Namespace] nvarchar(250),
    [Root] nvarchar(250),
    TS_Status int,
    TS_TableId int,
    TS_DocumentId nvarchar(50),
    [Sender Party Identifier Type] nvarchar(50),
    [Receiver Party Identifier Type] nvarchar(50),
    [CustomizationID] nvarchar(250),
    [Error Message] nvarchar(250)
);
GO
