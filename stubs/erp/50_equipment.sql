-- ERP stand-in ("eXtend"): equipment, parts, customers, rental contracts and lines, models and their lookups,
-- equipment offices, meters, cycle counts and the queues the ERP integration service (stubs/StandIns/Bde.cs) fills.
-- Companies C01/C02 and their service centres SC01, SC02 (C01) and SC03 (C02) come from 10_company.sql.

CREATE TABLE Manufacturer (
    Company VARCHAR(10) NOT NULL, ManufacturerCode VARCHAR(20) NOT NULL, ManufacturerName VARCHAR(100) NOT NULL,
    PRIMARY KEY (Company, ManufacturerCode));

CREATE TABLE ProductCategory (
    Company VARCHAR(10) NOT NULL, ProductCategory VARCHAR(20) NOT NULL, Description VARCHAR(100) NOT NULL,
    PRIMARY KEY (Company, ProductCategory));

CREATE TABLE ProductLine (
    Company VARCHAR(10) NOT NULL, ProductLine VARCHAR(20) NOT NULL, Description VARCHAR(100) NOT NULL,
    PRIMARY KEY (Company, ProductLine));

CREATE TABLE LineOfBusiness (
    Company VARCHAR(10) NOT NULL, LineOfBusiness VARCHAR(20) NOT NULL, Description VARCHAR(100) NOT NULL,
    PRIMARY KEY (Company, LineOfBusiness));

CREATE TABLE Model (
    ModelID INT NOT NULL AUTO_INCREMENT, Company VARCHAR(10) NOT NULL, ModelCode VARCHAR(30) NOT NULL,
    ModelDesc VARCHAR(100) NOT NULL, ManufacturerCode VARCHAR(20) NOT NULL, EquipmentType VARCHAR(20) NOT NULL,
    ProductCategory VARCHAR(20) NOT NULL, ProductLine VARCHAR(20) NOT NULL, LineOfBusiness VARCHAR(20) NOT NULL,
    PRIMARY KEY (ModelID), UNIQUE KEY (Company, ModelCode));

CREATE TABLE EquipmentOffice (
    Company VARCHAR(10) NOT NULL, ServiceCenter VARCHAR(10) NOT NULL, EQOfficeCode VARCHAR(10) NOT NULL,
    EQOfficeDesc VARCHAR(100) NOT NULL, PRIMARY KEY (Company, EQOfficeCode));

CREATE TABLE Customer (
    Company VARCHAR(10) NOT NULL, CustomerId VARCHAR(20) NOT NULL, CustomerName VARCHAR(100) NOT NULL,
    AddressCode VARCHAR(10) NOT NULL, Address1 VARCHAR(100) NOT NULL, City VARCHAR(50) NOT NULL,
    Zipcode VARCHAR(10) NOT NULL, State VARCHAR(50) NOT NULL, Telephone VARCHAR(30) NULL, CellNumber VARCHAR(30) NULL,
    EmailId VARCHAR(100) NULL, PRIMARY KEY (Company, CustomerId));

-- PhysicalStatus: available, on rent, in repair, expired. RentReady: 0 unknown, 1 ready, 2 not ready.
CREATE TABLE Equipment (
    Company VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL, SerialNo VARCHAR(50) NOT NULL,
    BarcodeNo VARCHAR(50) NOT NULL, ModelCode VARCHAR(30) NOT NULL, Description VARCHAR(100) NOT NULL,
    PhysicalStatus VARCHAR(20) NOT NULL, Status VARCHAR(20) NOT NULL, FleetStatus VARCHAR(20) NOT NULL DEFAULT 'Rental',
    ParentUnit VARCHAR(30) NOT NULL DEFAULT '', ConfigurationCode VARCHAR(30) NOT NULL DEFAULT '',
    CustomerCode VARCHAR(20) NOT NULL DEFAULT '', CustMachine VARCHAR(50) NOT NULL DEFAULT '',
    IsTradeUnit VARCHAR(1) NOT NULL DEFAULT '2', OldUnitNo VARCHAR(30) NOT NULL DEFAULT '',
    OwnerOffice VARCHAR(10) NOT NULL, CurrentOffice VARCHAR(10) NOT NULL, RentReady INT NOT NULL DEFAULT 0,
    LastActivity INT NOT NULL DEFAULT 0, Source VARCHAR(10) NOT NULL DEFAULT '', CreatedBy VARCHAR(50) NOT NULL DEFAULT '',
    PRIMARY KEY (Company, UnitNo));

