-- ERP stand-in procedures of the equipment, part, customer, rental, lookup and cycle-count jobs (DBProperty, suffix EIP).
-- Paging: PageIndex/PageNo count from 1 (0 is read as the first page). ShowExpired 'true' also lists expired units.

CREATE VIEW EquipmentView AS
SELECT e.Company AS COMPANY, e.UnitNo AS UNITNO, e.SerialNo AS SERIALNO, e.BarcodeNo AS BARCODENO,
       m.EquipmentType AS EQUIPMENTTYPE, e.ModelCode AS MODELCODE, m.ModelDesc AS MODELDESC, e.Description AS DESCRIPTION,
       m.ProductCategory AS PRODUCTCATEGORY, pc.Description AS PRODUCTCATEGORYDESC, m.ManufacturerCode AS MANUFACTURER,
       mf.ManufacturerName AS MANUFACTURERDESC, e.PhysicalStatus AS PHYSICALSTATUS, e.Status AS STATUS,
       e.ParentUnit AS PARENTUNIT, e.IsTradeUnit AS ISTRADEUNIT, e.OldUnitNo AS OLDUNITNO, e.OwnerOffice AS OWNEROFFICE,
       e.CurrentOffice AS CURRENTOFFICE, e.ConfigurationCode AS CONFIGURATIONCODE, e.FleetStatus AS FLEETSTATUS,
       e.CustomerCode AS CUSTOMERCODE, m.ProductLine AS PRODUCTLINE, pl.Description AS PRODUCTLINEDESC, e.RentReady AS RENTREADY
FROM Equipment e
JOIN Model m ON m.Company = e.Company AND m.ModelCode = e.ModelCode
JOIN ProductCategory pc ON pc.Company = m.Company AND pc.ProductCategory = m.ProductCategory
JOIN Manufacturer mf ON mf.Company = m.Company AND mf.ManufacturerCode = m.ManufacturerCode
JOIN ProductLine pl ON pl.Company = m.Company AND pl.ProductLine = m.ProductLine;

DELIMITER $$

CREATE PROCEDURE eInspectionPlus_SearchSerialNo_EIP(IN SerialNo VARCHAR(50), IN CompanyName VARCHAR(10), IN PageSize INT, IN ShowExpired VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.SERIALNO LIKE CONCAT(SerialNo, '%') AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired')
    ORDER BY v.SERIALNO LIMIT PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_SearchSerialNo_New_EIP(IN SerialNo VARCHAR(50), IN CompanyName VARCHAR(10), IN PageSize INT, IN PageIndex INT, IN ShowExpired VARCHAR(10))
BEGIN
    DECLARE skipRows INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.SERIALNO LIKE CONCAT(SerialNo, '%') AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired')
    ORDER BY v.SERIALNO LIMIT skipRows, PageSize;
END$$

-- The app sends the scanned barcode in @SerialNo.
CREATE PROCEDURE eInspectionPlus_SearchScanBarcodeNo_EIP(IN SerialNo VARCHAR(50), IN CompanyName VARCHAR(10), IN PageSize INT, IN ShowExpired VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.BARCODENO = SerialNo AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired')
    LIMIT PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_SearchUnitNo_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN PageSize INT, IN ShowExpired VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.UNITNO LIKE CONCAT(UnitNo, '%') AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired')
    ORDER BY v.UNITNO LIMIT PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_SearchUnitNo_New_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN PageSize INT, IN PageIndex INT, IN ShowExpired VARCHAR(10))
BEGIN
    DECLARE skipRows INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.UNITNO LIKE CONCAT(UnitNo, '%') AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired')
    ORDER BY v.UNITNO LIMIT skipRows, PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_SearchBarcodeNo_EIP(IN Barcode VARCHAR(50), IN CompanyName VARCHAR(10), IN ShowExpired VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v
    WHERE v.COMPANY = CompanyName AND v.BARCODENO = Barcode AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired');
END$$

CREATE PROCEDURE eInspectionPlus_GetEquipmentByUnitNumber_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10))
BEGIN
    SELECT v.* FROM EquipmentView v WHERE v.COMPANY = CompanyName AND v.UNITNO = UnitNo;
