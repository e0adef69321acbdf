-- Settings jobs (api/AppConfig): the settings of the login screen, the directory check and the company settings page;
-- their drop-down values (MstEnumData); push/mail vendors; app versions; intro screens; the default logo. A setting is
-- added only when an earlier file has not set it. Set elsewhere: the SMTP settings that TestMail's page shows (pointing at
-- the SMTP sink) and WebAPIBase in 20_users.sql; the job codes, SOCreationInERP and RentReadyUpdateActivity in
-- 60_transactions.sql; SendReportAs in 70_notification.sql.
DELIMITER $$
CREATE PROCEDURE AddAppSetting(IN SettingKey VARCHAR(255), IN SettingValue TEXT, IN SettingGroup VARCHAR(255), IN SettingType VARCHAR(20),
    IN Visible TINYINT(1), IN SettingDescription TEXT)
BEGIN
    IF NOT EXISTS (SELECT 1 FROM MstApplicationConfiguration c WHERE c.`Key` = SettingKey) THEN
        INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, Description, DefaultValue,
            ConfigurationType, IsVisible, IsEditable, CreatedBy)
        VALUES (SettingKey, SettingValue, 'all', 'all', SettingGroup, SettingType, SettingDescription, SettingValue, 1, Visible, Visible, 'system');
    END IF;
END$$
DELIMITER ;

CALL AddAppSetting('MessageDelay', '3000', 'General', 'int', 1, 'Milliseconds a message stays on screen');
CALL AddAppSetting('ShowPassword', 'true', 'General', 'bool', 1, 'Show the password eye on the login screen');
CALL AddAppSetting('CheckUserSessionExists', 'false', 'General', 'bool', 1, 'Refuse a second session of a user');
CALL AddAppSetting('CacheTimeOut', '30', 'General', 'int', 1, 'Minutes the web caches settings');
CALL AddAppSetting('OTPLoginEnabled', 'true', 'General', 'bool', 1, 'Allow sign-in with a mailed one-time code');
CALL AddAppSetting('OTPUserDomains', 'demo.local', 'General', 'string', 1, 'Mail domains that may use one-time codes');
CALL AddAppSetting('IsAnalyticsEnabled', 'false', 'Analytics', 'bool', 1, 'Load the analytics scripts');
CALL AddAppSetting('AnalyticsHeadScript', '', 'Analytics', 'string', 1, 'Analytics script of the page head');
CALL AddAppSetting('AnalyticsBodyScript', '', 'Analytics', 'string', 1, 'Analytics script of the page body');
CALL AddAppSetting('ADUserName', 'svcreader', 'ActiveDirectory', 'string', 1, 'Directory account that searches users');
CALL AddAppSetting('ADPassword', 'O+CZpx5N5fkqbWR/K1w7z7xTpKn84Lz2VopTK1881ME=', 'ActiveDirectory', 'password', 1, 'Password of the directory account');
CALL AddAppSetting('ADRoot', '', 'ActiveDirectory', 'string', 1, 'Search root below the LDAP path');
CALL AddAppSetting('ADFilter', '', 'ActiveDirectory', 'string', 1, 'Organisational unit below the LDAP path');
CALL AddAppSetting('ADUserlimit', '100', 'ActiveDirectory', 'int', 1, 'Directory users per search');
CALL AddAppSetting('ShortDateFormat', 'MM/dd/yyyy', 'CompanySettings', 'string', 0, 'Short date format');
CALL AddAppSetting('LongDateFormat', 'dddd, MMMM d, yyyy', 'CompanySettings', 'string', 0, 'Long date format');
CALL AddAppSetting('TimeFormat', 'HH:mm', 'CompanySettings', 'string', 0, 'Time format');
CALL AddAppSetting('BranchRestriction', 'false', 'CompanySettings', 'bool', 0, 'Inspect only units of the own branch');
CALL AddAppSetting('IsOpenMailBox', 'false', 'CompanySettings', 'bool', 0, 'Open the mail app for reports');
CALL AddAppSetting('PageSize', '10', 'CompanySettings', 'int', 0, 'Rows per page');
CALL AddAppSetting('IsPrintEnabled', 'false', 'CompanySettings', 'bool', 0, 'Printing from the app');
CALL AddAppSetting('Printer', '', 'CompanySettings', 'string', 0, 'Printer model');
CALL AddAppSetting('PrinterPlatform', '', 'CompanySettings', 'string', 0, 'Printer platform');
CALL AddAppSetting('1_IDM', '', 'CompanySettings', 'string', 0, 'First document type shown from IDM');
CALL AddAppSetting('2_IDM', '', 'CompanySettings', 'string', 0, 'Second document type shown from IDM');
CALL AddAppSetting('3_IDM', '', 'CompanySettings', 'string', 0, 'Third document type shown from IDM');
CALL AddAppSetting('GoogleAnalyticServices', 'false', 'CompanySettings', 'bool', 0, 'Google analytics in the app');
CALL AddAppSetting('MeterUpdate', 'true', 'CompanySettings', 'bool', 0, 'Meter reading on inspections');
CALL AddAppSetting('RentalReturnDateUpdate', 'false', 'CompanySettings', 'bool', 0, 'Update the rental return date');
CALL AddAppSetting('RestrictActivity', 'false', 'CompanySettings', 'bool', 0, 'Restrict activities by rental status');
CALL AddAppSetting('ShowProductLine', 'true', 'CompanySettings', 'bool', 0, 'Show the product line');
CALL AddAppSetting('AutoUpdateRentReady', 'false', 'CompanySettings', 'bool', 0, 'Set rent ready automatically');
CALL AddAppSetting('UpdateMeterWithOutSO', 'false', 'CompanySettings', 'bool', 0, 'Meter update without service order');
DROP PROCEDURE AddAppSetting;

