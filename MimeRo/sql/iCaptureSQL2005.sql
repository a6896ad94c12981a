-- Database script of the capture suite, written for PostgreSQL 15.
-- The installer (InstallScript) runs it when "Create Database" is ticked; the README and
-- .ci/run load the same file with psql into an empty database.

CREATE TABLE Configuration (
    ID          serial PRIMARY KEY,
    ConfigName  varchar(100) NOT NULL UNIQUE,
    ConfigValue varchar(500) NOT NULL DEFAULT ''
);

CREATE TABLE Steps (
    ID        int PRIMARY KEY,
    StepName  varchar(50) NOT NULL,
    StepOrder int NOT NULL,
    IsActive  boolean NOT NULL DEFAULT true
);

CREATE TABLE ObjectTypes (
    ID          serial PRIMARY KEY,
    Name        varchar(100) NOT NULL,
    Type        char(1) NOT NULL,
    IsCommitted boolean NOT NULL DEFAULT false
);

CREATE TABLE ObjectRelation (
    ID             serial PRIMARY KEY,
    ParentObjectId int NOT NULL,
    ChildObjectId  int NOT NULL
);

CREATE TABLE Property (
    ID             serial PRIMARY KEY,
    PropertyName   varchar(45) NOT NULL,
    PropertyDesc   varchar(50) NOT NULL DEFAULT '',
    PropertyType   varchar(20) NOT NULL DEFAULT 'STRING',
    PropertyLength int NOT NULL DEFAULT 0,
    Scope          int NOT NULL DEFAULT 0
);

CREATE TABLE Lookup (
    ID         serial PRIMARY KEY,
    LookupStr  varchar(2000) NOT NULL DEFAULT '',
    LookupType varchar(20) NOT NULL DEFAULT 'LIST',
    ConnectStr varchar(500) NOT NULL DEFAULT ''
);

CREATE TABLE Zones (
    ID            serial PRIMARY KEY,
    Name          varchar(100) NOT NULL,
    LeftX         int NOT NULL DEFAULT 0,
    TopY          int NOT NULL DEFAULT 0,
    RightX        int NOT NULL DEFAULT 0,
    BottomY       int NOT NULL DEFAULT 0,
    DocTypeId     int NOT NULL DEFAULT 0,
    PageNo        int NOT NULL DEFAULT 0,
    StartPosition int NOT NULL DEFAULT 0,
    Length        int NOT NULL DEFAULT 0,
    Type          varchar(10) NOT NULL DEFAULT 'O'
);

CREATE TABLE CharacterZone (
    ID       serial PRIMARY KEY,
    ZoneId   int NOT NULL,
    CharNo   int NOT NULL,
    LeftX    int NOT NULL,
    TopY     int NOT NULL,
    RightX   int NOT NULL,
    BottomY  int NOT NULL,
    DataType varchar(20) NOT NULL DEFAULT '',
    IsOCR    boolean NOT NULL DEFAULT true
);

CREATE TABLE UIDesign (
    ID            varchar(50) PRIMARY KEY,
    ColumnNo      int NOT NULL DEFAULT 1,
    ControlType   varchar(50) NOT NULL,
    ControlValues varchar(1000) NOT NULL DEFAULT ''
);

CREATE TABLE BatchClassDetail (
    ID            serial PRIMARY KEY,
    BatchTypeId   int NOT NULL,
    PropertyId    int NOT NULL,
    PropertyOrder int NOT NULL DEFAULT 0,
    IsPreIndex    boolean NOT NULL DEFAULT false,
    IsRequired    boolean NOT NULL DEFAULT false,
    Length        int NOT NULL DEFAULT 0,
    ZoneId        int NOT NULL DEFAULT 0,
    LookupId      int NOT NULL DEFAULT 0,
    UIDesignId    varchar(50) NOT NULL DEFAULT ''
);

