-- The local eInspectionPlus database: one table per EF entity of LocalDbContext.

CREATE TABLE `MstActivityFunction` (
    `ActivityFunctionId` INT NOT NULL AUTO_INCREMENT,
    `ActivityNo` INT NOT NULL DEFAULT 0,
    `FunctionName` VARCHAR(255) NULL,
    `SequenceNo` INT NOT NULL DEFAULT 0,
    `FeatureKey` VARCHAR(255) NULL,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 1,
    PRIMARY KEY (`ActivityFunctionId`)
);

CREATE TABLE `MstActivityLineStatusMapping` (
    `MappingId` INT NOT NULL AUTO_INCREMENT,
    `LineStatus` VARCHAR(255) NULL,
    `ActivityNo` INT NOT NULL DEFAULT 0,
    PRIMARY KEY (`MappingId`)
);

CREATE TABLE `MstAppMenu` (
    `MenuId` INT NOT NULL AUTO_INCREMENT,
    `MenuCode` VARCHAR(255) NULL,
    `MenuDescription` VARCHAR(255) NULL,
    `MenuType` VARCHAR(255) NULL,
    `ActiveImage` VARCHAR(255) NULL,
    `InactiveImage` VARCHAR(255) NULL,
    `SortOrder` INT NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`MenuId`)
);

CREATE TABLE `MstAppVersions` (
    `AppVersionId` INT NOT NULL AUTO_INCREMENT,
    `AppPlatform` VARCHAR(255) NULL,
    `VersionId` VARCHAR(255) NULL,
    `BuildNo` VARCHAR(255) NULL,
    `AppDownloadURL` VARCHAR(255) NULL,
    `UpdateMandatory` TINYINT(1) NOT NULL DEFAULT 0,
    `UpdateWarning` TINYINT(1) NOT NULL DEFAULT 0,
    `UpdateDate` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`AppVersionId`)
);

CREATE TABLE `MstApplicationConfiguration` (
    `ConfigurationId` INT NOT NULL AUTO_INCREMENT,
    `Key` VARCHAR(255) NULL,
    `Value` TEXT NULL,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `Module` INT NOT NULL DEFAULT 0,
    `ValueType` VARCHAR(255) NULL,
    `GroupName` VARCHAR(255) NULL,
    `Description` TEXT NULL,
    `ConfigurationType` INT NOT NULL DEFAULT 0,
    `IsVisible` TINYINT(1) NOT NULL DEFAULT 0,
    `IsEditable` TINYINT(1) NOT NULL DEFAULT 0,
    `DefaultValue` TEXT NULL,
    `IsMELNELINSettings` TINYINT(1) NOT NULL DEFAULT 0,
    `IsEETSettings` TINYINT(1) NOT NULL DEFAULT 0,
    `IsKeyVault` TINYINT(1) NOT NULL DEFAULT 0,
    `OrderSequence` INT NOT NULL DEFAULT 0,
    `RecLastUpdatedOn` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`ConfigurationId`)
);
-- RecLastUpdatedOn is the time a setting last changed; the sign-in compares it with the app's LastConfigSyncDate.
CREATE TRIGGER `MstApplicationConfiguration_Insert` BEFORE INSERT ON `MstApplicationConfiguration` FOR EACH ROW SET NEW.`RecLastUpdatedOn` = UTC_TIMESTAMP(6);
CREATE TRIGGER `MstApplicationConfiguration_Update` BEFORE UPDATE ON `MstApplicationConfiguration` FOR EACH ROW SET NEW.`RecLastUpdatedOn` = UTC_TIMESTAMP(6);

CREATE TABLE `MstApplicationImages` (
    `AppImageId` INT NOT NULL AUTO_INCREMENT,
    `ImagePath` VARCHAR(255) NULL,
    `ImageData` LONGBLOB NULL,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`AppImageId`)
);

