-- Equipment, rental and cycle-count jobs: their settings, the ERP integration service (BDE) URLs, the BHL share paths,
-- the rental activities (module 3) with their functions and the rental line statuses they apply to.
-- A setting is added only when an earlier file has not set it; ThumbLocalUrl points at the repo's thumbnails folder.
DELIMITER $$
CREATE PROCEDURE AddSetting(IN SettingKey VARCHAR(255), IN SettingValue TEXT, IN SettingGroup VARCHAR(255), IN SettingType VARCHAR(20))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM MstApplicationConfiguration c WHERE c.`Key` = SettingKey) THEN
        INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy)
        VALUES (SettingKey, SettingValue, 'all', 'all', SettingGroup, SettingType, 1, 1, 1, 'system');
    END IF;
END$$
DELIMITER ;

CALL AddSetting('ThumbLocalUrl', '@ROOT@/thumbnails', 'Equipment', 'string');
UPDATE MstApplicationConfiguration SET `Value` = '@ROOT@/thumbnails' WHERE `Key` = 'ThumbLocalUrl';
CALL AddSetting('ThumbSource', 'local', 'Equipment', 'string');
CALL AddSetting('FetchRecordsCount', '5', 'Equipment', 'int');
CALL AddSetting('ShowExpiredUnit', 'false', 'Equipment', 'bool');
CALL AddSetting('IsTradeIn', 'true', 'Equipment', 'bool');
CALL AddSetting('ShowRentReady', 'true', 'Equipment', 'bool');
CALL AddSetting('ShowConfigurationLookup', 'true', 'Equipment', 'bool');
CALL AddSetting('RentalContract', 'true', 'Rental', 'bool');
CALL AddSetting('RentalContractUpdate', 'true', 'Rental', 'bool');
CALL AddSetting('EnableRentReadyOnActivity', 'CheckIn', 'Rental', 'string');
CALL AddSetting('DisableRentReadyOnActivity', 'CheckOut', 'Rental', 'string');
CALL AddSetting('IDMService', 'http://127.0.0.1:@STUB_PORT@/idm/search', 'IDM', 'string');
CALL AddSetting('IDMTokenService', 'http://127.0.0.1:@STUB_PORT@/idm/token', 'IDM', 'string');
CALL AddSetting('IDMEnabled', 'true', 'IDM', 'bool');
-- Read by GetThumbnailByLink through the group "bhl"; the password is stored as GeneratePassword.Encrypt gives it.
CALL AddSetting('BHLDomainName', 'DEMO', 'bhl', 'string');
CALL AddSetting('BHLUsername', 'bhlreader', 'bhl', 'string');
CALL AddSetting('BHLPassword', 'o1WnAmo5oi0aUCKDEGsLdqe//PMpEiYYe/K3Cf0V8WU=', 'bhl', 'string');
DROP PROCEDURE AddSetting;

-- The callers append "?Company=" or, for QuickAddEquipment and CreateInspDetail, "&Company=" to these URLs.
INSERT INTO MstBDEUrl (Company, ServiceName, URL)
SELECT c.Company, s.ServiceName, CONCAT('http://127.0.0.1:@STUB_PORT@/bde/', s.ServiceName, s.Query)
FROM (SELECT 'C01' AS Company UNION SELECT 'C02') c
CROSS JOIN (SELECT 'RentalOrderHistory' AS ServiceName, '' AS Query UNION SELECT 'RentalContractLines', '' UNION SELECT 'EquipmentTransaction', ''
    UNION SELECT 'RentalOfficeUpdation', '' UNION SELECT 'UpdateRCStatus', '' UNION SELECT 'EnabledWOA', '' UNION SELECT 'MeterUpdation', ''
    UNION SELECT 'QuickAddEquipment', '?Source=eInspectionPlus' UNION SELECT 'CreateInspDetail', '?Source=eInspectionPlus') s;