CREATE TABLE DocumentClassDetail (
    ID              serial PRIMARY KEY,
    DocTypeId       int NOT NULL,
    PropertyId      int NOT NULL,
    PropertyOrder   int NOT NULL DEFAULT 0,
    IsPreIndex      boolean NOT NULL DEFAULT false,
    IsRequired      boolean NOT NULL DEFAULT false,
    IsBatchProperty boolean NOT NULL DEFAULT false,
    Length          int NOT NULL DEFAULT 0,
    ZoneId          int NOT NULL DEFAULT 0,
    LookupId        int NOT NULL DEFAULT 0,
    UIDesignId      varchar(50) NOT NULL DEFAULT ''
);

CREATE TABLE Identification (
    ID             serial PRIMARY KEY,
    ParentObjectId int NOT NULL,
    IDType         char(1) NOT NULL,
    IDMethod       varchar(50) NOT NULL DEFAULT '',
    IDValue        varchar(500) NOT NULL DEFAULT '',
    Discard        boolean NOT NULL DEFAULT false,
    IDOrder        int NOT NULL DEFAULT 0
);

CREATE TABLE ScanProfiles (
    ID          serial PRIMARY KEY,
    Name        varchar(100) NOT NULL,
    Scanner     varchar(200) NOT NULL DEFAULT '',
    Format      varchar(10) NOT NULL DEFAULT 'TIF',
    Color       varchar(20) NOT NULL DEFAULT '',
    Resolution  int NOT NULL DEFAULT 300,
    PaperSize   varchar(20) NOT NULL DEFAULT '',
    Brightness  int NOT NULL DEFAULT 0,
    Contrast    int NOT NULL DEFAULT 0,
    RemoveBP    boolean NOT NULL DEFAULT false,
    BPThreshold int NOT NULL DEFAULT 0,
    UseADF      boolean NOT NULL DEFAULT false,
    ShowUI      boolean NOT NULL DEFAULT false,
    DuplexScan  boolean NOT NULL DEFAULT false,
    Threshold   int NOT NULL DEFAULT 0,
    Deskew      boolean NOT NULL DEFAULT false,
    Station     int NOT NULL DEFAULT 0,
    Status      char(1) NOT NULL DEFAULT 'A'
);

CREATE TABLE Batch (
    ID          serial PRIMARY KEY,
    Name        varchar(100) NOT NULL,
    BatchTypeId int NOT NULL DEFAULT 0,
    StepId      int NOT NULL DEFAULT 1,
    Status      varchar(20) NOT NULL DEFAULT 'NEW',
    CreatedOn   timestamp NOT NULL DEFAULT now(),
    UpdatedOn   timestamp NOT NULL DEFAULT now()
);

CREATE TABLE Document (
    ID        serial PRIMARY KEY,
    BatchID   int NOT NULL,
    DocTypeId int NOT NULL DEFAULT 0,
    DocName   varchar(200) NOT NULL DEFAULT '',
    FileName  varchar(300) NOT NULL DEFAULT '',
    Format    varchar(10) NOT NULL DEFAULT '',
    Status    char(1) NOT NULL DEFAULT 'A',
    CreatedOn timestamp NOT NULL DEFAULT now()
);

CREATE TABLE BatchDetail (
    ID         serial PRIMARY KEY,
    BatchID    int NOT NULL,
    PageNo     int NOT NULL DEFAULT 0,
    Format     varchar(10) NOT NULL DEFAULT '',
    FileName   varchar(300) NOT NULL,
    DocumentId int NOT NULL DEFAULT 0,
    DocPage    int NOT NULL DEFAULT 0,
    Status     char(1) NOT NULL DEFAULT 'A'
);

CREATE TABLE BATCHLOCK (
    BatchID   int PRIMARY KEY,
    SessionID varchar(100) NOT NULL,
    LockedOn  timestamp NOT NULL DEFAULT now()
);

CREATE TABLE BatchLog (
    ID            serial PRIMARY KEY,
    BatchID       int NOT NULL,
    BatchName     varchar(100) NOT NULL DEFAULT '',
    DocumentCount int NOT NULL DEFAULT 0,
    PageCount     int NOT NULL DEFAULT 0,
    BatchType     varchar(100) NOT NULL DEFAULT '',
    LogDate       timestamp NOT NULL DEFAULT now(),
    Station       int NOT NULL DEFAULT 0,
    StepId        int NOT NULL DEFAULT 0
);

