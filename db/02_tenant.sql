-- Tenants and their connection strings (read by TenantHelper through eService_GetTenantData).
CREATE TABLE `Tenant` (
    `TenantCode` VARCHAR(50) NOT NULL,
    `TenantDesc` VARCHAR(255) NULL,
    `eInspectionPlusConnString` VARCHAR(500) NULL,
    `ERPConnString` VARCHAR(500) NULL,
    `ExtendDbOwner` VARCHAR(100) NULL,
    `ExtendDbProvider` VARCHAR(100) NULL,
    `LocalDbOwner` VARCHAR(100) NULL,
    `LocalDbProvider` VARCHAR(100) NULL,
    `IDMDbOwner` VARCHAR(100) NULL,
    `LicenseKey` VARCHAR(500) NULL,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (`TenantCode`)
);

INSERT INTO `Tenant` VALUES ('DEMO', 'Demo rental fleet',
    'Server=127.0.0.1;Port=@DB_PORT@;Database=eInspectionPlus;User ID=einspection;Password=einspection;',
    'Server=127.0.0.1;Port=@DB_PORT@;Database=eXtend;User ID=einspection;Password=einspection;',
    'eXtend', 'MySqlConnector', 'eInspectionPlus', 'MySqlConnector', NULL, NULL, 1);

DELIMITER $$
CREATE PROCEDURE `eService_GetTenantData`(IN TenantCode VARCHAR(50))
BEGIN
    SELECT t.TenantCode, t.TenantDesc, t.eInspectionPlusConnString, t.ERPConnString, t.ExtendDbOwner, t.ExtendDbProvider,
           t.LocalDbOwner, t.LocalDbProvider, t.IDMDbOwner, t.LicenseKey
    FROM `Tenant` t
    WHERE t.TenantCode = TenantCode AND t.IsActive = 1;
END$$
DELIMITER ;
