-- Queue of the mails and text messages that the notification part hands to the sending job (eJob_SaveNotification).
CREATE TABLE `NotificationStaging` (
    `NotificationId` INT NOT NULL AUTO_INCREMENT,
    `NotificationType` VARCHAR(20) NULL,
    `Vendor` VARCHAR(50) NULL,
    `CreatedDate` DATETIME(6) NOT NULL,
    `Subject` TEXT NULL,
    `Body` MEDIUMTEXT NULL,
    `EmailBodyWithLink` MEDIUMTEXT NULL,
    `NotificationTo` TEXT NULL,
    `NotificationCC` TEXT NULL,
    `NotificationFrom` VARCHAR(255) NULL,
    `Attachments` TEXT NULL,
    `IsBodyHtml` TINYINT(1) NOT NULL DEFAULT 1,
    `Priority` INT NOT NULL DEFAULT 0,
    `OtherData` TEXT NULL,
    `ApplicationName` VARCHAR(100) NULL,
    `TenantCode` VARCHAR(50) NULL,
    `TransactionId` VARCHAR(100) NULL,
    `ScheduleDateTime` DATETIME(6) NULL,
    `Status` VARCHAR(20) NOT NULL DEFAULT 'Queued',
    PRIMARY KEY (`NotificationId`)
);

DELIMITER $$
CREATE PROCEDURE `eJob_SaveNotification`(IN NotificationType VARCHAR(20), IN Vendor VARCHAR(50), IN CreatedDate VARCHAR(50),
    IN Subject TEXT, IN Body MEDIUMTEXT, IN EmailBodyWithLink MEDIUMTEXT, IN notificationTO TEXT, IN notificationCC TEXT,
    IN NotificationFrom VARCHAR(255), IN Attachments TEXT, IN IsBodyHtml TINYINT(1), IN Priority INT, IN OtherData TEXT,
    IN ApplicationName VARCHAR(100), IN TenantCode VARCHAR(50), IN TransactionId VARCHAR(100), IN ScheduleDateTime DATETIME(6))
BEGIN
    INSERT INTO `NotificationStaging` (NotificationType, Vendor, CreatedDate, Subject, Body, EmailBodyWithLink, NotificationTo,
        NotificationCC, NotificationFrom, Attachments, IsBodyHtml, Priority, OtherData, ApplicationName, TenantCode, TransactionId, ScheduleDateTime)
    VALUES (NotificationType, Vendor, COALESCE(CAST(CreatedDate AS DATETIME(6)), UTC_TIMESTAMP(6)), Subject, Body, EmailBodyWithLink,
        notificationTO, notificationCC, NotificationFrom, Attachments, COALESCE(IsBodyHtml, 1), COALESCE(Priority, 0), OtherData,
        ApplicationName, TenantCode, TransactionId, ScheduleDateTime);
    SELECT CAST(LAST_INSERT_ID() AS SIGNED) AS NotificationId;
END$$
DELIMITER ;