CREATE TABLE BatchActions (
    ID          serial PRIMARY KEY,
    BatchID     int NOT NULL,
    ActionName  varchar(100) NOT NULL,
    ActionStamp timestamp NOT NULL DEFAULT now(),
    UserName    varchar(100) NOT NULL DEFAULT ''
);

CREATE TABLE Exceptions (
    ID         serial PRIMARY KEY,
    BatchID    int NOT NULL UNIQUE,
    StepId     int NOT NULL,
    RetryCount int NOT NULL DEFAULT 0,
    MaxRetries int NOT NULL DEFAULT 0,
    CreatedOn  timestamp NOT NULL DEFAULT now()
);

CREATE TABLE ReleaseLog (
    ID           serial PRIMARY KEY,
    DocID        int NOT NULL,
    BatchID      int NOT NULL,
    BatchName    varchar(100) NOT NULL DEFAULT '',
    DocName      varchar(200) NOT NULL DEFAULT '',
    DocTypeId    int NOT NULL DEFAULT 0,
    ReleaseDate  timestamp NOT NULL DEFAULT now(),
    Status       varchar(20) NOT NULL DEFAULT '',
    ErrorMessage varchar(2000),
    NewName      varchar(300),
    Format       varchar(10)
);

CREATE TABLE OCRResults (
    ID         serial PRIMARY KEY,
    BatchID    int NOT NULL,
    DocID      int NOT NULL DEFAULT 0,
    PropertyID int NOT NULL,
    OCRValue   varchar(2000) NOT NULL DEFAULT ''
);

CREATE TABLE DMSClassMapping (
    ID                 serial PRIMARY KEY,
    DocTypeID          int NOT NULL,
    ConnectorID        int NOT NULL,
    Folder             varchar(500) NOT NULL DEFAULT '',
    ClassName          varchar(200) NOT NULL DEFAULT '',
    DMSFormat          varchar(10) NOT NULL DEFAULT '',
    FolderExpression   varchar(500) NOT NULL DEFAULT '',
    DocNameExpression  varchar(500) NOT NULL DEFAULT ''
);

CREATE TABLE DocumentDMSPropertyMapping (
    ID                serial PRIMARY KEY,
    DocTypeID         int NOT NULL,
    ConnectorID       int NOT NULL,
    DocClassDetailID  int NOT NULL DEFAULT 0,
    DMSPropertyName   varchar(200) NOT NULL,
    PropertyType      varchar(20) NOT NULL DEFAULT 'STRING',
    PropertyID        int NOT NULL,
    PropertyName      varchar(45) NOT NULL DEFAULT ''
);

-- The workflow. ScanMainForm opens the Index tab at step 5, and BatchRelease moves released
-- batches to 98 by default.
INSERT INTO Steps (ID, StepName, StepOrder, IsActive) VALUES
    (1, 'Scan', 1, true),
    (2, 'Separate', 2, true),
    (5, 'Index', 3, true),
    (98, 'Release', 4, true),
    (99, 'Exception', 5, true);

-- The keys that IConfigurator.LoadDBConfig reads; $appdir\ is the program's folder.
INSERT INTO Configuration (ConfigName, ConfigValue) VALUES
    ('Batch Folder', '$appdir\ICBatches'),
    ('Document Folder', '$appdir\ICDocuments'),
    ('Samples Folder', '$appdir\Samples'),
    ('Templates Folder', '$appdir\Templates'),
    ('Temp Folder', '$appdir\Temp'),
    ('Batch Prefix', 'BATCH'),
    ('Location Name', 'LOCAL'),
    ('License Key', ''),
    ('Edition', 'Standard'),
    ('Deployment', 'Desktop'),
    ('Batch Type', '0'),
    ('Show Batch Window', 'yes'),
    ('Current Profile', '0'),
    ('Batches Displayed', '50'),
    ('FileSystem Batch Number', '0');
