-- Sign-in: the administrator role, users (admin: password Admin@123; ddirectory: a directory user whose password lives
-- in the directory stand-in; apiclient: the user behind the client app demo-client / demo-secret), and the settings
-- the sign-in paths read.
INSERT INTO MstRole (RoleId, RoleName, RoleDescription, IsSysRole, IsActive, IsDelete, CreatedBy) VALUES
(1, 'Administrator', 'All rights', 1, 1, 0, 'system');

INSERT INTO MstEditions (EditionID, EditionCode, EditionDesc, SortOrder) VALUES
(1, 'STD', 'Standard', 1),
(2, 'PRO', 'Professional', 2);

INSERT INTO MstUser (UserId, UserName, Password, EmployeeCode, EmployeeName, PrincipalName, Email, RoleId, Culture, TimeZone,
    EmpCompany, EditionID, IsADUser, IsAzureADUser, IsSuperAdmin, MobileView, ShowIntro, IsActive, IsDelete, CreatedBy) VALUES
(1, 'admin', '1JYi96pQXGKqXJRsofMgp/lbCfg+/rWfWYF6sn3p/GU=', 'E001', 'Alex Admin', 'admin@demo.local', 'admin@demo.local', 1,
    'en-US', 'W. Europe Standard Time', 'C01', 1, 0, 0, 1, 1, 1, 1, 0, 'system'),
(2, 'ddirectory', NULL, 'E002', 'Dana Directory', 'ddirectory@demo.local', 'ddirectory@demo.local', 1,
    'en-US', 'W. Europe Standard Time', 'C01', 1, 1, 0, 0, 1, 1, 1, 0, 'system'),
(3, 'apiclient', 'iLBoHfJeVF6qqYS5xlFhy8yiVAUtSTL7MZmOkbtp7iQ=', 'E003', 'Integration Client', NULL, 'apiclient@demo.local', 1,
    'en-US', 'W. Europe Standard Time', 'C02', 1, 0, 0, 0, 0, 0, 1, 0, 'system');

INSERT INTO MstAuthorizedApps (ClientName, ModuleId, Description, ClientId, ClientSecretKey, UserId, CreatedBy) VALUES
('Demo integration', 2, 'Client app of the demo tenant', 'demo-client', 'demo-secret', 3, 'system');

INSERT INTO MstIxberiaDistributor (Distributor) VALUES ('Demo distributor');

INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy) VALUES
('EnableADAuthentication', 'true', 'all', 'all', 'ActiveDirectory', 'bool', 1, 1, 1, 'system'),
('ValidationType', 'SAMAccountName', 'all', 'all', 'ActiveDirectory', 'string', 1, 1, 1, 'system'),
('ADLDAPPath', 'LDAP://127.0.0.1/DC=demo,DC=local', 'all', 'all', 'ActiveDirectory', 'string', 1, 1, 1, 'system'),
('EnableAzureADAuthentication', 'false', 'all', 'all', 'AzureAD', 'bool', 1, 1, 1, 'system'),
('AzureADInstance', 'http://127.0.0.1:@STUB_PORT@/azure/', 'all', 'all', 'AzureAD', 'string', 1, 0, 0, 'system'),
('EnvironmentCode', 'DEMO', 'all', 'all', 'General', 'string', 1, 1, 0, 'system'),
('IsOfflineFeatureEnabled', 'true', 'all', 'all', 'Mobile', 'bool', 1, 1, 1, 'system'),
('IsRFIDAvailable', 'false', 'all', 'all', 'Mobile', 'bool', 1, 1, 1, 'system'),
('EnableCycleCount', 'true', 'all', 'all', 'Mobile', 'bool', 1, 1, 1, 'system'),
('EnableAddEquipment', 'true', 'all', 'all', 'Mobile', 'bool', 1, 1, 1, 'system'),
('RootPath', '@DATA_DIR@/files', 'all', 'all', 'General', 'string', 1, 0, 0, 'system'),
('WebAPIBase', 'http://127.0.0.1:@PORT@/', 'all', 'all', 'General', 'string', 1, 0, 0, 'system'),
('ThumbLocalUrl', 'files', 'all', 'all', 'Equipment', 'string', 1, 0, 0, 'system'),
('eInspectionLogoPath', '', 'all', 'all', 'General', 'string', 1, 0, 0, 'system'),
('Version', '1.0.0', 'all', 'all', 'AppVersion', 'string', 1, 1, 1, 'system'),
('VersionCode', '1.0.0', 'all', 'all', 'AppVersion', 'string', 1, 1, 1, 'system'),
('AndroidVersionCode', '1.0.0', 'all', 'all', 'AppVersion', 'string', 1, 1, 1, 'system'),
('SMTPServer', '127.0.0.1', 'all', 'all', 'Email', 'string', 1, 1, 1, 'system'),
('SMTPPort', '@SMTP_PORT@', 'all', 'all', 'Email', 'int', 1, 1, 1, 'system'),
('IsSSL', 'false', 'all', 'all', 'Email', 'bool', 1, 1, 1, 'system'),
('SMTPAuthUser', 'mailer@demo.local', 'all', 'all', 'Email', 'string', 1, 1, 1, 'system'),
('SMTPAuthPwd', 'CYFvGONQvHSUkN9l2+ayzoRysJwvuY3sWCfd0bDgym8=', 'all', 'all', 'Email', 'password', 1, 1, 1, 'system'),
('IsSMTPModernAuth', 'false', 'all', 'all', 'Email', 'bool', 1, 1, 1, 'system'),
('AdminEmailId', 'noreply@demo.local', 'all', 'all', 'Email', 'string', 1, 1, 1, 'system'),
('EmailPriority', '1', 'all', 'all', 'Email', 'int', 1, 1, 1, 'system'),
('ApplicationName', 'eInspectionPlus', 'all', 'all', 'General', 'string', 1, 0, 0, 'system'),
('SendDataByStagging', 'false', 'all', 'all', 'Email', 'bool', 1, 1, 1, 'system'),
('ForgetPasswordUrl', 'http://127.0.0.1:@PORT@/Account/ResetPassword', 'all', 'all', 'General', 'string', 1, 1, 1, 'system'),
('ForgotLinkExpHrs', '24', 'all', 'all', 'General', 'int', 1, 1, 1, 'system'),
('OTPExpireMins', '10', 'all', 'all', 'General', 'int', 1, 1, 1, 'system'),
('OTPEmailTemplate', '<p>Your eInspectionPlus sign-in code is ###OTP###. It is valid for ###OTPExpireMins### minutes.</p>', 'all', 'all', 'General', 'string', 1, 1, 1, 'system'),
('LMSApi', 'http://127.0.0.1:@STUB_PORT@/lms/ValidateLicense', 'all', 'all', 'Licence', 'string', 1, 0, 0, 'system'),
('ProductCode', 'EIP', 'all', 'all', 'Licence', 'string', 1, 0, 0, 'system'),
('LMSCustomerCode', 'DEMO', 'all', 'all', 'Licence', 'string', 1, 0, 0, 'system'),
('eToolsUtilEmpNameArg', 'EmpName', 'all', 'all', 'General', 'string', 1, 0, 0, 'system');

-- Super users who may sign in with a mailed one-time code (e-mail stored encrypted).
INSERT INTO MstOTPUserDetails (UserName, Email, IsActive, CreatedBy) VALUES
('admin', 'KeIlCWsM0e5RimML52jkfuH1rLSeftDcaTeT2hLfCTQSHddLevvcXr9lei16NUwU', 1, 'system');

-- The forgot-password mail: rule (functional point 1 of the user events, module 0) and its template.
INSERT INTO MstCountry (CountryId, CountryName, DialingCode) VALUES (1, 'United States', '1');
INSERT INTO TrnNotifSetup (NotifSetupId, ModuleId, FunctionalPointId, Company, ServiceCenter, CountryCode, IsDefault, BuiltIn, IsDelete, CreatedBy) VALUES
(1, 0, 1, 'all', 'all', '1', 1, 1, 0, 'system');
INSERT INTO TrnNotifSetupAdvanced (NotifSetupId, SendToId, Email, EmailIsSum, SmsisSum, PushIsSum, IsDelete, CreatedBy) VALUES
(1, 1, 'Immediate', 0, 0, 0, 0, 'system');
INSERT INTO TrnNotifTemplateSetup (ModuleId, FunctionalPointNo, SendToId, DeviceId, Company, ServiceCenter, Culture, Type, Subject, Body,
    IsSummarized, IsDefault, BuiltIn, IsActive, IsDelete, CreatedBy) VALUES
(0, 1, 1, 0, 'all', 'all', 'en-US', 'Email', 'Reset your eInspectionPlus password, <%UserName%>',
 '<p>Hello <%EmployeeName%>,</p><p>open <a href="<%Link%>"><%Link%></a> to choose a new password. The link is valid for <%Time%> hours.</p>',
 0, 1, 1, 1, 0, 'system');