END$$

-- Units of a customer: its own units and the units on its rental contracts, with the latest contract line.
CREATE PROCEDURE eInspectionPlus_GetEquipmentsByCustomerNo_EIP(IN CustomerCode VARCHAR(20), IN CompanyName VARCHAR(10), IN PageSize INT, IN PageNo INT, IN SearchCriteria VARCHAR(50), IN ShowExpired VARCHAR(10))
BEGIN
    DECLARE skipRows INT DEFAULT (GREATEST(PageNo, 1) - 1) * PageSize;
    DECLARE total INT;
    CREATE TEMPORARY TABLE CustomerUnits AS
    SELECT v.*, COALESCE(c.CustomerCode, '') AS RCCUSTOMER, COALESCE(l.ContractNo, '') AS RENTALNO,
           COALESCE(c.Status, '') AS RCSTATUS, COALESCE(l.LineStatus, '') AS LINESTATUS
    FROM EquipmentView v
    LEFT JOIN RentalContractLine l ON l.Company = v.COMPANY AND l.UnitNo = v.UNITNO
         AND l.ContractNo = (SELECT MAX(x.ContractNo) FROM RentalContractLine x WHERE x.Company = v.COMPANY AND x.UnitNo = v.UNITNO)
    LEFT JOIN RentalContract c ON c.Company = l.Company AND c.ContractNo = l.ContractNo
    WHERE v.COMPANY = CompanyName AND (v.CUSTOMERCODE = CustomerCode OR c.CustomerCode = CustomerCode)
      AND v.UNITNO LIKE CONCAT(COALESCE(SearchCriteria, ''), '%') AND (ShowExpired = 'true' OR v.PHYSICALSTATUS <> 'expired');
    SELECT COUNT(*) INTO total FROM CustomerUnits;
    SELECT u.*, total AS TOTALCOUNT FROM CustomerUnits u ORDER BY u.UNITNO LIMIT skipRows, PageSize;
    DROP TEMPORARY TABLE CustomerUnits;
END$$

CREATE PROCEDURE eInspectionPlus_SearchPartNo_EIP(IN PartNo VARCHAR(30), IN CompanyName VARCHAR(10), IN PageSize INT, IN ShowExpired VARCHAR(10))
BEGIN
    SELECT p.PartNo AS Part, p.Item, p.Suffix FROM Part p
    WHERE p.Company = CompanyName AND p.PartNo LIKE CONCAT(PartNo, '%') AND (ShowExpired = 'true' OR p.PhysicalStatus <> 'expired')
    ORDER BY p.PartNo LIMIT PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_GetEquipmentByPartNumber_EIP(IN PartNo VARCHAR(30), IN CompanyName VARCHAR(10))
BEGIN
    SELECT p.Item, p.PartNo AS Part, p.Description, p.Suffix, p.Source, p.ManufacturerCode AS Manufacturer,
           mf.ManufacturerName AS ManufacturerDesc, p.PartGroup, p.PartGroupDesc, p.PartType
    FROM Part p JOIN Manufacturer mf ON mf.Company = p.Company AND mf.ManufacturerCode = p.ManufacturerCode
    WHERE p.Company = CompanyName AND p.PartNo = PartNo;
END$$

CREATE PROCEDURE eInspectionPlus_SearchCustomerNo_EIP(IN CustomerCode VARCHAR(20), IN CompanyName VARCHAR(10), IN PageSize INT)
BEGIN
    SELECT c.CustomerId AS CUSTOMERID, c.CustomerName AS CUSTOMERNAME, c.AddressCode, c.Address1, c.City, c.Zipcode, c.State
    FROM Customer c WHERE c.Company = CompanyName AND (c.CustomerId LIKE CONCAT(CustomerCode, '%') OR c.CustomerName LIKE CONCAT(CustomerCode, '%'))
    ORDER BY c.CustomerId LIMIT PageSize;
