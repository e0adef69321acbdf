/*
 * Builds bracketed, owner-qualified database object names for eInspectionPlus from three values
 * shared by the whole type: owner, provider name and suffix. The constructor stores those values
 * in static properties, so an instance must be created before any name is read, and every later
 * construction replaces the values for all callers. Each static getter rebuilds its name on every
 * read as "[owner].[eInspectionPlus_<name>_<suffix>]". It upper-cases the whole string when the
 * provider is "IBM.Data.DB2" and leaves it as it is for "System.Data.SqlClient" or any other
 * provider.
 */
namespace eInspectionPlus.Data.ERP
{
    public class DBProperty
    {
        /// <summary>
        /// Owner placed in the first bracket pair; being static, it holds whatever the most recent
        /// constructor call passed in. A null owner concatenates as empty text, giving "[].[...]".
        /// </summary>
        static string dBOwner { get; set; }
        /// <summary>
        /// Compared by every getter with string.Equals, which is ordinal and case-sensitive, so
        /// "system.data.sqlclient" falls to the last branch. While this is null, that is before any
        /// construction, every getter throws NullReferenceException.
        /// </summary>
        static string dBProvider { get; set; }
        /// <summary>
        /// Appended after the last underscore of each name; with owner "dbo" and suffix "v2",
        /// GetShifts reads "[dbo].[eInspectionPlus_Shift_GetAll_v2]".
        /// </summary>
        static string sPSuffix { get; set; }
        /// <summary>
        /// Although it runs on an instance, the constructor writes only static state, so the new
        /// object carries nothing of its own. If two constructions pass different owners, the
        /// second owner is used by all getters. No argument is checked, so null or empty values
        /// pass straight into the names.
        /// </summary>
        public DBProperty(string owner, string provider, string suffix)
        {
            dBOwner = owner;
            dBProvider = provider;
            sPSuffix = suffix;
        }
        /// <summary>
        /// Worked example: owner "dbo", provider "System.Data.SqlClient" and suffix "v1" give
        /// "[dbo].[eInspectionPlus_GetCompanyList_v1]". With provider "IBM.Data.DB2", the same
        /// inputs give "[DBO].[EINSPECTIONPLUS_GETCOMPANYLIST_V1]".
        /// </summary>
        public static string GetCompanyList
        {
            get
            {
                // Only an exact match of the full provider text selects a branch. The same
                // three-way test is repeated in every getter below, so a change to it has to be
                // made in each getter to keep them consistent.
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    // SQL Server branch: the name keeps the casing of the literal and of the
                    // stored owner and suffix.
                    return "[" + dBOwner + "].[eInspectionPlus_GetCompanyList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    // ToUpper runs after concatenation, so the owner and suffix are upper-cased
                    // too, using the current culture's casing rules; the square brackets stay
                    // unchanged.
                    return ("[" + dBOwner + "].[eInspectionPlus_GetCompanyList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    // Any other provider, including an empty string, gets exactly the SqlClient
                    // text.
                    return "[" + dBOwner + "].[eInspectionPlus_GetCompanyList_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetServiceCenterByCompany, so the property name and the
        /// object name differ; owner "dbo" and suffix "v1" give
        /// "[dbo].[eInspectionPlus_GetServiceCenterByCompany_v1]".
        /// </summary>
        public static string GetServiceCenter
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetServiceCenterByCompany_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetServiceCenterByCompany_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetServiceCenterByCompany_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetEmployeeDetails; like every getter here, it reads the
        /// shared static values at the moment it is called.
        /// </summary>
        public static string GetEmployeeDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmployeeDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEmployeeDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmployeeDetails_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetTimeZoneByCompany; under DB2, with owner "dbo" and suffix
        /// "v1", the result is "[DBO].[EINSPECTIONPLUS_GETTIMEZONEBYCOMPANY_V1]".
        /// </summary>
        public static string GetTimeZoneByCompany
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetTimeZoneByCompany_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetTimeZoneByCompany_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetTimeZoneByCompany_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetEmployeeCode resolves to eInspectionPlus_GetEmpCodes, a different object from the
        /// ones GetEmployeeDetails and GetAllEmployees name.
        /// </summary>
        public static string GetEmployeeCode
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmpCodes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEmpCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEmpCodes_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetJobCodes; the object name is plural, while the property
        /// name is singular.
        /// </summary>
        public static string GetJobCode
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetJobCodes_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetJobCodes_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetJobCodes_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetShifts resolves to eInspectionPlus_Shift_GetAll, which puts the entity before the
        /// verb, unlike most names here.
        /// </summary>
        public static string GetShifts
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_Shift_GetAll_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_Shift_GetAll_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_Shift_GetAll_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_Employee_GetAll, following the same entity-then-verb pattern
        /// as GetShifts.
        /// </summary>
        public static string GetAllEmployees
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_Employee_GetAll_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_Employee_GetAll_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_Employee_GetAll_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchSerialNo; FindSerialNumberNew names a separate object
        /// with "_New" before the suffix, and this getter never returns that one.
        /// </summary>
        public static string FindSerialNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// FindBarcodeNumber resolves to eInspectionPlus_SearchScanBarcodeNo, a different object
        /// from eInspectionPlus_SearchBarcodeNo, which SearchBarcodeNo returns further down.
        /// </summary>
        public static string FindBarcodeNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchScanBarcodeNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchScanBarcodeNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchScanBarcodeNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Adds "_New" before the suffix: owner "dbo" and suffix "v1" give
        /// "[dbo].[eInspectionPlus_SearchSerialNo_New_v1]".
        /// </summary>
        public static string FindSerialNumberNew
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_New_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_New_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchSerialNo_New_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchUnitNo, paired with FindUnitNumberNew, which inserts
        /// "_New" before the suffix.
        /// </summary>
        public static string FindUnitNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchPartNo; no "_New" form of this name exists among these
        /// getters.
        /// </summary>
        public static string FindPartNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchPartNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchPartNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchPartNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchUnitNo_New; under DB2, with owner "dbo" and suffix
        /// "v1", it reads "[DBO].[EINSPECTIONPLUS_SEARCHUNITNO_NEW_V1]".
        /// </summary>
        public static string FindUnitNumberNew
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_New_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_New_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchUnitNo_New_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchCustomerNo, the base form of the pair that
        /// FindCustomerNumberNew completes.
        /// </summary>
        public static string FindCustomerNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SearchCustomerNo_New; the "_New" segment sits between the
        /// base name and the suffix, as in the other New getters.
        /// </summary>
        public static string FindCustomerNumberNew
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_New_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_New_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchCustomerNo_New_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetServiceOrderDetails; GetCycleCountOrderDetails names a
        /// separate object.
        /// </summary>
        public static string GetServiceOrderDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetServiceOrderDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetServiceOrderDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetServiceOrderDetails_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// FindModels resolves to eInspectionPlus_SearchModels, while GetModels and GetModelList
        /// name eInspectionPlus_GetModels and eInspectionPlus_GetModelsList, three distinct
        /// objects.
        /// </summary>
        public static string FindModels
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchModels_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchModels_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchModels_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetProductLines; the object text matches the property name
        /// exactly.
        /// </summary>
        public static string GetProductLines
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetProductLines_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetProductLines_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetProductLines_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetManufacturer, singular like the property.
        /// </summary>
        public static string GetManufacturer
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetManufacturer_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetManufacturer_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetManufacturer_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetModelList resolves to eInspectionPlus_GetModelsList, with "Models" plural in the
        /// object name, though the property uses "Model".
        /// </summary>
        public static string GetModelList
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetModelsList_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetModelsList_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetModelsList_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetEquipmentByUnitNumber, spelling out "UnitNumber" where
        /// the search getters use "UnitNo".
        /// </summary>
        public static string GetEquipmentByUnitNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentByUnitNumber_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentByUnitNumber_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentByUnitNumber_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetEquipmentByPartNumber, again with "PartNumber" written in
        /// full.
        /// </summary>
        public static string GetEquipmentByPartNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentByPartNumber_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentByPartNumber_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentByPartNumber_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetEquipmentBySerialNumber resolves to eInspectionPlus_GetEquipmentsBySerialNo, with
        /// plural "Equipments" and short "SerialNo", unlike the two getters above.
        /// </summary>
        public static string GetEquipmentBySerialNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentsBySerialNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentsBySerialNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentsBySerialNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetEquipmentsByCustomerNo, following the same plural,
        /// short-form pattern as the serial-number lookup.
        /// </summary>
        public static string GetEquipmentByCustomerNumber
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentsByCustomerNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentsByCustomerNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentsByCustomerNo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetEquipmentConfiguration; with an empty suffix the text
        /// ends in "_]", since the underscore is always added.
        /// </summary>
        public static string GetEquipmentConfiguration
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentConfiguration_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentConfiguration_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentConfiguration_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetCycleCountOrderDetails, which is distinct from
        /// eInspectionPlus_GetCycleCountDetails, returned by GetCycleCountDeatils.
        /// </summary>
        public static string GetCycleCountOrderDetails
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCycleCountOrderDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetCycleCountOrderDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCycleCountOrderDetails_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetCustomerMail; nothing is cached, so a later constructor
        /// call changes what the next read returns.
        /// </summary>
        public static string GetCustomerMail
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCustomerMail_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetCustomerMail_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCustomerMail_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SaveRentReady; the getter only builds the name and does not
        /// touch the database.
        /// </summary>
        public static string SaveRentReady
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SaveRentReady_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SaveRentReady_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SaveRentReady_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_SubmitInspection, the same text that SubmitActivityInERP
        /// returns, so both properties always name one object.
        /// </summary>
        public static string SubmitInspection
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetProductCategory; under DB2, with owner "dbo" and suffix
        /// "v1", it reads "[DBO].[EINSPECTIONPLUS_GETPRODUCTCATEGORY_V1]".
        /// </summary>
        public static string GetProductCategory
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetProductCategory_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetProductCategory_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetProductCategory_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetModels; a null suffix concatenates as empty, giving
        /// "[dbo].[eInspectionPlus_GetModels_]" for owner "dbo".
        /// </summary>
        public static string GetModels
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetModels_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetModels_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetModels_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetLineOfBusiness, matching the property name.
        /// </summary>
        public static string GetLineOfBusiness
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLineOfBusiness_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetLineOfBusiness_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetLineOfBusiness_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetEquipmentOffices resolves to eInspectionPlus_GetEquipmentOffice, singular in the
        /// object name, though the property is plural.
        /// </summary>
        public static string GetEquipmentOffices
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentOffice_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetEquipmentOffice_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetEquipmentOffice_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Returns exactly the eInspectionPlus_SubmitInspection text of SubmitInspection above, not
        /// a separate ERP-specific name.
        /// </summary>
        public static string SubmitActivityInERP
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SubmitInspection_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// GetActivityFromERP resolves to eInspectionPlus_GetSubmitInspection, so the word
        /// "Activity" in the property does not appear in the object name.
        /// </summary>
        public static string GetActivityFromERP
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetSubmitInspection_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetSubmitInspection_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetSubmitInspection_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// UpdateActivityInERP resolves to eInspectionPlus_UpdateSubmitInspection, the update
        /// counterpart of the name GetActivityFromERP returns.
        /// </summary>
        public static string UpdateActivityInERP
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_UpdateSubmitInspection_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_UpdateSubmitInspection_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_UpdateSubmitInspection_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_RentalAvailabilityByUnit, which uses "Unit" rather than
        /// "UnitNo" or "UnitNumber" in the text.
        /// </summary>
        public static string RentalAvailabilityByUnit
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_RentalAvailabilityByUnit_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_RentalAvailabilityByUnit_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_RentalAvailabilityByUnit_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// Resolves to eInspectionPlus_GetRentalLineInfo; with provider "IBM.Data.DB2" the owner is
        /// upper-cased too, so owner "dbo" reads "[DBO]".
        /// </summary>
        public static string GetRentalLineInfo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetRentalLineInfo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetRentalLineInfo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetRentalLineInfo_" + sPSuffix + "]";
                }
            }
        }
        /// <summary>
        /// SearchBarcodeNo resolves to eInspectionPlus_SearchBarcodeNo, not the SearchScanBarcodeNo
        /// name that FindBarcodeNumber returns.
        /// </summary>
        public static string SearchBarcodeNo
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchBarcodeNo_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SearchBarcodeNo_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SearchBarcodeNo_" + sPSuffix + "]";
                }
            }
        }




        /// <summary>
        /// Resolves to eInspectionPlus_SaveCycleCountDeatils, keeping the property's "Deatils"
        /// spelling in the object name.
        /// </summary>
        public static string SaveCycleCountDeatils
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SaveCycleCountDeatils_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_SaveCycleCountDeatils_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_SaveCycleCountDeatils_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// The property is spelled "Deatils" but resolves to eInspectionPlus_GetCycleCountDetails,
        /// so this object name does not share the spelling of its Save counterpart above.
        /// </summary>
        public static string GetCycleCountDeatils
        {
            get
            {
                if (dBProvider.Equals("System.Data.SqlClient"))
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCycleCountDetails_" + sPSuffix + "]";
                }
                else if (dBProvider.Equals("IBM.Data.DB2"))
                {
                    return ("[" + dBOwner + "].[eInspectionPlus_GetCycleCountDetails_" + sPSuffix + "]").ToUpper();
                }
                else
                {
                    return "[" + dBOwner + "].[eInspectionPlus_GetCycleCountDetails_" + sPSuffix + "]";
                }
            }
        }

        /// <summary>
        /// Resolves to eInspectionPlus_GetERPCultureCodes; the DB2 branch gives
        /// "EINSPECTIONPLUS_GETERPCULTURECODES_" followed by the upper-cased suffix inside the
        /// second bracket pair.
        /// </summary>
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
    }
}
