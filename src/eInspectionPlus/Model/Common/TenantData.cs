/*
 * Holds per-tenant settings as strings: a code and description, twelve separate connection
 * strings, database owner and provider names and a license key. Nothing here validates or combines
 * them, and any value left unset stays null.
 */
namespace eInspectionPlus.Model.Common
{
    public class TenantData
    {
        #region Public Properties

        public string TenantCode { get; set; }
        public string TenantDesc { get; set; }
        public string eServicePlusConnString { get; set; }
        public string eServicePlusNLogConnString { get; set; }
        public string ERPConnString { get; set; }        
        public string eServiceTechConnString { get; set; }
        public string eSchedulerConnString { get; set; }
        public string eServiceJobConnString { get; set; }
        public string HangFireConnString { get; set; }
        public string XappsAuditConnString { get; set; }
        public string eFormsConnString { get; set; }
        public string eInspectionConnString { get; set; }
        public string ExtendDbOwner { get; set; }
        public string LocalDbOwner { get; set; }
        public string LicenseKey { get; set; }
        public string LocalDbProvider { get; set; }
        public string ExtendDbProvider { get; set; }
        /// <summary>
        /// eInspectionPlusConnString is a separate value from eInspectionConnString, so code must
        /// read the one it intends.
        /// </summary>
        public string eInspectionPlusConnString { get; set; }
        public string IDMDbOwner { get; set; }
        public string XIConnString { get; set; }

        #endregion Public Properties
    }
}