CREATE TABLE EquipmentMeter (
    Company VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL, MeterNo INT NOT NULL, MeterType VARCHAR(20) NOT NULL,
    Sequence INT NOT NULL DEFAULT 1, Reading DOUBLE NOT NULL DEFAULT 0, ReadOn DATETIME NULL,
    PRIMARY KEY (Company, UnitNo, MeterNo));

CREATE TABLE Part (
    Company VARCHAR(10) NOT NULL, PartNo VARCHAR(30) NOT NULL, Item VARCHAR(20) NOT NULL, Suffix VARCHAR(5) NOT NULL,
    Description VARCHAR(100) NOT NULL, Source VARCHAR(20) NOT NULL, ManufacturerCode VARCHAR(20) NOT NULL,
    PartGroup VARCHAR(20) NOT NULL, PartGroupDesc VARCHAR(100) NOT NULL, PartType VARCHAR(20) NOT NULL,
    PhysicalStatus VARCHAR(20) NOT NULL DEFAULT 'available', PRIMARY KEY (Company, PartNo));

CREATE TABLE RentalContract (
    Company VARCHAR(10) NOT NULL, ContractNo VARCHAR(20) NOT NULL, CustomerCode VARCHAR(20) NOT NULL,
    StartDate DATE NOT NULL, EndDate DATE NULL, Status VARCHAR(20) NOT NULL, DeliveryOffice VARCHAR(10) NOT NULL,
    PRIMARY KEY (Company, ContractNo));

-- LineStatus: Linked to Delivery, Delivered, Returned.
CREATE TABLE RentalContractLine (
    Company VARCHAR(10) NOT NULL, ContractNo VARCHAR(20) NOT NULL, SetNo INT NOT NULL, PositionNo VARCHAR(10) NOT NULL,
    SequenceNo INT NOT NULL, LineType VARCHAR(20) NOT NULL, UnitNo VARCHAR(30) NOT NULL, ChargeCode VARCHAR(20) NOT NULL,
    ChargeDesc VARCHAR(100) NOT NULL, Amount DECIMAL(12,2) NOT NULL DEFAULT 0, StartDate DATE NULL, EndDate DATE NULL,
    LineStatus VARCHAR(30) NOT NULL, RentalOfficeCode VARCHAR(10) NOT NULL,
    PRIMARY KEY (Company, ContractNo, SetNo, PositionNo));

CREATE TABLE CycleCountOrder (
    Company VARCHAR(10) NOT NULL, OrderNo VARCHAR(20) NOT NULL, OrderSet VARCHAR(5) NOT NULL,
    CycleCountPosition VARCHAR(5) NOT NULL, OrderDate DATE NOT NULL, CountNo VARCHAR(10) NOT NULL,
    EquipmentOffice VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL, LineStatus VARCHAR(20) NOT NULL,
    CreatedDate DATETIME NOT NULL, CreatedBy VARCHAR(50) NOT NULL,
    PRIMARY KEY (Company, OrderNo, OrderSet, CycleCountPosition));

