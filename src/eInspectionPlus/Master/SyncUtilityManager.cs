using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// The eTools sync utility: brings the employee names of the users up to date from the ERP.
    /// </summary>
    public class SyncUtilityManager
    {
        /// <param name="argument">the utility's argument (setting eToolsUtilEmpNameArg): what to sync, the employee names</param>
        public bool eToolsSyncUtility(string tenantCode, string argument)
        {
            try
            {
                LocalDbContext context = new ConnectionSetting().SetContext(tenantCode);
                EmployeeManager employeeManager = new EmployeeManager();
                List<MstUser> users = context.MstUser.Where(x => !x.IsDelete && x.EmployeeCode != null && x.EmpCompany != null).ToList();
                foreach (MstUser user in users)
                {
                    EmployeeDetails employee = employeeManager.GetEmployeeDetails(tenantCode, user.EmployeeCode, user.EmpCompany).FirstOrDefault();
                    // A missing employee or a blank name leaves the stored name as it was, so a
                    // failed lookup never clears a user's name.
                    if (employee != null && !string.IsNullOrEmpty(employee.EmployeeName))
                    {
                        user.EmployeeName = employee.EmployeeName;
                    }
                }
                // All changes are written in one save after the loop, so an exception during any
                // lookup means no user is updated.
                context.SaveChanges();
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