INSERT INTO MstEnumData (`Key`, `Value`, DisplayValue, DisplayOrder, IsActive) VALUES
('ValidationType', 'SAMAccountName', 'Account name', 1, 1),
('ValidationType', 'UserPrincipalName', 'User principal name', 2, 1),
('SendReportAs', 'pdf', 'PDF', 1, 1),
('SendReportAs', 'link', 'Link', 2, 1),
('ApplePushVendor', 'apns', 'Apple push service', 1, 1),
('ApplePushVendor', 'fcm', 'Firebase', 2, 1),
('AndroidPushVendor', 'fcm', 'Firebase', 1, 1);

INSERT INTO MstVendorMapping (DeviceType, Vendor)
SELECT v.DeviceType, v.Vendor FROM (SELECT 'EmailVendor' AS DeviceType, 'smtp' AS Vendor UNION SELECT 'SMSVendor', 'sms'
    UNION SELECT 'ApplePushVendor', 'apns' UNION SELECT 'AndroidPushVendor', 'fcm') v
WHERE NOT EXISTS (SELECT 1 FROM MstVendorMapping m WHERE m.DeviceType = v.DeviceType);

INSERT INTO MstAppVersions (AppPlatform, VersionId, BuildNo, AppDownloadURL, UpdateMandatory, UpdateWarning, UpdateDate, IsActive) VALUES
('eInspectionPlusiOS', '1.0.0', '100', 'https://apps.apple.com/app/einspectionplus', 0, 1, '2026-01-01', 1),
('eInspectionPlusAndroid', '1.0.0', '100', 'https://play.google.com/store/apps/details?id=einspectionplus', 0, 1, '2026-01-01', 1),
('eInspectionPlusAndroid', '0.9.0', '90', 'https://play.google.com/store/apps/details?id=einspectionplus', 0, 0, '2025-06-01', 0);

-- Intro screens: the text is the label of the same key in the user's language.
INSERT INTO MstIntroduction (`Key`, ImageUrl, SortOrder, IsDelete) VALUES
('Intro_Search', '@ROOT@/thumbnails/EquipmentImages/Thumbnail/default.png', 1, 0),
('Intro_Inspect', '@ROOT@/thumbnails/EquipmentImages/Thumbnail/default.png', 2, 0),
('Intro_Sync', '@ROOT@/thumbnails/EquipmentImages/Thumbnail/default.png', 3, 0),
('Intro_Retired', '@ROOT@/thumbnails/EquipmentImages/Thumbnail/default.png', 4, 1);

-- The default logo (a path below ThumbLocalUrl); eInspectionLogoPath holds its id.
INSERT INTO MstApplicationImages (AppImageId, ImagePath, Company, ServiceCenter, IsActive, CreatedBy) VALUES
(1, '/EquipmentImages/Thumbnail/default.png', 'all', 'all', 1, 'system');
UPDATE MstApplicationConfiguration SET `Value` = '1' WHERE `Key` = 'eInspectionLogoPath' AND `Value` = '';