-- A unit counted in an office (SaveCycleCountDeatils).
CREATE TABLE CycleCount (
    CycleCountId INT NOT NULL AUTO_INCREMENT, Company VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL,
    ErpOwnerOffice VARCHAR(10) NULL, ErpCurrentOffice VARCHAR(10) NULL, AppCurrentOffice VARCHAR(10) NULL,
    EmpCode VARCHAR(20) NULL, CountedOn DATETIME NOT NULL, PRIMARY KEY (CycleCountId));

-- Inspection details the ERP integration service created (CreateInspDetail, MeterUpdation, UpdateRCStatus).
CREATE TABLE InspectionQueue (
    InspectionNo INT NOT NULL AUTO_INCREMENT, Company VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL,
    Sequence INT NOT NULL DEFAULT 0, Type INT NOT NULL DEFAULT 0, Origin INT NOT NULL DEFAULT 0,
    Employee VARCHAR(50) NULL, CurrentOffice VARCHAR(10) NULL, OwnerOffice VARCHAR(10) NULL, CycleCountOffice VARCHAR(10) NULL,
    MeterNo INT NULL, MeterReading DOUBLE NULL, RentReady INT NULL, OrderNumber VARCHAR(20) NULL,
    CreatedOn DATETIME NOT NULL, PRIMARY KEY (InspectionNo)) AUTO_INCREMENT = 70001;

-- Service orders the ERP integration service opened (EnabledWOA).
CREATE TABLE ServiceOrder (
    OrderNo INT NOT NULL AUTO_INCREMENT, Company VARCHAR(10) NOT NULL, UnitNo VARCHAR(30) NOT NULL,
    ServiceCenter VARCHAR(10) NOT NULL, InspectionNumber VARCHAR(20) NULL, ChargeableJobCode VARCHAR(20) NULL,
    NonChargeableJobCode VARCHAR(20) NULL, Status VARCHAR(20) NOT NULL DEFAULT 'Open', CreatedOn DATETIME NOT NULL,
    PRIMARY KEY (OrderNo)) AUTO_INCREMENT = 40001;

-- Documents of the IDM document service stand-in (stubs/StandIns/Idm.cs), found by entity type and key.
CREATE TABLE IdmDocument (
    DocumentId INT NOT NULL AUTO_INCREMENT, Company VARCHAR(10) NOT NULL, EntityType VARCHAR(30) NOT NULL,
    DocumentKey VARCHAR(50) NOT NULL, FileName VARCHAR(100) NOT NULL, ContentType VARCHAR(50) NOT NULL, Content BLOB NOT NULL,
    PRIMARY KEY (DocumentId));

INSERT INTO Manufacturer VALUES
('C01', 'CAT', 'Caterpillar'), ('C01', 'ATL', 'Atlas Copco'), ('C01', 'JLG', 'JLG Industries'), ('C02', 'CAT', 'Caterpillar');

INSERT INTO ProductCategory VALUES
('C01', 'EXC', 'Excavators'), ('C01', 'ATT', 'Attachments'), ('C01', 'GEN', 'Generators'), ('C01', 'LFT', 'Access lifts'),
('C02', 'EXC', 'Excavators');

INSERT INTO ProductLine VALUES
('C01', 'EARTH', 'Earthmoving'), ('C01', 'POWER', 'Power and air'), ('C01', 'ACCESS', 'Access'), ('C02', 'EARTH', 'Earthmoving');

INSERT INTO LineOfBusiness VALUES
('C01', 'CON', 'Construction'), ('C01', 'IND', 'Industrial'), ('C01', 'EVT', 'Events'), ('C02', 'CON', 'Construction');

