-- ERP procedures of the user administration (DBProperty.GetTimeZoneByCompany).
DELIMITER $$
CREATE PROCEDURE `eInspectionPlus_GetTimeZoneByCompany_EIP`(IN Company VARCHAR(10))
BEGIN
    SELECT c.ERPTimezone FROM `Company` c WHERE c.Company = Company;
END$$
DELIMITER ;
