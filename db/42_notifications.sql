-- Notification rules and message templates: modules (ids of AppEnums.Module), their actions (functional points;
-- FunctionalPointNo is what rules and templates store), who may receive each action's messages, notification types,
-- template placeholders, device types and the template types (MstEnumData key NotifyBy). The rental actions (module 3,
-- numbers 1 and 4) are in 50_equipment.sql, the activities of modules 1 and 2 in 60_transactions.sql. The equipment-transfer
-- (5) and work-order (11) actions are the app's activities too: their descriptions name the job-code settings
-- (<Company>_<activity>_ChargeableJobCodeId).
INSERT INTO MstModule (ModuleId, ModuleName) VALUES
(1, 'eInspection'), (2, 'Equipment'), (3, 'Rental'), (4, 'Cycle Count'), (5, 'Equipment Transfer'), (6, 'Notifications'),
(7, 'Master Equipment'), (8, 'Equipment Images'), (9, 'Search'), (10, 'Serial'), (11, 'Work Order');

INSERT INTO MstNotifSendTo (SendToId, SendToName) VALUES (1, 'User'), (2, 'Customer'), (3, 'Admin'), (4, 'Administrator');

INSERT INTO MstNotifFunctionalPoint (FunctionalPointNo, FunctionalPointCode, FunctionalPointDescription, ModuleId, ErpActivityId,
    IsVisible, IsAllowForAbsentEqp, IsActive) VALUES
(21, 'RentReady', 'Rent Ready', 2, 21, 1, 0, 1),
(22, 'Repair', 'Repair', 2, 22, 1, 1, 1),
(29, 'ErrorMessage', 'Error message', 2, 0, 1, 0, 1),
(1, 'CheckIn', 'Check in', 5, 1, 1, 0, 1),
(2, 'Inspection', 'Inspection', 5, 2, 1, 1, 1),
(4, 'CheckOut', 'Check out', 5, 4, 1, 0, 1),
(1, 'CheckIn', 'Check in', 11, 1, 1, 0, 1),
(2, 'Inspection', 'Inspection', 11, 2, 1, 0, 1),
(4, 'CheckOut', 'Check out', 11, 4, 1, 0, 1);

INSERT INTO MstFunctionalPointSendToMapping (FunctionalPointNo, SendToId, IsEnable) VALUES
(21, 1, 1), (21, 2, 0), (21, 3, 1), (21, 4, 1),
(22, 1, 1), (22, 2, 0), (22, 3, 1), (22, 4, 1),
(29, 1, 1), (29, 2, 0), (29, 3, 1), (29, 4, 1),
(1, 1, 1), (1, 2, 1), (1, 3, 1), (1, 4, 0),
(2, 1, 1), (2, 2, 1), (2, 3, 1), (2, 4, 0),
(4, 1, 1), (4, 2, 1), (4, 3, 1), (4, 4, 0);

INSERT INTO MstNotificationType (NotificationCode, NotificationType) VALUES ('E', 'Email'), ('S', 'SMS'), ('P', 'Push');

INSERT INTO MstDeviceType (DeviceType, IsDelete) VALUES ('iOS', 0), ('Android', 0);

INSERT INTO MstEnumData (`Key`, `Value`, DisplayValue, DisplayOrder, IsActive) VALUES
('NotifyBy', 'email', 'Email', 1, 1),
('NotifyBy', 'sms', 'SMS', 2, 1),
('NotifyBy', 'push', 'Push', 3, 1);

INSERT INTO MstCountry (CountryName, DialingCode) VALUES ('Germany', '49'), ('Netherlands', '31');

INSERT INTO MstNotifTemplateAttribute (FunctionalPointNo, `Type`, IsSummarized, AttributeValue, AttributeText) VALUES
(21, 'email', 0, '<%UnitNo%>', 'Unit number'),
(21, 'email', 0, '<%ServiceCenter%>', 'Service center'),
(21, 'email', 0, '<%EmployeeName%>', 'Employee name'),
(21, 'email', 0, '<%currDate%>', 'Date'),
(21, 'email', 1, '<%UnitNo%>', 'Unit numbers'),
(21, 'sms', 0, '<%UnitNo%>', 'Unit number'),
(21, 'push', 0, '<%UnitNo%>', 'Unit number'),
(22, 'email', 0, '<%UnitNo%>', 'Unit number'),
(22, 'email', 0, '<%WorkOrder%>', 'Work order'),
(29, 'email', 0, '<%ErrorMessage%>', 'Error message'),
(29, 'email', 0, '<%transactionid%>', 'Transaction'),
(1, 'email', 0, '<%UnitNo%>', 'Unit number'),
(1, 'email', 0, '<%CustomerContact%>', 'Customer contact'),
(4, 'email', 0, '<%UnitNo%>', 'Unit number');
