namespace eInspectionPlus.Common
{
    /// <summary>
    /// Codes shared by the managers: modules (MstModule.ModuleId), send-to kinds (MstNotifSendTo.SendToId), setting keys.
    /// </summary>
    public static class AppEnums
    {
        /// <summary>ServiceId of the Azure service configuration used for SMTP modern authentication.</summary>
        public const string DefaultSMTPService = "1";

        /// <summary>
        /// Values are stored ModuleId numbers; changing one breaks the match with existing rows.
        /// </summary>
        public enum Module
        {
            eInspection = 1,
            Equipment = 2,
            Rental = 3,
            CycleCount = 4,
            EqpTransfer = 5,
            Notifications = 6,
            MasterEquipment = 7,
            EquipmentImages = 8,
            Search = 9,
            Serial = 10,
            WO = 11
        }

        /// <summary>
        /// Values are stored SendToId numbers. Admin (3) and Administrator (4) are distinct kinds.
        /// </summary>
        public enum NotifSendTo
        {
            User = 1,
            Customer = 2,
            Admin = 3,
            Administrator = 4
        }

        /// <summary>
        /// No explicit values, so inserting a member shifts the numbers of every member after it.
        /// </summary>
        public enum AppSettings
        {
            RentalContract,
            IsTradeIn,
            ShowExpiredUnit,
            EnableCycleCount,
            EnableRentReadyOnActivity,
            DisableRentReadyOnActivity
        }

        public enum ERPCommand
        {
            ShowExpired
        }

        /// <summary>Where an inspection comes from in the ERP (3 rental, 6 service, as TransactionManager sends them).</summary>
        public enum Inspection_Origin
        {
            RENTAL = 3,
            CYCLECOUNT = 5,
            SERVICE = 6
        }
    }

    public static class AppEnumsConfiguration
    {
        /// <summary>
        /// No explicit values, so the order fixes each member's number.
        /// </summary>
        public enum APPKeyEnums
        {
            WebAPIBase,
            EInspectionLogoPath,
            AnalyticsHeadScript,
            AnalyticsBodyScript
        }
    }

    public static class AppConfig
    {
        /// <summary>Keys of MstApplicationConfiguration rows.</summary>
        public static class APP_CONFIGURATION
        {
            public const string WebAPIBase = "WebAPIBase";
            public const string FetchRecordsCount = "FetchRecordsCount";
            /// <summary>
            /// The constant is named in the plural, but its value is the singular key, matching
            /// AppSettings.ShowExpiredUnit.
            /// </summary>
            public const string ShowExpiredUnits = "ShowExpiredUnit";
            public const string ThumbSource = "ThumbSource";
            public const string ThumbLocalUrl = "ThumbLocalUrl";
            public const string IDM_URL = "IDMService";
            public const string IDM_TOKEN_SERVICE = "IDMTokenService";
            public const string IDM_ENABLED = "IDMEnabled";
            public const string BHL_USERNAME = "BHLUsername";
            public const string BHL_PASSWORD = "BHLPassword";
            public const string BHL_DOMAIN_NAME = "BHLDomainName";
        }
    }
}

namespace eInspectionPlus.Common
{
    /// <summary>Setting keys of the equipment transfer and job-code settings.</summary>
    public enum EqpTransferEnums
    {
        /// <summary>
        /// These names repeat the AppSettings members, so keys built from either enum's names
        /// agree.
        /// </summary>
        EnableRentReadyOnActivity,
        DisableRentReadyOnActivity,
        ChargeableJobCodeID
    }

    public static class OMEnums
    {
        /// <summary>Functional point numbers (MstNotifFunctionalPoint.FunctionalPointNo) of the inspection actions.</summary>
        public enum ActionTypes
        {
            CurrentInspection = 1,
            EndInspection = 2
        }
    }
}

namespace eInspectionPlus.Common.AppDto
{
    public static class AppDto
    {
        /// <summary>Functional point numbers of the user notifications (module UserSubEvents).</summary>
        public static class UserEvents
        {
            public const int ForgetPassword = 1;
        }

        public static class UserSubEvents
        {
            /// <summary>
            /// 0 means no sub-event.
            /// </summary>
            public const int NONE = 0;
        }
    }
}