INSERT INTO Model (Company, ModelCode, ModelDesc, ManufacturerCode, EquipmentType, ProductCategory, ProductLine, LineOfBusiness) VALUES
('C01', 'EXC320', 'Excavator 20 t', 'CAT', 'Model', 'EXC', 'EARTH', 'CON'),
('C01', 'BKT600', 'Bucket 600 mm', 'CAT', 'Attachment', 'ATT', 'EARTH', 'CON'),
('C01', 'HMR100', 'Hydraulic hammer', 'CAT', 'Component', 'ATT', 'EARTH', 'CON'),
('C01', 'GEN050', 'Generator 50 kVA', 'ATL', 'Model', 'GEN', 'POWER', 'EVT'),
('C01', 'LFT12', 'Scissor lift 12 m', 'JLG', 'Model', 'LFT', 'ACCESS', 'IND'),
('C02', 'EXC320', 'Excavator 20 t', 'CAT', 'Model', 'EXC', 'EARTH', 'CON');

INSERT INTO EquipmentOffice VALUES
('C01', 'SC01', 'EO01', 'North yard'), ('C01', 'SC01', 'EO02', 'North workshop'), ('C01', 'SC02', 'EO03', 'South yard'),
('C02', 'SC03', 'EO09', 'Harbour yard');

INSERT INTO Customer VALUES
('C01', 'CUST01', 'Acme Construction', 'A1', '12 Quarry Road', 'Springfield', '10001', 'North', '+1 555 0101', '+1 555 0111', 'site@acme.example'),
('C01', 'CUST02', 'Baker Builders', 'A1', '4 Mill Lane', 'Shelbyville', '10002', 'North', '+1 555 0202', '+1 555 0222', 'office@baker.example'),
('C01', 'CUST03', 'Civic Works', 'A2', '1 Town Square', 'Springfield', '10003', 'South', '+1 555 0303', '+1 555 0333', 'depot@civic.example'),
('C02', 'CUST90', 'Harbour Logistics', 'A1', '9 Dock Street', 'Portsmouth', '20009', 'Coast', '+1 555 0909', '+1 555 0999', 'ops@harbour.example');

INSERT INTO Equipment (Company, UnitNo, SerialNo, BarcodeNo, ModelCode, Description, PhysicalStatus, Status, ParentUnit,
    ConfigurationCode, CustomerCode, IsTradeUnit, OldUnitNo, OwnerOffice, CurrentOffice, RentReady) VALUES
('C01', 'U1001', 'SN-EX-1001', 'BC1001', 'EXC320', 'Excavator 20 t', 'available', 'Active', '', 'CFG1001', '', '2', '', 'EO01', 'EO01', 1),
('C01', 'U1002', 'SN-BK-1002', 'BC1002', 'BKT600', 'Bucket 600 mm', 'available', 'Active', 'U1001', 'CFG1001', '', '2', '', 'EO01', 'EO01', 1),
('C01', 'U1003', 'SN-GN-1003', 'BC1003', 'GEN050', 'Generator 50 kVA', 'on rent', 'Active', '', 'CFG1003', 'CUST01', '2', '', 'EO01', 'EO01', 2),
('C01', 'U1004', 'SN-LF-1004', 'BC1004', 'LFT12', 'Scissor lift 12 m', 'expired', 'Inactive', '', 'CFG1004', '', '2', '', 'EO03', 'EO03', 0),
('C01', 'U1005', 'SN-EX-1005', 'BC1005', 'EXC320', 'Excavator 20 t', 'in repair', 'Active', '', 'CFG1005', '', '1', 'T0905', 'EO01', 'EO02', 2),
('C01', 'U1006', 'SN-GN-1006', 'BC1006', 'GEN050', 'Generator 50 kVA', 'available', 'Active', '', 'CFG1006', 'CUST01', '2', '', 'EO01', 'EO01', 1),
('C01', 'U1007', 'SN-HM-1007', 'BC1007', 'HMR100', 'Hydraulic hammer', 'available', 'Active', 'U1005', 'CFG1005', '', '2', '', 'EO01', 'EO02', 0),
('C01', 'U1008', 'SN-LF-1008', 'BC1008', 'LFT12', 'Scissor lift 12 m', 'on rent', 'Active', '', 'CFG1008', 'CUST02', '2', '', 'EO03', 'EO03', 2),
('C02', 'U2001', 'SN-EX-2001', 'BC2001', 'EXC320', 'Excavator 20 t', 'available', 'Active', '', 'CFG2001', '', '2', '', 'EO09', 'EO09', 1);