END$$

CREATE PROCEDURE eInspectionPlus_SearchCustomerNo_New_EIP(IN CustomerCode VARCHAR(20), IN CompanyName VARCHAR(10), IN PageIndex INT, IN PageSize INT)
BEGIN
    DECLARE skipRows INT DEFAULT (GREATEST(PageIndex, 1) - 1) * PageSize;
    SELECT c.CustomerId AS CUSTOMERID, c.CustomerName AS CUSTOMERNAME, c.AddressCode, c.Address1, c.City, c.Zipcode, c.State
    FROM Customer c WHERE c.Company = CompanyName AND (c.CustomerId LIKE CONCAT(CustomerCode, '%') OR c.CustomerName LIKE CONCAT(CustomerCode, '%'))
    ORDER BY c.CustomerId LIMIT skipRows, PageSize;
END$$

-- The configuration of a unit: the top unit and every unit under it. Second result: the unit's rent-ready flag.
CREATE PROCEDURE eInspectionPlus_GetEquipmentConfiguration_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN CustomerCode VARCHAR(20), IN IsTradeInOn VARCHAR(10), IN EnableRentReadyOnActivity INT, IN DisableRentReadyOnActivity INT)
BEGIN
    DECLARE topUnit VARCHAR(30);
    SELECT COALESCE(NULLIF(e.ParentUnit, ''), e.UnitNo) INTO topUnit FROM Equipment e WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
    SELECT v.CONFIGURATIONCODE, v.UNITNO, v.BARCODENO, v.MODELCODE, v.MODELDESC, v.SERIALNO, v.EQUIPMENTTYPE, v.DESCRIPTION,
           v.PRODUCTCATEGORY, v.PRODUCTCATEGORYDESC, v.MANUFACTURER, v.MANUFACTURERDESC, v.PHYSICALSTATUS, v.STATUS, v.PARENTUNIT,
           v.COMPANY, v.FLEETSTATUS, COALESCE(c.CustomerId, '') AS CUSTOMERCODE, COALESCE(c.CustomerName, '') AS CUSTOMERNAME,
           COALESCE(CONCAT_WS(',', c.Address1, c.City, c.Zipcode, c.State), '') AS CUSTOMERADDRESS, COALESCE(c.Telephone, '') AS CUSTOMERPHONE,
           IF(IsTradeInOn = 'true', v.ISTRADEUNIT, '2') AS ISTRADEUNIT, IF(IsTradeInOn = 'true', v.OLDUNITNO, '') AS OLDUNITNO,
           v.PRODUCTLINE, v.PRODUCTLINEDESC
    FROM EquipmentView v
    LEFT JOIN Customer c ON c.Company = v.COMPANY AND c.CustomerId = COALESCE(NULLIF(CustomerCode, ''), v.CUSTOMERCODE)
    WHERE v.COMPANY = CompanyName AND (v.UNITNO = topUnit OR v.PARENTUNIT = topUnit);
    SELECT CAST(e.RentReady AS CHAR) AS RentReady FROM Equipment e WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

CREATE PROCEDURE eInspectionPlus_GetCycleCountOrderDetails_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN CustomerCode VARCHAR(20))
BEGIN
    SELECT o.OrderNo, o.OrderDate, o.CountNo, o.EquipmentOffice, o.OrderSet, o.CycleCountPosition, o.UnitNo, e.SerialNo,
           o.LineStatus, o.CreatedDate, o.CreatedBy
    FROM CycleCountOrder o JOIN Equipment e ON e.Company = o.Company AND e.UnitNo = o.UnitNo
    WHERE o.Company = CompanyName AND o.UnitNo = UnitNo;
END$$

-- RentReady 'true'/'1' sets the unit ready (1), anything else not ready (2); the activity that set it is kept.
CREATE PROCEDURE eInspectionPlus_SaveRentReady_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10), IN RentReady VARCHAR(10), IN ActivityType INT)
BEGIN
    UPDATE Equipment e SET e.RentReady = IF(RentReady IN ('true', '1'), 1, 2), e.LastActivity = COALESCE(ActivityType, 0)
    WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

