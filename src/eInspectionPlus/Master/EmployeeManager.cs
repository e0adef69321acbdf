using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Model.Master;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// Reads employee and shift data through stored procedures, on the database chosen for each
    /// call from the tenant code.
    /// </summary>
    public class EmployeeManager
    {
        /// <summary>
        /// Returns one page of employees for a company and a service-center list. A page number or
        /// page size of 0, or an empty filter or sorting, leaves that parameter out of the call.
        /// TotalCount is read from every row as the procedure returns it, not counted here.
        /// </summary>
        public List<EmployeeMain> GetAllEmployees(string tenantCode, int pageNumber, int pageSize, string filter, string sorting, string company, string serviceCenterList)
        {
            try
            {
                List<EmployeeMain> lstEmployee = new List<EmployeeMain>();
                TenantHelper tenantHelper = new TenantHelper();
                DBHelper objDBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parameters = new List<DbParameter> {
                    objDBHelper.GetParameter(DBParameter.Company, company),
                    objDBHelper.GetParameter(DBParameter.ServCntrList, "'"+serviceCenterList+"'"),
                };

                if (!string.IsNullOrEmpty(filter))
                {
                    parameters.Add(objDBHelper.GetParameter(DBParameter.SearchCriteria, filter));
                }
                if (pageNumber != 0)
                {
                    parameters.Add(objDBHelper.GetParameter(DBParameter.PageIndex, pageNumber));
                }
                if (pageSize != 0)
                {
                    parameters.Add(objDBHelper.GetParameter(DBParameter.PageSize, pageSize));
                }
                if (!string.IsNullOrEmpty(sorting))
                {
                    parameters.Add(objDBHelper.GetParameter(DBParameter.Sorting, sorting));
                }
                using (var ds = objDBHelper.GetDataSet(DBProperty.GetAllEmployees, parameters, CommandType.StoredProcedure))
                {
                    // A missing dataset, no table or no rows gives an empty list, never null.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // Field<int> throws on a DBNull TotalCount, so the procedure must
                            // always fill that column.
                            lstEmployee.Add(new EmployeeMain
                            {
                                EmployeeCode = dr.Field<string>("EmployeeCode"),
                                EmployeeName = dr.Field<string>("EmployeeName"),
                                ServiceCenter = dr.Field<string>("ServiceCenter"),
                                TotalCount = dr.Field<int>("TotalCount")
                            });
                        }
                    }
                }
                return lstEmployee;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the procedure's rows for one employee code in a company, or an empty list when
        /// nothing matches. NonSerEmp must not be null, since Field&lt;int&gt; cannot hold DBNull.
        /// </summary>
        public List<EmployeeDetails> GetEmployeeDetails(string tenantCode, string empCode, string compName)
        {
            try
            {
                List<EmployeeDetails> lstEmp = new List<EmployeeDetails>();
                TenantHelper tenantHelper = new TenantHelper();
                DBHelper objDBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                List<DbParameter> parameters = new List<DbParameter> {
                    objDBHelper.GetParameter(DBParameter.Company, compName),
                    objDBHelper.GetParameter(DBParameter.EmpCode, empCode)
                };

                using (var ds = objDBHelper.GetDataSet(DBProperty.GetEmployeeDetails, parameters, CommandType.StoredProcedure))
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        lstEmp = ds.Tables[0].AsEnumerable().Select(dataRow => new EmployeeDetails
                        {
                            EmployeeName = dataRow.Field<string>("EmpName"),
                            EmployeeEmail = dataRow.Field<string>("EmpEmailId"),
                            NonServiceEmployee = dataRow.Field<int>("NonSerEmp"),
                            EmpCulture = dataRow.Field<string>("EmpCulture"),
                            ForemanCode = dataRow.Field<string>("ForemanCode"),
                            ForemanName = dataRow.Field<string>("ForemanName"),
                            ForemanCulture = dataRow.Field<string>("ForemanCulture"),
                            ForemanEmailId = dataRow.Field<string>("ForemanEmailId"),
                            EmpMobile1 = dataRow.Field<string>("EmpMobile1"),
                            EmpMobile2 = dataRow.Field<string>("EmpMobile2"),
                        }).ToList();
                    }
                }
                return lstEmp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// TenantCode, DefCompany and DefServiceCen must be in the dictionary, or the indexer
        /// throws KeyNotFoundException. EmpCode is optional.
        /// </summary>
        public List<Shifts> GetShifts(Dictionary<string, string> dictionary)
        {
            List<Shifts> lstShift = new List<Shifts>();
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                DBHelper objDBHelper = new DBHelper(tenantHelper.GetTenantData(dictionary["TenantCode"].ToString()));
                // A missing or null EmpCode is sent as an empty string.
                List<DbParameter> parameters = new List<DbParameter>
                {
                    objDBHelper.GetParameter(DBParameter.Company, dictionary["DefCompany"].ToString()),
                    objDBHelper.GetParameter(DBParameter.ServCntr, dictionary["DefServiceCen"].ToString()),
                    objDBHelper.GetParameter(DBParameter.EmpCode,dictionary.GetValueOrDefault("EmpCode") != null ? dictionary["EmpCode"].ToString(): string.Empty)
                };

                using (var ds = objDBHelper.GetDataSet(DBProperty.GetShifts, parameters, CommandType.StoredProcedure))
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // The result holds one Shifts per row of the first table.
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            lstShift = ds.Tables[0].AsEnumerable().Select(dataRow => new Shifts
                            {
                                ShiftID = dataRow.Field<int>("ShiftID"),
                                ServiceCenter = dataRow.Field<string>("ServiceCenter")
                            }).ToList();
                        }
                    }
                }
                return lstShift;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up employees by code prefix. The prefix is sent under the EmpCode parameter, and
        /// the mail column here is EmpMail, not EmpEmailId.
        /// </summary>
        public List<EmployeeDetails> GetEmpCode(string tenantCode, string prefix, string compName)
        {
            try
            {
                List<EmployeeDetails> lstEmp = new List<EmployeeDetails>();
                TenantHelper tenantHelper = new TenantHelper();
                DBHelper objDBHelper = new DBHelper(tenantHelper.GetTenantData(tenantCode));
                var parameter = new List<DbParameter> {
                    objDBHelper.GetParameter(DBParameter.Company, compName),
                    objDBHelper.GetParameter(DBParameter.EmpCode, prefix)
                };
                using (var ds = objDBHelper.GetDataSet(DBProperty.GetEmployeeCode, parameter, CommandType.StoredProcedure))
                {
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {
                            lstEmp = ds.Tables[0].AsEnumerable().Select(dataRow => new EmployeeDetails
                            {
                                EmployeeCode = dataRow.Field<string>("EmpCode"),
                                EmployeeName = dataRow.Field<string>("EmpName"),
                                EmployeeEmail = dataRow.Field<string>("EmpMail"),
                                NonServiceEmployee = dataRow.Field<int>("NonSerEmp")
                            }).ToList();
                        }
                    }
                }
                return lstEmp;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
