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

-- Submit notifications: vendors, the push and eForms settings, and a rule with templates for the equipment module's
-- inspection (2); check-out (4) has a rule but no templates. The error message (29) mails the user when the ERP refuses.
INSERT INTO MstVendorMapping (DeviceType, Vendor)
SELECT v.d, v.v FROM (SELECT 'EmailVendor' AS d, 'smtp' AS v UNION SELECT 'SMSVendor', 'sms' UNION SELECT 'ApplePushVendor', 'apns'
    UNION SELECT 'AndroidPushVendor', 'fcm') v
WHERE NOT EXISTS (SELECT 1 FROM MstVendorMapping m WHERE m.DeviceType = v.d);

INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy)
SELECT s.k, s.v, 'all', 'all', 'Notification', 'string', 1, 1, 1, 'system'
FROM (SELECT 'SendReportAs' AS k, 'link' AS v
      UNION SELECT 'ReportsPath', '@DATA_DIR@/files/reports'
      UNION SELECT 'SMSPriority', '2'
      UNION SELECT 'PushNotifURL', 'http://127.0.0.1:@STUB_PORT@/fcm/v1/projects/einspection-demo/messages:send'
      UNION SELECT 'PushScopeURL', 'https://www.googleapis.com/auth/firebase.messaging'
      UNION SELECT 'androidGoogleSenderId', '100000000001'
      UNION SELECT 'androidGoogleAPIKey', 'unused-legacy-key'
      UNION SELECT 'AndroidPushTemplate', '{"message":{"token":"<%DeviceId%>","notification":{"title":"<%unitno%>","body":"<%msg%>"},"data":{"TYPE":"1","UN":"<%unitno%>","ACT":"<%ACT%>","TID":"<%transactionid%>","DATE":"<%currDate%>"}}}'
      UNION SELECT 'IOSPushTemplate', '{"aps":{"badge":1,"sound":"default","contentavailable":1,"mutablecontent":1},"ACT":0}'
      UNION SELECT 'APNp8key', 'MIGHAgEAMBMGByqGSM49AgEGCCqGSM49AwEHBG0wawIBAQQgDtYsYJReKMTnG4dogPXUEoowvXXlsNvEogLKYkfef/WhRANCAAQiesDSQEvI32D71igRi7TliOec9Bcz8UhAeXyvNqnCh03yVEWWe1Ylchwg6UlqFoDm0XHcMVyPIyqb0f8HYZ6F'
      UNION SELECT 'APNp8keyid', 'STANDIN01'
      UNION SELECT 'APNTeamid', 'DEMOTEAM01'
      UNION SELECT 'APNBundleid', 'com.einspection.plus'
      UNION SELECT 'APNCertificateHostname', 'http://127.0.0.1:@STUB_PORT@/apns'
      UNION SELECT 'eFormsBaseUrl', 'http://127.0.0.1:@STUB_PORT@/eforms/api/'
      UNION SELECT 'eFormsClientId', 'einspection'
      UNION SELECT 'eFormsClientSecretKey', 'eforms-secret'
      UNION SELECT 'eFormsTenantCode', 'EFDEMO') s
WHERE NOT EXISTS (SELECT 1 FROM MstApplicationConfiguration c WHERE c.`Key` = s.k);

INSERT INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('IDMPush', 1, 'system', '2026-01-01', 'Documents are in the document archive', 'Die Dokumente liegen im Dokumentenarchiv'),
('BHLPush', 1, 'system', '2026-01-01', 'Photos are on the equipment share', 'Die Fotos liegen auf der Gerätefreigabe');

INSERT INTO TrnNotifSetup (ModuleId, FunctionalPointId, Company, ServiceCenter, CountryCode, EmailGenCc, SmsgenTo, IsDefault, BuiltIn, IsDelete, CreatedBy) VALUES
(2, 2, 'all', 'all', '1', 'fleet@demo.local', '5550100', 1, 0, 0, 'system'),
(2, 4, 'all', 'all', '1', NULL, NULL, 1, 0, 0, 'system'),
(2, 29, 'all', 'all', '1', NULL, NULL, 1, 0, 0, 'system');
INSERT INTO TrnNotifSetupAdvanced (NotifSetupId, SendToId, Email, EmailIsSum, Sms, SmsisSum, Push, PushIsSum, IsDelete, CreatedBy)
SELECT n.NotifSetupId, a.SendToId, a.Email, 0, a.Sms, 0, a.Push, 0, 0, 'system'
FROM TrnNotifSetup n
JOIN (SELECT 2 AS Fp, 1 AS SendToId, 'Immediate' AS Email, NULL AS Sms, 'Immediate' AS Push
      UNION SELECT 2, 2, 'Immediate', 'Immediate', NULL
      UNION SELECT 4, 1, 'Immediate', NULL, NULL
      UNION SELECT 29, 1, 'Immediate', NULL, NULL) a ON a.Fp = n.FunctionalPointId
WHERE n.ModuleId = 2;
INSERT INTO TrnNotifTemplateSetup (ModuleId, FunctionalPointNo, SendToId, DeviceId, Company, ServiceCenter, Culture, Type, Subject, Body,
    IsSummarized, IsDefault, BuiltIn, IsActive, IsDelete, CreatedBy) VALUES
(2, 2, 1, 0, 'all', 'all', 'en-US', 'Email', '<%ActivityName%> of unit <%UnitNo%> submitted',
 '<p><%ActivityName%> of <%UnitNo%> (<%Model%>, serial <%SerialNo%>) at <%ServiceCenter%> is done.</p><p>Report: <%ReportLink%></p>', 0, 1, 0, 1, 0, 'system'),
(2, 2, 2, 0, 'all', 'all', 'en-US', 'Email', 'Your unit <%UnitNo%> was inspected',
 '<p>Dear <%Customer%>, unit <%UnitNo%> had its <%ActivityName%>.</p><p><%ReportLink%></p>', 0, 1, 0, 1, 0, 'system'),
(2, 2, 2, 0, 'all', 'all', 'en-US', 'SMS', 'Unit <%UnitNo%>', '<p>Unit <%UnitNo%>: <%ActivityName%> done.</p>', 0, 1, 0, 1, 0, 'system'),
(2, 2, 1, 0, 'all', 'all', 'en-US', 'Push', '<%UnitNo%> <%ActivityName%>', '<p><%ActivityName%> of <%UnitNo%> submitted. <%SourceControl%></p>', 0, 1, 0, 1, 0, 'system'),
(2, 29, 1, 0, 'all', 'all', 'en-US', 'Email', '<%FunctionalAction%> of unit <%UnitNo%> failed',
 '<p><%ActivityName%> <%TransactionID%> of <%UnitNo%> at <%ServiceCenter%>: <%ErrorMessage%></p>', 0, 1, 0, 1, 0, 'system');