-- Contract lines of a unit; status 70 marks a line that is out with the customer (delivered).
CREATE PROCEDURE eInspectionPlus_RentalAvailabilityByUnit_EIP(IN UnitNo VARCHAR(30), IN CompanyName VARCHAR(10))
BEGIN
    SELECT CASE l.LineStatus WHEN 'Delivered' THEN '70' WHEN 'Linked to Delivery' THEN '60' ELSE '90' END AS RentalContractLineReturnStatus,
           c.CustomerCode, cu.CustomerName AS Customer, c.ContractNo, l.SetNo
    FROM RentalContractLine l
    JOIN RentalContract c ON c.Company = l.Company AND c.ContractNo = l.ContractNo
    JOIN Customer cu ON cu.Company = c.Company AND cu.CustomerId = c.CustomerCode
    WHERE l.Company = CompanyName AND l.UnitNo = UnitNo AND l.LineStatus <> 'Returned'
    ORDER BY c.ContractNo DESC;
END$$

CREATE PROCEDURE eInspectionPlus_GetRentalLineInfo_EIP(IN UnitNo VARCHAR(30), IN RentalContractNo VARCHAR(20), IN RentalPositionNo VARCHAR(10), IN ActivityMasterID INT, IN CompanyName VARCHAR(10))
BEGIN
    SELECT l.RentalOfficeCode, l.SetNo, l.SequenceNo AS SeqNo FROM RentalContractLine l
    WHERE l.Company = CompanyName AND l.UnitNo = UnitNo AND l.ContractNo = RentalContractNo AND l.PositionNo = RentalPositionNo;
END$$

CREATE PROCEDURE eInspectionPlus_GetProductCategory_EIP(IN Company VARCHAR(10), IN SearchCriteria VARCHAR(50))
BEGIN
    SELECT p.ProductCategory AS PRODUCTCATEGORY, p.Description AS PRODUCTCATEGORYDESC FROM ProductCategory p
    WHERE p.Company = Company AND (p.ProductCategory LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%') OR p.Description LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%'))
    ORDER BY p.ProductCategory;
END$$

CREATE PROCEDURE eInspectionPlus_GetProductLines_EIP(IN Company VARCHAR(10), IN SearchCriteria VARCHAR(50))
BEGIN
    SELECT p.ProductLine, p.Description FROM ProductLine p
    WHERE p.Company = Company AND (p.ProductLine LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%') OR p.Description LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%'))
    ORDER BY p.ProductLine;
END$$

CREATE PROCEDURE eInspectionPlus_GetManufacturer_EIP(IN Company VARCHAR(10), IN SearchCriteria VARCHAR(50))
BEGIN
    SELECT m.ManufacturerCode AS ManufacturerId, m.ManufacturerName FROM Manufacturer m
    WHERE m.Company = Company AND (m.ManufacturerCode LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%') OR m.ManufacturerName LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%'))
    ORDER BY m.ManufacturerCode;
END$$

CREATE PROCEDURE eInspectionPlus_GetModelsList_EIP(IN Company VARCHAR(10), IN SearchCriteria VARCHAR(50))
BEGIN
    SELECT m.ModelCode, m.ModelDesc AS ModelName FROM Model m
    WHERE m.Company = Company AND (m.ModelCode LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%') OR m.ModelDesc LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%'))
    ORDER BY m.ModelCode;
END$$

CREATE PROCEDURE eInspectionPlus_GetModels_EIP(IN CompanyName VARCHAR(10))
BEGIN
    SELECT m.ModelCode AS MODELCODE, m.ModelDesc AS MODELDESC FROM Model m WHERE m.Company = CompanyName ORDER BY m.ModelCode;
END$$