CREATE TABLE `MstAzureAdconfiguration` (
    `AzureId` INT NOT NULL AUTO_INCREMENT,
    `ServiceId` INT NOT NULL DEFAULT 0,
    `InstanceUrl` VARCHAR(255) NULL,
    `DomainName` VARCHAR(255) NULL,
    `ApplicationName` VARCHAR(255) NULL,
    `ClientId` VARCHAR(255) NULL,
    `ClientSecretId` VARCHAR(255) NULL,
    `ClientSecreatValue` TEXT NULL,
    `CallbackPath` VARCHAR(255) NULL,
    `SignedOutCallbackPath` VARCHAR(255) NULL,
    `iOSRedirectURI` VARCHAR(255) NULL,
    `AndroidRequest` VARCHAR(255) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`AzureId`)
);

CREATE TABLE `MstAuthorizedApps` (
    `Id` INT NOT NULL AUTO_INCREMENT,
    `ClientName` VARCHAR(255) NULL,
    `ModuleId` INT NOT NULL DEFAULT 0,
    `Description` TEXT NULL,
    `ClientId` VARCHAR(255) NULL,
    `ClientSecretKey` VARCHAR(255) NULL,
    `UserId` INT NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`Id`)
);

CREATE TABLE `MstAzureServiceConfiguration` (
    `ServiceId` INT NOT NULL AUTO_INCREMENT,
    `ServiceName` VARCHAR(255) NULL,
    `TenantName` VARCHAR(255) NULL,
    `TenantId` VARCHAR(255) NULL,
    `PrimaryDomain` VARCHAR(255) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`ServiceId`)
);

CREATE TABLE `MstBDEUrl` (
    `BDEUrlId` INT NOT NULL AUTO_INCREMENT,
    `Company` VARCHAR(255) NULL,
    `ServiceName` VARCHAR(255) NULL,
    `URL` VARCHAR(500) NULL,
    PRIMARY KEY (`BDEUrlId`)
);

CREATE TABLE `MstBHLPath` (
    `BHLPathId` INT NOT NULL AUTO_INCREMENT,
    `Company` VARCHAR(255) NULL,
    `ModuleId` VARCHAR(255) NULL,
    `SubModuleId` VARCHAR(255) NULL,
    `KioskId` VARCHAR(255) NULL,
    `Path` VARCHAR(500) NULL,
    PRIMARY KEY (`BHLPathId`)
);

CREATE TABLE `MstCompanyAndServiceCenterDetail` (
    `CompanyServiceCenterId` INT NOT NULL AUTO_INCREMENT,
    `UserId` INT NOT NULL DEFAULT 0,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `DefaultCompany` VARCHAR(255) NULL,
    `DefaultServiceCenter` VARCHAR(255) NULL,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`CompanyServiceCenterId`)
);

CREATE TABLE `MstCountry` (
    `CountryId` INT NOT NULL AUTO_INCREMENT,
    `CountryName` VARCHAR(255) NULL,
    `DialingCode` VARCHAR(255) NULL,
    PRIMARY KEY (`CountryId`)
);

CREATE TABLE `MstCulture` (
    `CultureCode` VARCHAR(255) NOT NULL,
    `CultureDesc` VARCHAR(255) NULL,
    PRIMARY KEY (`CultureCode`)
);

CREATE TABLE `MstCustomError` (
    `ErrorId` INT NOT NULL AUTO_INCREMENT,
    `ErrorCode` INT NOT NULL DEFAULT 0,
    `ErrorDescription` TEXT NULL,
    `SystemErrorCode` VARCHAR(255) NULL,
    PRIMARY KEY (`ErrorId`)
);

CREATE TABLE `MstDeviceType` (
    `DeviceId` INT NOT NULL AUTO_INCREMENT,
    `DeviceType` VARCHAR(255) NULL,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`DeviceId`)
);

CREATE TABLE `MstEditions` (
    `EditionID` INT NOT NULL AUTO_INCREMENT,
    `EditionCode` VARCHAR(255) NULL,
    `EditionDesc` VARCHAR(255) NULL,
    `SortOrder` INT NOT NULL DEFAULT 0,
    PRIMARY KEY (`EditionID`)
);

