-- Forms transactions, the inspection submit and service orders: the activities of the eInspection module (the app's
-- activity numbers 1 check-in, 2 inspection, 4 check-out, with their ERP activity ids; the equipment module names them
-- for its messages), their settings and labels.
INSERT INTO MstNotifFunctionalPoint (FunctionalPointNo, FunctionalPointCode, FunctionalPointDescription, ModuleId, ErpActivityId, IsVisible, IsActive) VALUES
(1, 'CheckIn', 'Check in', 1, 1, 1, 1),
(2, 'InspectionInbound', 'Inspection', 1, 2, 1, 1),
(4, 'CheckOut', 'Check out', 1, 4, 1, 1),
(1, 'CheckIn', 'Check in', 2, 1, 1, 1),
(2, 'Inspection', 'Inspection', 2, 2, 1, 1),
(4, 'CheckOut', 'Check out', 2, 4, 1, 1);

INSERT INTO MstActivityFunction (ActivityNo, FunctionName, SequenceNo, FeatureKey) VALUES
(2, 'Work order', 1, 'EnabledWOA');

INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy)
SELECT s.k, s.v, 'all', 'all', s.g, 'string', 1, 1, 1, 'system'
FROM (SELECT 'IsInsertActivity' AS k, 'true' AS v, 'eInspection' AS g
      UNION SELECT 'RentReadyUpdateActivity', 'CheckInActivity', 'eInspection'
      UNION SELECT 'SOCreationInERP', 'true', 'ServiceOrder'
      UNION SELECT 'WONotify', 'true', 'ServiceOrder'
      UNION SELECT 'C01_checkin_ChargeableJobCodeId', '101', 'ServiceOrder'
      UNION SELECT 'C01_checkin_NonChargeableJobCodeId', '102', 'ServiceOrder'
      UNION SELECT 'C01_inspection_ChargeableJobCodeId', '201', 'ServiceOrder'
      UNION SELECT 'C01_inspection_NonChargeableJobCodeId', '202', 'ServiceOrder') s
WHERE NOT EXISTS (SELECT 1 FROM MstApplicationConfiguration c WHERE c.`Key` = s.k);

INSERT INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('eInspectionDetails', 1, 'system', '2026-01-01', 'Inspection details', 'Inspektionsdetails'),
('lbl_BDE_response_is_null', 1, 'system', '2026-01-01', 'The ERP integration service did not answer', 'Der ERP-Integrationsdienst hat nicht geantwortet'),
('RecordAlreadyExist', 1, 'system', '2026-01-01', 'The inspection was submitted already', 'Die Inspektion wurde bereits übermittelt'),
('SomethingWentWrong', 1, 'system', '2026-01-01', 'Something went wrong', 'Etwas ist schiefgelaufen'),
('NewWorkOrderMsg', 1, 'system', '2026-01-01', 'Create a work order for this unit?', 'Einen Arbeitsauftrag für diese Einheit anlegen?'),
('WorkOrderConfirm', 1, 'system', '2026-01-01', 'Work order <%WorkOrderNumber%> of <%PreviousActivityName%> (transaction <%TransactionId%>, <%CompletedDateTime%>) is still open. Create another for <%ActivityName%>?', 'Arbeitsauftrag <%WorkOrderNumber%> von <%PreviousActivityName%> (Vorgang <%TransactionId%>, <%CompletedDateTime%>) ist noch offen. Einen weiteren für <%ActivityName%> anlegen?'),
('SOCJCEmpty', 1, 'system', '2026-01-01', 'No job code is set for <%Activity%>', 'Für <%Activity%> ist kein Auftragscode gesetzt');