CREATE PROCEDURE eInspectionPlus_GetLineOfBusiness_EIP(IN CompanyName VARCHAR(10), IN SearchCriteria VARCHAR(50))
BEGIN
    SELECT l.LineOfBusiness, l.Description FROM LineOfBusiness l
    WHERE l.Company = CompanyName AND (l.LineOfBusiness LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%') OR l.Description LIKE CONCAT('%', COALESCE(SearchCriteria, ''), '%'))
    ORDER BY l.LineOfBusiness;
END$$

CREATE PROCEDURE eInspectionPlus_SearchModels_EIP(IN Model VARCHAR(30), IN CompanyName VARCHAR(10), IN PageSize INT)
BEGIN
    SELECT m.ModelCode AS MODELCODE, m.ModelDesc AS MODELDESC, m.ManufacturerCode, mf.ManufacturerName AS ManufacturerDescription,
           m.EquipmentType, m.ProductCategory, m.LineOfBusiness AS LOBCode, l.Description AS LOBDescription, m.ModelID
    FROM Model m
    JOIN Manufacturer mf ON mf.Company = m.Company AND mf.ManufacturerCode = m.ManufacturerCode
    JOIN LineOfBusiness l ON l.Company = m.Company AND l.LineOfBusiness = m.LineOfBusiness
    WHERE m.Company = CompanyName AND m.ModelCode LIKE CONCAT(Model, '%') ORDER BY m.ModelCode LIMIT PageSize;
END$$

-- ServCntrList is a quoted list such as 'SC01','SC02'.
CREATE PROCEDURE eInspectionPlus_GetEquipmentOffice_EIP(IN Company VARCHAR(10), IN ServCntrList VARCHAR(1000))
BEGIN
    SELECT o.ServiceCenter, o.EQOfficeCode, o.EQOfficeDesc FROM EquipmentOffice o
    WHERE o.Company = Company AND FIND_IN_SET(CONCAT('''', REPLACE(o.ServiceCenter, '''', ''''''), ''''), ServCntrList) > 0
    ORDER BY o.ServiceCenter, o.EQOfficeCode;
END$$

CREATE PROCEDURE eInspectionPlus_SaveCycleCountDeatils_EIP(IN UnitNo VARCHAR(30), IN ErpOwnerOffice VARCHAR(10), IN ErpCurrentOffice VARCHAR(10), IN AppCurrentOffice VARCHAR(10), IN EmpCode VARCHAR(20), IN CompanyName VARCHAR(10))
BEGIN
    INSERT INTO CycleCount (Company, UnitNo, ErpOwnerOffice, ErpCurrentOffice, AppCurrentOffice, EmpCode, CountedOn)
    SELECT e.Company, e.UnitNo, ErpOwnerOffice, ErpCurrentOffice, AppCurrentOffice, EmpCode, NOW()
    FROM Equipment e WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

-- What the cycle-count inspection of a unit sends to the ERP: next sequence, transaction type 5 (cycle count),
-- the unit's first meter, rent-ready flag and serial number.
CREATE PROCEDURE eInspectionPlus_GetCycleCountDetails_EIP(IN UnitNo VARCHAR(30), IN ErpOwnerOffice VARCHAR(10), IN ErpCurrentOffice VARCHAR(10), IN AppCurrentOffice VARCHAR(10), IN EmpCode VARCHAR(20), IN CompanyName VARCHAR(10))
BEGIN
    SELECT CAST((SELECT COUNT(*) FROM InspectionQueue q WHERE q.Company = e.Company AND q.UnitNo = e.UnitNo) + 1 AS SIGNED) AS Sequence,
           5 AS TransactionType, COALESCE(m.Reading, 0) AS MeterReading, COALESCE(m.Sequence, 0) AS MeterSequence,
           e.RentReady, e.SerialNo AS SerialNumber
    FROM Equipment e LEFT JOIN EquipmentMeter m ON m.Company = e.Company AND m.UnitNo = e.UnitNo AND m.MeterNo = 1
    WHERE e.Company = CompanyName AND e.UnitNo = UnitNo;
END$$

DELIMITER ;