INSERT INTO EquipmentMeter VALUES
('C01', 'U1001', 1, 'Hours', 1, 1250, '2024-05-01'), ('C01', 'U1001', 2, 'Fuel', 1, 300, '2024-05-01'),
('C01', 'U1003', 1, 'Hours', 1, 410, '2024-05-01'), ('C01', 'U1005', 1, 'Hours', 1, 2890, '2024-04-11'),
('C01', 'U1006', 1, 'Hours', 1, 95, '2024-04-20'), ('C01', 'U1008', 1, 'Hours', 1, 60, '2024-05-02');

INSERT INTO Part VALUES
('C01', 'P-FLT-001', '10001', 'A', 'Oil filter', 'Purchase', 'CAT', 'FLT', 'Filters', 'Consumable', 'available'),
('C01', 'P-FLT-002', '10002', 'A', 'Air filter', 'Purchase', 'CAT', 'FLT', 'Filters', 'Consumable', 'available'),
('C01', 'P-BLT-010', '10010', 'B', 'Fan belt', 'Purchase', 'ATL', 'BLT', 'Belts', 'Wear part', 'available'),
('C01', 'P-FLT-099', '10099', 'A', 'Fuel filter (old type)', 'Purchase', 'CAT', 'FLT', 'Filters', 'Consumable', 'expired');

INSERT INTO RentalContract VALUES
('C01', 'RC5001', 'CUST01', '2024-05-01', '2024-12-31', 'Open', 'EO01'),
('C01', 'RC5002', 'CUST02', '2024-06-01', NULL, 'Open', 'EO03');

INSERT INTO RentalContractLine VALUES
('C01', 'RC5001', 1, '10', 1, 'Model', 'U1003', 'RENT-D', 'Daily rental', 120.00, '2024-05-01', '2024-12-31', 'Delivered', 'EO01'),
('C01', 'RC5001', 1, '20', 1, 'Model', 'U1006', 'RENT-D', 'Daily rental', 90.00, '2024-05-01', '2024-06-30', 'Returned', 'EO01'),
('C01', 'RC5001', 1, '30', 1, 'Insurance', '', 'INS', 'Damage waiver', 12.00, '2024-05-01', '2024-12-31', 'Delivered', 'EO01'),
('C01', 'RC5002', 1, '10', 1, 'Model', 'U1008', 'RENT-W', 'Weekly rental', 400.00, '2024-06-01', NULL, 'Linked to Delivery', 'EO03');

INSERT INTO CycleCountOrder VALUES
('C01', 'CC7001', '1', '10', '2024-06-15', '1', 'EO01', 'U1001', 'Open', '2024-06-15 08:00:00', 'E001'),
('C01', 'CC7001', '1', '20', '2024-06-15', '1', 'EO01', 'U1002', 'Open', '2024-06-15 08:00:00', 'E001');

INSERT INTO IdmDocument (Company, EntityType, DocumentKey, FileName, ContentType, Content) VALUES
('C01', 'EquipmentImage', 'U1005', 'U1005.png', 'image/png', 0x89504E470D0A1A0A0000000D4948445200000020000000200802000000FC18EDA30000008F4944415478DAB5CDC90D80301043D12982122996AE8644422C21CB2CB664F9F8BE6CFBC19BAA0A552F2F549D15B8754AE0ADE3038D0E0EFC7564A0ABC302231D1398E880C05CCF06967A2A60D1E301A31E0CD8F548C0A5BB035EDD1708E88E404CB706C2BA2990D1D781A4BE08E4F55900A20F0328BD1F00EA9D00566F0370FD1360E84F80A45F019E5E0354BDEC04670037EC91EBD7B20000000049454E44AE426082);