-- One share path per module of the thumbnail jobs (MasterEquipment 7, Equipment 2, Serial 10, Search 9, EquipmentImages 8, CycleCount 4).
INSERT INTO MstBHLPath (Company, ModuleId, SubModuleId, KioskId, Path)
SELECT 'ALL', m.ModuleId, '0', 'eInspectionPlus_Search', '@ROOT@/thumbnails/bhl/{company}/{unitnumber}/thumb.png'
FROM (SELECT '7' AS ModuleId UNION SELECT '2' UNION SELECT '10' UNION SELECT '9' UNION SELECT '8' UNION SELECT '4') m;

INSERT INTO MstNotifFunctionalPoint (FunctionalPointNo, FunctionalPointCode, FunctionalPointDescription, ModuleId, ErpActivityId, IsVisible, IsActive) VALUES
(1, 'CheckIn', 'Check in', 3, 1, 1, 1),
(4, 'CheckOut', 'Check out', 3, 4, 1, 1);

INSERT INTO MstActivityFunction (ActivityNo, FunctionName, SequenceNo, FeatureKey) VALUES
(1, 'Branch restriction', 1, 'BranchRestriction'),
(1, 'Rental contract update', 2, 'RentalContractUpdate'),
(1, 'Work order', 3, 'EnabledWOA'),
(4, 'Branch restriction', 1, 'BranchRestriction'),
(4, 'Rental contract update', 2, 'RentalContractUpdate');

INSERT INTO MstActivityLineStatusMapping (LineStatus, ActivityNo) VALUES
('Delivered', 1),
('Linked to Delivery', 4);

-- Labels of the equipment, meter, quick-add and rental-status answers (eInspectionDetails, SomethingWentWrong and
-- lbl_BDE_response_is_null come with 60_transactions.sql).
INSERT IGNORE INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('available', 1, 'system', '2026-01-01', 'Available', 'Verfügbar'),
('on rent', 1, 'system', '2026-01-01', 'On rent', 'Vermietet'),
('in repair', 1, 'system', '2026-01-01', 'In repair', 'In Reparatur'),
('Meter', 1, 'system', '2026-01-01', 'Meter', 'Zähler'),
('QuickAddEquipment', 1, 'system', '2026-01-01', 'Quick add equipment', 'Gerät schnell anlegen'),
('CheckIn', 1, 'system', '2026-01-01', 'Check-in', 'Rücknahme'),
('CheckOut', 1, 'system', '2026-01-01', 'Check-out', 'Ausgabe'),
('lbl_Rental_Status_is_updated_in_previous', 1, 'system', '2026-01-01', 'The rental status of unit <%UnitNo%> was already updated by the previous <%ActivityName%>.', 'Der Mietstatus von Einheit <%UnitNo%> wurde bereits bei der vorigen <%ActivityName%> aktualisiert.'),
('lbl_Unit_not_in_Rental_Contract', 1, 'system', '2026-01-01', 'Unit <%UnitNo%> is not in the rental contract.', 'Einheit <%UnitNo%> ist nicht im Mietvertrag.'),
('lbl_Rental_line_status_has_not_been_changed_already_return', 1, 'system', '2026-01-01', 'The rental line of unit <%UnitNo%> is not changed: it is already <%UnitStatus%>.', 'Die Mietposition von Einheit <%UnitNo%> bleibt unverändert: sie ist bereits <%UnitStatus%>.'),
('lbl_Rental_line_status_has_not_been_changed_already_state', 1, 'system', '2026-01-01', 'The rental line of unit <%UnitNo%> is not changed: it is already <%UnitStatus%>.', 'Die Mietposition von Einheit <%UnitNo%> bleibt unverändert: sie ist bereits <%UnitStatus%>.'),
('lbl_System_was_unable_to_update_Rental_Contract_status_due_to_reasons', 1, 'system', '2026-01-01', 'The rental contract status could not be updated', 'Der Mietvertragsstatus konnte nicht aktualisiert werden'),
('lbl_Units_are_not_located_at_the_Delivery_Office', 1, 'system', '2026-01-01', 'The units are not at the delivery office.', 'Die Einheiten sind nicht in der Lieferfiliale.');
