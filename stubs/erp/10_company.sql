-- Stands in for the ERP ("Extend") database: companies, service centres, employees and shifts, which the
-- other ERP tables key on, and the eInspectionPlus_* procedures of DBProperty that read them.
CREATE TABLE `Company` (
    `Company` VARCHAR(10) NOT NULL,
    `CompanyName` VARCHAR(100) NOT NULL,
    `ERPTimezone` VARCHAR(100) NULL,
    PRIMARY KEY (`Company`)
);

CREATE TABLE `ServiceCenter` (
    `Company` VARCHAR(10) NOT NULL,
    `ServCntr` VARCHAR(10) NOT NULL,
    `ServCntrDesc` VARCHAR(100) NOT NULL,
    `Address` VARCHAR(255) NULL,
    PRIMARY KEY (`Company`, `ServCntr`)
);

CREATE TABLE `Shift` (
    `ShiftID` INT NOT NULL,
    `Company` VARCHAR(10) NOT NULL,
    `ServCntr` VARCHAR(10) NOT NULL,
    `ShiftName` VARCHAR(50) NOT NULL,
    PRIMARY KEY (`ShiftID`)
);

CREATE TABLE `Employee` (
    `EmpCode` VARCHAR(20) NOT NULL,
    `Company` VARCHAR(10) NOT NULL,
    `ServCntr` VARCHAR(10) NOT NULL,
    `EmpName` VARCHAR(100) NOT NULL,
    `EmpEmailId` VARCHAR(255) NULL,
    `NonSerEmp` INT NOT NULL DEFAULT 0,
    `EmpCulture` VARCHAR(10) NULL,
    `ForemanCode` VARCHAR(20) NULL,
    `EmpMobile1` VARCHAR(30) NULL,
    `EmpMobile2` VARCHAR(30) NULL,
    `ShiftID` INT NULL,
    PRIMARY KEY (`EmpCode`)
);

INSERT INTO `Company` VALUES
('C01', 'Demo Rentals North', 'W. Europe Standard Time'),
('C02', 'Demo Rentals South', 'GMT Standard Time');

INSERT INTO `ServiceCenter` VALUES
('C01', 'SC01', 'North Depot', '1 Harbour Road'),
('C01', 'SC02', 'East Yard', '22 Mill Lane'),
('C02', 'SC03', 'South Workshop', '5 Station Street'),
('C02', 'SC04', 'Old Quarry Yard', '9 Quarry Road');

INSERT INTO `Shift` VALUES
(1, 'C01', 'SC01', 'Early'),
(2, 'C01', 'SC01', 'Late'),
(3, 'C01', 'SC02', 'Day'),
(4, 'C02', 'SC03', 'Day');

INSERT INTO `Employee` VALUES
('E001', 'C01', 'SC01', 'Ada Admin', 'admin@demo.example', 0, 'en-US', NULL, '+100000001', NULL, 1),
('E002', 'C01', 'SC02', 'Ben Fitter', 'ben@demo.example', 0, 'en-US', 'E001', '+100000002', NULL, 3),
('E003', 'C02', 'SC03', 'Cleo Clerk', 'cleo@demo.example', 1, 'de-DE', NULL, '+100000003', '+100000033', 4);

DELIMITER $$
CREATE PROCEDURE `eInspectionPlus_GetCompanyList_EIP`()
BEGIN
    SELECT c.Company, c.CompanyName FROM `Company` c ORDER BY c.Company;
END$$