CREATE TABLE `MstEmployeeImage` (
    `EmpImageId` INT NOT NULL AUTO_INCREMENT,
    `EmployeeCode` VARCHAR(255) NULL,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `ImagePath` VARCHAR(255) NULL,
    `ImageData` LONGBLOB NULL,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`EmpImageId`)
);

CREATE TABLE `MstEnumData` (
    `EnumDataId` INT NOT NULL AUTO_INCREMENT,
    `Key` VARCHAR(255) NULL,
    `Value` TEXT NULL,
    `DisplayValue` TEXT NULL,
    `DisplayOrder` INT NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`EnumDataId`)
);

CREATE TABLE `MstFunctionalPointSendToMapping` (
    `MappingId` INT NOT NULL AUTO_INCREMENT,
    `FunctionalPointNo` INT NOT NULL DEFAULT 0,
    `SendToId` SMALLINT NOT NULL DEFAULT 0,
    `IsEnable` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`MappingId`)
);

CREATE TABLE `MstIntroduction` (
    `IntroductionId` INT NOT NULL AUTO_INCREMENT,
    `Key` VARCHAR(255) NULL,
    `ImageUrl` VARCHAR(255) NULL,
    `SortOrder` INT NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`IntroductionId`)
);

CREATE TABLE `MstIxberiaDistributor` (
    `IxberiaDistributorId` INT NOT NULL AUTO_INCREMENT,
    `Distributor` VARCHAR(255) NULL,
    `IsDeleted` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`IxberiaDistributorId`)
);

CREATE TABLE `MstKeyVaultConfiguration` (
    `KeyVaultConfigurationId` INT NOT NULL AUTO_INCREMENT,
    `EnableKeyVault` TINYINT(1) NOT NULL DEFAULT 0,
    `KeyVaultURL` VARCHAR(255) NULL,
    `ClientID` VARCHAR(255) NULL,
    `TenantID` VARCHAR(255) NULL,
    `ClientSecret` TEXT NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`KeyVaultConfigurationId`)
);

CREATE TABLE `MstModule` (
    `ModuleId` SMALLINT NOT NULL AUTO_INCREMENT,
    `ModuleName` VARCHAR(255) NULL,
    PRIMARY KEY (`ModuleId`)
);

CREATE TABLE `MstNotifFunctionalPoint` (
    `FunctionalPointId` INT NOT NULL AUTO_INCREMENT,
    `FunctionalPointNo` INT NOT NULL DEFAULT 0,
    `FunctionalPointCode` VARCHAR(255) NULL,
    `FunctionalPointDescription` VARCHAR(255) NULL,
    `ModuleId` SMALLINT NOT NULL DEFAULT 0,
    `ErpActivityId` INT NOT NULL DEFAULT 0,
    `IsVisible` TINYINT(1) NOT NULL DEFAULT 0,
    `IsAllowForAbsentEqp` TINYINT(1) NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`FunctionalPointId`)
);

CREATE TABLE `MstNotifSendTo` (
    `SendToId` SMALLINT NOT NULL AUTO_INCREMENT,
    `SendToName` VARCHAR(255) NULL,
    PRIMARY KEY (`SendToId`)
);

CREATE TABLE `MstNotifTemplateAttribute` (
    `TemplateAttributeId` INT NOT NULL AUTO_INCREMENT,
    `FunctionalPointNo` INT NOT NULL DEFAULT 0,
    `Type` VARCHAR(255) NULL,
    `IsSummarized` TINYINT(1) NOT NULL DEFAULT 0,
    `AttributeValue` VARCHAR(255) NULL,
    `AttributeText` TEXT NULL,
    PRIMARY KEY (`TemplateAttributeId`)
);

CREATE TABLE `MstNotificationType` (
    `NotificationCode` VARCHAR(255) NOT NULL,
    `NotificationType` VARCHAR(255) NULL,
    PRIMARY KEY (`NotificationCode`)
);

