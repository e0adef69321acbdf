-- Stands in for the ERP ("Extend") database's languages and service-order job codes, with the procedures
-- GetERPCultureCodes (languages a company's ERP knows) and GetJobCodes (job codes of a company by code prefix).
CREATE TABLE `Language` (
    `Company` VARCHAR(10) NOT NULL,
    `LanguageCode` VARCHAR(10) NOT NULL,
    `LanguageName` VARCHAR(100) NOT NULL,
    PRIMARY KEY (`Company`, `LanguageCode`)
);

CREATE TABLE `JobCode` (
    `JobID` INT NOT NULL,
    `Company` VARCHAR(10) NOT NULL,
    `JobCode` VARCHAR(20) NOT NULL,
    `JobCodeDescription` VARCHAR(100) NOT NULL,
    PRIMARY KEY (`JobID`)
);

INSERT INTO `Language` VALUES
('C01', 'EN', 'English'),
('C01', 'DE', 'German'),
('C01', 'FR', 'French'),
('C02', 'EN', 'English'),
('C02', 'NL', 'Dutch');

INSERT INTO `JobCode` VALUES
(101, 'C01', 'RR-CHG', 'Rent ready, chargeable'),
(102, 'C01', 'RR-NCH', 'Rent ready, non-chargeable'),
(103, 'C01', 'RP-CHG', 'Repair, chargeable'),
(104, 'C01', 'RP-NCH', 'Repair, non-chargeable'),
(201, 'C02', 'RR-CHG', 'Rent ready, chargeable'),
(202, 'C02', 'RR-NCH', 'Rent ready, non-chargeable');

DELIMITER $$
CREATE PROCEDURE `eInspectionPlus_GetERPCultureCodes_EIP`(IN Company VARCHAR(10))
BEGIN
    SELECT l.LanguageCode, l.LanguageName FROM `Language` l WHERE l.Company = Company ORDER BY l.LanguageName;
END$$

CREATE PROCEDURE `eInspectionPlus_GetJobCodes_EIP`(IN Company VARCHAR(10), IN JobCode VARCHAR(20))
BEGIN
    SELECT j.JobID, j.JobCode, j.JobCodeDescription FROM `JobCode` j
    WHERE j.Company = Company AND j.JobCode LIKE CONCAT(COALESCE(JobCode, ''), '%')
    ORDER BY j.JobCode;
END$$
DELIMITER ;
