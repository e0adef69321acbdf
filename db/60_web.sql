-- Admin web: the calendar years its report page reads (the date and time formats and the directory account are in
-- 40_settings.sql), Microsoft Graph at its stand-in for the Azure AD pickers, the Azure AD setup of the tenant (Azure AD
-- stand-in over https, as Azure.Identity asks), the menus of the report and the Key Vault page with the
-- administrator's rights, their labels, and forms transactions with their upload status for the report.
-- The Key Vault configuration starts empty (it is saved on the Key Vault page); SMTPAuthPwd is read from the vault
-- once the vault is enabled.
INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy)
SELECT s.k, s.v, 'all', 'all', s.g, s.t, 1, s.vis, 1, 'system'
FROM (SELECT 'MinYearCal' AS k, '5' AS v, 'General' AS g, 'int' AS t, 1 AS vis
      UNION SELECT 'MaxYearCal', '1', 'General', 'int', 1
      UNION SELECT 'GraphBaseUrl', 'http://127.0.0.1:@STUB_PORT@/graph/v1.0', 'AzureAD', 'string', 0) s
WHERE NOT EXISTS (SELECT 1 FROM MstApplicationConfiguration c WHERE c.`Key` = s.k);

UPDATE MstApplicationConfiguration SET IsKeyVault = 1 WHERE `Key` = 'SMTPAuthPwd';

INSERT INTO MstAzureServiceConfiguration (ServiceId, ServiceName, TenantName, TenantId, PrimaryDomain, CreatedBy) VALUES
(1, 'AzureAD', 'Demo', 'demo-tenant', 'demo.local', 'system');
INSERT INTO MstAzureAdconfiguration (ServiceId, InstanceUrl, DomainName, ApplicationName, ClientId, ClientSecretId, ClientSecreatValue,
    CallbackPath, SignedOutCallbackPath, CreatedBy) VALUES
(1, 'https://127.0.0.1:@STUB_TLS_PORT@/azure/', 'demo.local', 'eInspectionPlus', '11111111-2222-3333-4444-555555555555', 'demo-secret-id',
 'demo-azure-secret', '/signin-oidc', '/signout-callback-oidc', 'system');

INSERT INTO MstRoleMenu (ParentId, RoleMenuCode, RoleMenuDescription, `View`, `New`, `Edit`, `Delete`, `Authorize`,
    ViewSelect, NewSelect, EditSelect, DeleteSelect, AuthorizeSelect, SortOrder, IsActive) VALUES
(0, 'KeyVaultSetup', 'Azure Key Vault', 1, 0, 1, 0, 0, 1, 0, 1, 0, 0, 20, 1),
(0, 'FileUploadStatusReport', 'File upload status report', 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 21, 1);
INSERT INTO MstRoleAuthorization (RoleId, RoleMenuId, `View`, `New`, `Edit`, `Delete`, `Authorize`, IsDelete, CreatedBy)
SELECT 1, m.RoleMenuId, m.`View`, m.`New`, m.`Edit`, m.`Delete`, m.`Authorize`, 0, 'system' FROM MstRoleMenu m
WHERE m.RoleMenuCode IN ('KeyVaultSetup', 'FileUploadStatusReport');

INSERT IGNORE INTO MstLocalization (ResourceKey, IsForMobileWeb, CreatedBy, CreatedOn, `en-US`, `de-DE`) VALUES
('DataSaveMsg', 0, 'system', '2026-01-01', 'The data is saved.', 'Die Daten sind gespeichert.'),
('CacheRefreshedSuccessfully', 0, 'system', '2026-01-01', 'The settings are refreshed.', 'Die Einstellungen sind aktualisiert.'),
('KeyVaultURLEmptyMsg', 0, 'system', '2026-01-01', 'Enter the Key Vault URL.', 'Die Key-Vault-URL eingeben.'),
('ClientIDEmptyMsg', 0, 'system', '2026-01-01', 'Enter the client ID.', 'Die Client-ID eingeben.'),
('TenantIDEmptyMsg', 0, 'system', '2026-01-01', 'Enter the tenant ID.', 'Die Mandanten-ID eingeben.'),
('ClientSecretEmptyMsg', 0, 'system', '2026-01-01', 'Enter the client secret.', 'Den geheimen Clientschlüssel eingeben.');

-- Forms transactions of the last days (and one older) in both companies, submitted or not, documents uploaded or not.
INSERT INTO TrnFormsTransaction (eFormsTransactionId, Company, ServiceCenter, ActivityTypeId, ActivityNo, UnitNo, SerialNo,
    IsSubmited, IsDocumentUploaded, IsDelete, CreatedBy, CreatedOn, ModifiedBy, ModifiedOn) VALUES
('WEB-TX-1', 'C01', 'SC01', 1, 2, 'U1001', 'S1001', 1, 1, 0, '1', UTC_TIMESTAMP() - INTERVAL 2 DAY, '1', UTC_TIMESTAMP() - INTERVAL 2 DAY),
('WEB-TX-2', 'C01', 'SC02', 1, 1, 'U1002', 'S1002', 1, 0, 0, '2', UTC_TIMESTAMP() - INTERVAL 5 DAY, '2', UTC_TIMESTAMP() - INTERVAL 5 DAY),
('WEB-TX-3', 'C01', 'SC01', 1, 4, 'U1003', 'S1003', 0, 0, 0, '1', UTC_TIMESTAMP() - INTERVAL 9 DAY, '1', UTC_TIMESTAMP() - INTERVAL 9 DAY),
('WEB-TX-4', 'C02', 'SC03', 1, 2, 'U2001', 'S2001', 1, 1, 0, '1', UTC_TIMESTAMP() - INTERVAL 3 DAY, '1', UTC_TIMESTAMP() - INTERVAL 3 DAY),
('WEB-TX-5', 'C01', 'SC01', 1, 2, 'U1001', 'S1001', 1, 1, 0, '1', UTC_TIMESTAMP() - INTERVAL 40 DAY, '1', UTC_TIMESTAMP() - INTERVAL 40 DAY);
