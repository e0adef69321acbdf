/*
 * Builds the schema-qualified names of stored procedures, in the form [owner].[procedure], from
 * three settings passed to the constructor. The constructor writes those settings into static
 * properties, and every getter is static and reads them. A DBPropertyLocal must therefore be
 * constructed before any name is requested, and the most recently constructed instance decides the
 * values for all callers. Each getter compares the provider name: one named provider gets the
 * whole result uppercased, while the SqlClient branch and the fallback return the same
 * case-preserving text.
 */
using System;

namespace eInspectionPlus.Data.Local
{
    public class DBPropertyLocal
    {
        /// <summary>
        /// Schema owner placed in the first bracket pair of every name. It is static, so it is
        /// shared by all instances.
        /// </summary>
        private static string dBOwner { get; set; }

        /// <summary>
        /// Provider name compared with Equals, which is case-sensitive, so only an exact match
        /// selects a branch. Until an instance has been constructed it is null, and any getter then
        /// throws NullReferenceException.
        /// </summary>
        private static string dBProvider { get; set; }

        /// <summary>
        /// Appended after an underscore to most procedure names. GetTenantData,
        /// SetNotificationStagging and GetAppConfig do not use it.
        /// </summary>
        private static string sPSuffix { get; set; }

        /// <summary>
        /// Assigns static state, so constructing a second instance with different arguments changes
        /// what every earlier instance and every static caller sees.
        /// </summary>
        public DBPropertyLocal(string owner, string provider, string suffix)
        {

            dBOwner = owner;
            dBProvider = provider;
            sPSuffix = suffix;
        }
        /// <summary>
        /// With owner "dbo" and suffix "v2", the SqlClient branch yields
        /// [dbo].[eInspectionPlus_GetLocalizationList_v2].
        /// </summary>
        public static string GetLocalizationList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    // ToUpper runs after concatenation, so the owner, suffix and procedure text
                    // are all uppercased. The same settings give
                    // [DBO].[EINSPECTIONPLUS_GETLOCALIZATIONLIST_V2].
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLocalizationList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    // Any provider other than the two named ones falls through to the same form as
                    // SqlClient.
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationList_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Uses a fixed procedure name with no suffix, so its value depends only on the owner and
        /// the provider.
        /// </summary>
        public static string GetTenantData
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eService_GetTenantData]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eService_GetTenantData]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eService_GetTenantData]";
                }
            }
        }
        public static string GetLocalizationValue
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationValue_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLocalizationValue_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationValue_" + sPSuffix + "]";
                }
            }
        }


        /// <summary>
        /// Follows the same three-branch pattern as the other getters. A procedure name edited here
        /// must be edited in all three branches, or different providers will resolve different
        /// procedures.
        /// </summary>
        public static string SetLocalizationList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetLocalizationList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SetLocalizationList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetLocalizationList_" + sPSuffix + "]";
                }
            }
        }


        public static string SetServiceOrderList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetServiceOrderList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SetServiceOrderList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetServiceOrderList_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eJob_SaveNotification with no suffix, a name unrelated to the property name.
        /// Search by the procedure text when tracing it.
        /// </summary>
        public static string SetNotificationStagging
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eJob_SaveNotification]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eJob_SaveNotification]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eJob_SaveNotification]";
                }
            }
        }


        /// <summary>
        /// The property name and the procedure differ here: GetLocalizationData resolves to
        /// eInspectionPlus_GetLocalizationByLanguageCode with the suffix.
        /// </summary>
        public static string GetLocalizationData
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationByLanguageCode_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLocalizationByLanguageCode_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationByLanguageCode_" + sPSuffix + "]";
                }
            }
        }

        public static string GetRoleById
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetRoleById_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetRoleById_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetRoleById_" + sPSuffix + "]";
                }
            }
        }


        public static string GetLocalizationColumns
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationColumns_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLocalizationColumns_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationColumns_" + sPSuffix + "]";
                }
            }
        }
        public static string GetERPCultureCodes
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetERPCultureCodes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetERPCultureCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetERPCultureCodes_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// The procedure text matches the property name exactly, so both must change together.
        /// </summary>
        public static string SetNewLangauge
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetNewLangauge_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SetNewLangauge_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SetNewLangauge_" + sPSuffix + "]";
                }
            }
        }

        public static string GetLocalizationAllData
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationAllData_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLocalizationAllData_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLocalizationAllData_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Like GetTenantData, a fixed name without the suffix. Only the owner and the provider
        /// affect it.
        /// </summary>
        public static string GetAppConfig
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eJobs_GetAppConfig]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eJobs_GetAppConfig]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eJobs_GetAppConfig]";
                }
            }
        }
    
    }
}