-- ServCntrList is a quoted list as the callers build it: 'SC01','SC02'; empty means every centre of the company.
CREATE PROCEDURE `eInspectionPlus_GetServiceCenterByCompany_EIP`(IN Company VARCHAR(10), IN ServCntrList TEXT)
BEGIN
    SELECT s.Company, s.ServCntr, s.ServCntrDesc, s.Address
    FROM `ServiceCenter` s
    WHERE s.Company = Company
      AND (ServCntrList IS NULL OR ServCntrList = '' OR ServCntrList = ''''''
           OR FIND_IN_SET(CONCAT('''', REPLACE(s.ServCntr, '''', ''''''), ''''), ServCntrList) > 0)
    ORDER BY s.ServCntr;
END$$

-- PageIndex is 1-based; Sorting is "<column> <asc|desc>" (EmployeeCode, EmployeeName or ServiceCenter).
CREATE PROCEDURE `eInspectionPlus_Employee_GetAll_EIP`(IN Company VARCHAR(10), IN ServCntrList TEXT,
    IN SearchCriteria VARCHAR(100), IN PageIndex INT, IN PageSize INT, IN Sorting VARCHAR(100))
BEGIN
    DECLARE sortColumn VARCHAR(50) DEFAULT LOWER(SUBSTRING_INDEX(TRIM(COALESCE(Sorting, '')), ' ', 1));
    DECLARE sortDesc TINYINT(1) DEFAULT LOWER(TRIM(COALESCE(Sorting, ''))) LIKE '% desc';
    DECLARE total INT;
    DECLARE pageRows INT DEFAULT IF(PageSize IS NULL OR PageSize = 0, 2147483647, PageSize);
    DECLARE skipRows INT DEFAULT IF(PageSize IS NULL OR PageSize = 0 OR PageIndex IS NULL, 0, (PageIndex - 1) * PageSize);
    SELECT COUNT(*) INTO total
    FROM `Employee` e
    WHERE e.Company = Company
      AND (ServCntrList IS NULL OR ServCntrList = '' OR ServCntrList = ''''''
           OR FIND_IN_SET(CONCAT('''', e.ServCntr, ''''), ServCntrList) > 0)
      AND (SearchCriteria IS NULL OR e.EmpCode LIKE CONCAT('%', SearchCriteria, '%') OR e.EmpName LIKE CONCAT('%', SearchCriteria, '%'));
    SELECT e.EmpCode AS EmployeeCode, e.EmpName AS EmployeeName, e.ServCntr AS ServiceCenter, total AS TotalCount
    FROM `Employee` e
    WHERE e.Company = Company
      AND (ServCntrList IS NULL OR ServCntrList = '' OR ServCntrList = ''''''
           OR FIND_IN_SET(CONCAT('''', e.ServCntr, ''''), ServCntrList) > 0)
      AND (SearchCriteria IS NULL OR e.EmpCode LIKE CONCAT('%', SearchCriteria, '%') OR e.EmpName LIKE CONCAT('%', SearchCriteria, '%'))
    ORDER BY
      CASE WHEN sortDesc = 0 THEN CASE sortColumn WHEN 'employeename' THEN e.EmpName WHEN 'servicecenter' THEN e.ServCntr ELSE e.EmpCode END END ASC,
      CASE WHEN sortDesc = 1 THEN CASE sortColumn WHEN 'employeename' THEN e.EmpName WHEN 'servicecenter' THEN e.ServCntr ELSE e.EmpCode END END DESC
    LIMIT pageRows OFFSET skipRows;
END$$

CREATE PROCEDURE `eInspectionPlus_GetEmployeeDetails_EIP`(IN Company VARCHAR(10), IN EmpCode VARCHAR(20))
BEGIN
    SELECT e.EmpName, e.EmpEmailId, e.NonSerEmp, e.EmpCulture, e.ForemanCode, f.EmpName AS ForemanName,
           f.EmpCulture AS ForemanCulture, f.EmpEmailId AS ForemanEmailId, e.EmpMobile1, e.EmpMobile2
    FROM `Employee` e
    LEFT JOIN `Employee` f ON f.EmpCode = e.ForemanCode
    WHERE e.Company = Company AND e.EmpCode = EmpCode;
END$$

-- Employee-code autocomplete: codes of the company starting with the typed prefix.
CREATE PROCEDURE `eInspectionPlus_GetEmpCodes_EIP`(IN Company VARCHAR(10), IN EmpCode VARCHAR(20))
BEGIN
    SELECT e.EmpCode, e.EmpName, e.EmpEmailId AS EmpMail, e.NonSerEmp
    FROM `Employee` e
    WHERE e.Company = Company AND e.EmpCode LIKE CONCAT(COALESCE(EmpCode, ''), '%')
    ORDER BY e.EmpCode;
END$$

-- Shifts of a service centre; with an employee code, only the shift that employee works.
CREATE PROCEDURE `eInspectionPlus_Shift_GetAll_EIP`(IN Company VARCHAR(10), IN ServCntr VARCHAR(10), IN EmpCode VARCHAR(20))
BEGIN
    SELECT s.ShiftID, s.ServCntr AS ServiceCenter
    FROM `Shift` s
    WHERE s.Company = Company AND s.ServCntr = ServCntr
      AND (EmpCode IS NULL OR EmpCode = ''
           OR s.ShiftID IN (SELECT e.ShiftID FROM `Employee` e WHERE e.EmpCode = EmpCode AND e.Company = Company))
    ORDER BY s.ShiftID;
END$$
DELIMITER ;