CREATE TABLE `MstOTPUserDetails` (
    `OTPUserDetailId` INT NOT NULL AUTO_INCREMENT,
    `UserName` VARCHAR(255) NULL,
    `Email` TEXT NULL,
    `Phone` VARCHAR(255) NULL,
    `IsActive` TINYINT(1) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`OTPUserDetailId`)
);

CREATE TABLE `MstRole` (
    `RoleId` INT NOT NULL AUTO_INCREMENT,
    `RoleName` VARCHAR(255) NULL,
    `RoleDescription` VARCHAR(255) NULL,
    `IsSysRole` TINYINT(1) NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `DeletedDate` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`RoleId`)
);

CREATE TABLE `MstRoleAuthorization` (
    `RoleAuthorizationId` INT NOT NULL AUTO_INCREMENT,
    `RoleId` INT NOT NULL DEFAULT 0,
    `RoleMenuId` INT NOT NULL DEFAULT 0,
    `View` TINYINT(1) NOT NULL DEFAULT 0,
    `New` TINYINT(1) NOT NULL DEFAULT 0,
    `Edit` TINYINT(1) NOT NULL DEFAULT 0,
    `Delete` TINYINT(1) NOT NULL DEFAULT 0,
    `Authorize` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`RoleAuthorizationId`)
);

CREATE TABLE `MstRoleMenu` (
    `RoleMenuId` INT NOT NULL AUTO_INCREMENT,
    `ParentId` INT NOT NULL DEFAULT 0,
    `RoleMenuCode` VARCHAR(255) NULL,
    `RoleMenuDescription` VARCHAR(255) NULL,
    `View` TINYINT(1) NOT NULL DEFAULT 0,
    `New` TINYINT(1) NOT NULL DEFAULT 0,
    `Edit` TINYINT(1) NOT NULL DEFAULT 0,
    `Delete` TINYINT(1) NOT NULL DEFAULT 0,
    `Authorize` TINYINT(1) NOT NULL DEFAULT 0,
    `ViewSelect` TINYINT(1) NOT NULL DEFAULT 0,
    `NewSelect` TINYINT(1) NOT NULL DEFAULT 0,
    `EditSelect` TINYINT(1) NOT NULL DEFAULT 0,
    `DeleteSelect` TINYINT(1) NOT NULL DEFAULT 0,
    `AuthorizeSelect` TINYINT(1) NOT NULL DEFAULT 0,
    `SortOrder` INT NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`RoleMenuId`)
);

CREATE TABLE `MstUser` (
    `UserId` INT NOT NULL AUTO_INCREMENT,
    `UserName` VARCHAR(255) NULL,
    `Password` VARCHAR(255) NULL,
    `EmployeeCode` VARCHAR(255) NULL,
    `EmployeeName` VARCHAR(255) NULL,
    `PrincipalName` VARCHAR(255) NULL,
    `Email` TEXT NULL,
    `RoleId` INT NOT NULL DEFAULT 0,
    `Culture` VARCHAR(255) NULL,
    `TimeZone` VARCHAR(255) NULL,
    `EmpCompany` VARCHAR(255) NULL,
    `Shift` VARCHAR(255) NULL,
    `TechnicianType` VARCHAR(255) NULL,
    `EditionID` INT NOT NULL DEFAULT 0,
    `DefaultMenu` VARCHAR(255) NULL,
    `IsADUser` TINYINT(1) NOT NULL DEFAULT 0,
    `IsAzureADUser` TINYINT(1) NOT NULL DEFAULT 0,
    `IsSuperAdmin` TINYINT(1) NULL,
    `IxberiaDistributerId` VARCHAR(255) NULL,
    `IxberiaUserId` VARCHAR(255) NULL,
    `MobileView` TINYINT(1) NULL,
    `MobileDeviceToken` VARCHAR(255) NULL,
    `MobileDeviceType` VARCHAR(255) NULL,
    `ShowIntro` TINYINT(1) NOT NULL DEFAULT 0,
    `ForgotPwrdLinkDate` DATETIME(6) NULL,
    `LastActivityDate` DATETIME(6) NULL,
    `InActiveDate` DATETIME(6) NULL,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `DeletedDate` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`UserId`)
);

