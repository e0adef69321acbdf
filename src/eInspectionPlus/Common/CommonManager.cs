using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Lookups shared by the admin pages and helpers shared by the managers.
    /// </summary>
    public class CommonManager
    {
        /// <summary>
        /// Backslash, star, parentheses and NUL are escaped in LDAP filters. The rest are special
        /// in distinguished names.
        /// </summary>
        private static readonly char[] InvalidChars = { '\\', '*', '(', ')', '\0', '/', '"', '<', '>', ';', ',', '=', '+', '#' };

        /// <summary>
        /// Strips from a user name the characters that would change a directory (LDAP) search filter.
        /// </summary>
        public static string RemoveInvalidChar(string value)
        {
            // A null name stays null. For example, "jo*hn(x)" becomes "johnx", and a name made
            // only of these characters becomes "".
            return value == null ? null : new string(value.Where(c => !InvalidChars.Contains(c)).ToArray());
        }

        /// <summary>
        /// This function used to get the companies of the ERP.
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        public List<Company> GetCompanyList(string tenantCode)
        {
            try
            {
                // An empty list, not null, when the procedure returns no rows.
                List<Company> companies = new List<Company>();
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(tenantCode), DBHelper.DatabaseType.ERP);
                using (DataSet compdataset = dbHelper.GetDataSet(DBProperty.GetCompanyList, null, CommandType.StoredProcedure))
                {
                    if (compdataset != null && compdataset.Tables.Count > 0 && compdataset.Tables[0].Rows.Count > 0)
                    {
                        companies = compdataset.Tables[0].AsEnumerable().Select(dataRow => new Company
                        {
                            CompanyId = Convert.ToString(dataRow["Company"]),
                            TenantCode = tenantCode
                        }).ToList();
                    }
                }
                return companies;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// This function used to get the ERP descriptions of the service centers of a company; keys TenantCode, Company and
        /// ServiceCenterList (quoted list 'SC1','SC2'; without it every service center of the company).
        /// </summary>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public List<ServiceCenter> GetServiceCenterList(Dictionary<string, string> dictionary)
        {
            try
            {
                List<ServiceCenter> serviceCenters = new List<ServiceCenter>();
                // When the key is missing, the list stays null and the procedure gets null, which
                // asks for every service center. TenantCode and Company are required, and a
                // missing one throws KeyNotFoundException.
                dictionary.TryGetValue("ServiceCenterList", out string serviceCenterList);
                DBHelper dbHelper = new DBHelper(new TenantHelper().GetTenantData(dictionary["TenantCode"]), DBHelper.DatabaseType.ERP);
                List<DbParameter> parameters = new List<DbParameter>
                {
                    dbHelper.GetParameter(DBParameter.Company, dictionary["Company"]),
                    dbHelper.GetParameter(DBParameter.ServCntrList, serviceCenterList)
                };
                using (DataSet scDataset = dbHelper.GetDataSet(DBProperty.GetServiceCenter, parameters, CommandType.StoredProcedure))
                {
                    if (scDataset != null && scDataset.Tables.Count > 0 && scDataset.Tables[0].Rows.Count > 0)
                    {
                        // Field<string> gives null for a DBNull column and throws
                        // InvalidCastException for a non-string one.
                        serviceCenters = scDataset.Tables[0].AsEnumerable().Select(dataRow => new ServiceCenter
                        {
                            Company = dataRow.Field<string>("Company"),
                            ServCntr = dataRow.Field<string>("ServCntr"),
                            ServCntrDesc = dataRow.Field<string>("ServCntrDesc"),
                            Address = dataRow.Field<string>("Address")
                        }).ToList();
                    }
                }
                return serviceCenters;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
