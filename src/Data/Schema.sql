-- Schema of the licence management database (PostgreSQL), laid on an empty database by start-services.sh.

create table Privilege (
    ID serial primary key,
    PrivilegeName varchar(100) not null
);

create table PrivilegeDetails (
    PrivilegeID int not null references Privilege(ID),
    PageID int not null,
    Permission int not null default 0,
    primary key (PrivilegeID, PageID)
);

create table Employee (
    ID serial primary key,
    EmpID varchar(50) not null unique,
    Name varchar(200) not null,
    Password varchar(200),
    PrivilegeID int,
    Email varchar(200),
    ExpiryDate timestamp not null,
    ModifiedBy int,
    ModifiedOn timestamp not null default now()
);

create table Software (
    ID serial primary key,
    ProductName varchar(200) not null,
    ProductCode varchar(50) not null unique,
    IsActive boolean not null default true,
    Description varchar(500)
);

create table Model (
    ID serial primary key,
    SoftwareID int not null references Software(ID),
    ModelName varchar(200) not null,
    Description varchar(500),
    unique (SoftwareID, ModelName)
);

create table SWCustomer (
    CustomerID bigserial primary key,
    SoftwareID int not null references Software(ID),
    CompanyName varchar(200) not null,
    CompanyEMail varchar(200),
    Address varchar(500),
    Contact varchar(200),
    Phone1 varchar(50),
    Phone2 varchar(50),
    ModifiedBy int,
    ModifiedOn timestamp not null default now()
);

create table SWSerial (
    ID bigserial primary key,
    CDSerial varchar(100) not null unique,
    SoftwareID int not null references Software(ID),
    ModelID int,
    Remarks varchar(500),
    SalesOrderNo varchar(100),
    SODate timestamp,
    OrderFrom varchar(200),
    InvoiceNo varchar(100),
    InvoiceDate timestamp,
    BemoLicense int,
    SIName varchar(200),
    AMCPeriod int,
    Status int not null default 0,
    StatusUpdatedBy int,
    StatusRemarks varchar(500),
    IssuanceAllowed int not null default 1,
    CustomerID bigint references SWCustomer(CustomerID),
    HWID varchar(200),
    Version varchar(50),
    ModifiedBy int,
    ModifiedOn timestamp not null default now()
);

create table LicenseParam (
    ID serial primary key,
    Name varchar(50) not null unique
);

create table SWSerialParam (
    SerialID bigint not null references SWSerial(ID),
    ParamID int not null references LicenseParam(ID),
    ParamValue varchar(200),
    primary key (SerialID, ParamID)
);

create table SWCustomerParam (
    CustomerID bigint not null references SWCustomer(CustomerID),
    SoftwareID int not null references Software(ID),
    ParamID int not null references LicenseParam(ID),
    ParamValue varchar(1000),
    primary key (CustomerID, SoftwareID, ParamID)
);

create table LicenseParamMapping (
    SoftwareID int not null references Software(ID),
    ParamID int not null references LicenseParam(ID),
    primary key (SoftwareID, ParamID)
);

create table LicenseProject (
    SoftwareID int not null references Software(ID),
    Version varchar(50) not null,
    ProjectFile varchar(260),
    LicenseFileName varchar(260),
    primary key (SoftwareID, Version)
);

create table SWLicense (
    ID bigserial primary key,
    SerialID bigint not null references SWSerial(ID),
    SoftwareID int not null,
    CustomerID bigint not null,
    SIEmail varchar(200),
    SIName varchar(200),
    SIContact varchar(200),
    SIPhone1 varchar(50),
    SIPhone2 varchar(50),
    Version varchar(50),
    HWID varchar(200),
    ModifiedBy int,
    IssuedOn timestamp not null default now()
);

create table AMC (
    ID bigserial primary key,
    SerialID bigint not null references SWSerial(ID),
    LastRenewDate timestamp not null,
    ValidityMonth int not null,
    ExpiryDate timestamp not null,
    UpdateBy int,
    ProposalNo varchar(100),
    InvoiceNo varchar(100),
    Remarks varchar(500),
    UpdatedOn timestamp not null default now()
);

insert into LicenseParam (Name) values
    ('Company'), ('Version'), ('Serial'), ('Branch'), ('User'), ('Type'), ('Level'), ('Reader'), ('Elevator'),
    ('Channel'), ('UM'), ('CM'), ('AC'), ('TA'), ('VM'), ('CMS'), ('EM'), ('VAM'), ('AM'), ('SI');