CREATE TABLE `MstVendorMapping` (
    `VendorMappingID` INT NOT NULL AUTO_INCREMENT,
    `DeviceType` VARCHAR(255) NULL,
    `Vendor` VARCHAR(255) NULL,
    PRIMARY KEY (`VendorMappingID`)
);

CREATE TABLE `TrnExceptionHandling` (
    `ExceptionHandlingId` INT NOT NULL AUTO_INCREMENT,
    `ErrorId` INT NOT NULL DEFAULT 0,
    `Referrer` VARCHAR(255) NULL,
    `Source` VARCHAR(255) NULL,
    `Message` TEXT NULL,
    `StackTrace` TEXT NULL,
    `ExceptionType` VARCHAR(255) NULL,
    `ProcedureName` VARCHAR(255) NULL,
    `RequestData` TEXT NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `CreatedBy` VARCHAR(255) NULL,
    PRIMARY KEY (`ExceptionHandlingId`)
);

CREATE TABLE `TrnFormsTransaction` (
    `eInspectionId` INT NOT NULL AUTO_INCREMENT,
    `eFormsTransactionId` VARCHAR(255) NULL,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `ActivityTypeId` INT NOT NULL DEFAULT 0,
    `ActivityNo` INT NOT NULL DEFAULT 0,
    `UnitNo` VARCHAR(255) NULL,
    `OldUnitNo` VARCHAR(255) NULL,
    `SerialNo` VARCHAR(255) NULL,
    `CustomerId` VARCHAR(255) NULL,
    `RentalContractNo` VARCHAR(255) NULL,
    `RentalPositionNo` VARCHAR(255) NULL,
    `Purpose` VARCHAR(255) NULL,
    `ServiceOrderNo` VARCHAR(255) NULL,
    `IsSubmited` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDocumentUploaded` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`eInspectionId`)
);

CREATE TABLE `TrnNotifSetup` (
    `NotifSetupId` INT NOT NULL AUTO_INCREMENT,
    `ModuleId` SMALLINT NOT NULL DEFAULT 0,
    `FunctionalPointId` INT NOT NULL DEFAULT 0,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `CountryCode` VARCHAR(255) NULL,
    `EmailGenTo` TEXT NULL,
    `EmailGenCc` TEXT NULL,
    `SmsgenTo` TEXT NULL,
    `SmsgenCc` TEXT NULL,
    `IsDefault` TINYINT(1) NOT NULL DEFAULT 0,
    `BuiltIn` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `DeletedDate` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`NotifSetupId`)
);

CREATE TABLE `TrnNotifSetupAdvanced` (
    `NotifSetupAdvId` INT NOT NULL AUTO_INCREMENT,
    `NotifSetupId` INT NOT NULL DEFAULT 0,
    `SendToId` SMALLINT NOT NULL DEFAULT 0,
    `Email` TEXT NULL,
    `EmailTime` VARCHAR(255) NULL,
    `EmailIsSum` TINYINT(1) NOT NULL DEFAULT 0,
    `Sms` VARCHAR(255) NULL,
    `Smstime` VARCHAR(255) NULL,
    `SmsisSum` TINYINT(1) NOT NULL DEFAULT 0,
    `Push` VARCHAR(255) NULL,
    `PushTime` VARCHAR(255) NULL,
    `PushIsSum` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `DeletedDate` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`NotifSetupAdvId`)
);

CREATE TABLE `TrnNotifTemplateSetup` (
    `TemplateSetupId` INT NOT NULL AUTO_INCREMENT,
    `ModuleId` SMALLINT NOT NULL DEFAULT 0,
    `FunctionalPointNo` INT NOT NULL DEFAULT 0,
    `SendToId` SMALLINT NOT NULL DEFAULT 0,
    `DeviceId` INT NOT NULL DEFAULT 0,
    `Company` VARCHAR(255) NULL,
    `ServiceCenter` VARCHAR(255) NULL,
    `Culture` VARCHAR(255) NULL,
    `Type` VARCHAR(255) NULL,
    `Subject` TEXT NULL,
    `Body` TEXT NULL,
    `IsSummarized` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDefault` TINYINT(1) NOT NULL DEFAULT 0,
    `BuiltIn` TINYINT(1) NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    `IsDelete` TINYINT(1) NOT NULL DEFAULT 0,
    `DeletedDate` DATETIME(6) NULL,
    `CreatedBy` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `ModifiedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    PRIMARY KEY (`TemplateSetupId`)
);

CREATE TABLE `TrnOTPHistory` (
    `TrnOTPHistoryId` INT NOT NULL AUTO_INCREMENT,
    `OTPUserDetailId` INT NOT NULL DEFAULT 0,
    `OTP` VARCHAR(255) NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `CreatedBy` VARCHAR(255) NULL,
    PRIMARY KEY (`TrnOTPHistoryId`)
);

CREATE TABLE `TrnRentalQuestionAnswer` (
    `QuestionAnswerId` INT NOT NULL AUTO_INCREMENT,
    `TransactionId` INT NOT NULL DEFAULT 0,
    `QuestionAnswerData` TEXT NULL,
    `ErrorMessage` VARCHAR(255) NULL,
    `eXtendInspectionNo` VARCHAR(255) NULL,
    `IsStatusUpdated` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`QuestionAnswerId`)
);

CREATE TABLE `TrnServiceOrderHistory` (
    `ServiceOrderHistoryID` INT NOT NULL AUTO_INCREMENT,
    `eInspectionId` VARCHAR(255) NULL,
    `eFormsTransactionId` VARCHAR(255) NULL,
    `Company` VARCHAR(255) NULL,
    `ActivityTypeId` INT NOT NULL DEFAULT 0,
    `ActivityNo` INT NOT NULL DEFAULT 0,
    `UnitNo` VARCHAR(255) NULL,
    `SerialNo` VARCHAR(255) NULL,
    `UserAction` VARCHAR(255) NULL,
    `ServiceOrderNo` VARCHAR(255) NULL,
    `ErrorDetails` TEXT NULL,
    `CreatedOn` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `CreatedBy` VARCHAR(255) NULL,
    `ModifiedOn` DATETIME(6) NULL,
    `ModifiedBy` VARCHAR(255) NULL,
    `IsSuccess` TINYINT(1) NOT NULL DEFAULT 0,
    `IsActive` TINYINT(1) NOT NULL DEFAULT 0,
    PRIMARY KEY (`ServiceOrderHistoryID`)
);

CREATE TABLE `TrnSessionLog` (
    `LogId` INT NOT NULL AUTO_INCREMENT,
    `LoginIpaddress` VARCHAR(255) NULL,
    `LoginStartTime` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    `LoginEndTime` DATETIME(6) NULL,
    `CookieHash` INT NOT NULL DEFAULT 0,
    `Reason` VARCHAR(255) NULL,
    `LoginHostName` VARCHAR(255) NULL,
    `BrowserDetails` TEXT NULL,
    `UserName` VARCHAR(255) NULL,
    `LogoutIpaddress` VARCHAR(255) NULL,
    `LogoutHostName` VARCHAR(255) NULL,
    PRIMARY KEY (`LogId`)
);

CREATE TABLE `TrnUserToken` (
    `UserTokenId` INT NOT NULL AUTO_INCREMENT,
    `JwtToken` TEXT NULL,
    `UserId` INT NOT NULL DEFAULT 0,
    `CreatedDate` DATETIME(6) NOT NULL DEFAULT CURRENT_TIMESTAMP(6),
    PRIMARY KEY (`UserTokenId`)
);
