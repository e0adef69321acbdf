/*
 * Builds an employee's service-center details from a user record and its non-deleted company
 * mappings, and decides whether an app menu is open under a list of role authorizations.
 */
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;

namespace eInspectionPlus.Data.Local;

public partial class LocalRepository
{
    /// <summary>
    /// Copies the user fields, turning a null EmployeeName into an empty string, and fills
    /// MappedDetails from this user's mapping rows whose IsDelete is false.
    /// </summary>
    private EmployeeSCDetails ConstructEmployeeSCDetails(MstUser userDetails, string? company)
    {
        return new()
        {
            EmployeeCode = userDetails.EmployeeCode,
            EmployeeName = userDetails.EmployeeName ?? string.Empty,
            EmailId = userDetails.Email,
            UserId = userDetails.UserId,
            UserName = userDetails.UserName,
            IsSuperAdmin = userDetails.IsSuperAdmin,
            Company = company,
            ServiceCenter = null,
            MappedDetails = _context.MstCompanyAndServiceCenterDetail.Where(sc => sc.UserId == userDetails.UserId && sc.IsDelete == false).Select(sc => new ServiceCenter
            {
                Company = sc.Company,
                DefaultCompany = sc.DefaultCompany,
                ServCntr = sc.ServiceCenter,
                DefaultServiceCenter = sc.DefaultServiceCenter
            }).ToList()
        };
    }

    #region Private Methods
    private static bool IsMenuAccessible(MstAppMenu menu, List<RoleAuthorization> roleAuthorizations)
    {
        // With entries A authorized and B not, menu A passes, B fails, and an unlisted C passes
        // because no entry denies it.
        if (!roleAuthorizations.Where(ra => ra.Authorize).Select(ra => ra.RoleMenuCode).ToList().Contains(menu.MenuCode))
        {
            return !roleAuthorizations.Select(ra => ra.RoleMenuCode).ToList().Contains(menu.MenuCode);
        }
        return true;
    }
    #endregion
}
