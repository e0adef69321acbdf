/*
 * Reads the signed-in user's name from the request claims and loads the tenant's configuration and
 * the user's rows. It then asks the repository for the menus of the user's role, filtered by four
 * feature settings. The rows are mapped to Menu models for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using Microsoft.AspNetCore.Http;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Menus of the signed-in user: the active MstAppMenu rows that the rights of the user's role and the tenant's
    /// feature settings allow.
    /// </summary>
    public class MenuManager
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public MenuManager(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        public List<Menu> GetMenus(string tenantCode)
        {
            try
            {
                List<Menu> menus = new List<Menu>();
                // The name comes from the NameIdentifier claim and is null when that claim is
                // absent.
                string userName = _httpContextAccessor.HttpContext.User.FindFirst(ClaimTypes.NameIdentifier)?.Value;
                LocalRepository localRepository = new LocalRepository(new ConnectionSetting().SetContext(tenantCode));
                List<MstApplicationConfiguration> appConfigs = localRepository.GetAllAppConfigDetails(tenantCode, userName);
                // When several user rows match, each one replaces the list and the last one wins.
                // When none match, an empty list is returned.
                foreach (MstUser user in localRepository.GetUserByUserName(userName, tenantCode))
                {
                    // Keys are trimmed before comparison. A duplicated key makes SingleOrDefault
                    // throw, and a missing key gives null, so reading .Value then throws
                    // NullReferenceException.
                    menus = localRepository.getMenusForMobile(user.RoleId, tenantCode, appConfigs.SingleOrDefault(x => x.Key.Trim() == "IsOfflineFeatureEnabled").Value,
                        appConfigs.SingleOrDefault(x => x.Key.Trim() == "IsRFIDAvailable").Value, appConfigs.SingleOrDefault(x => x.Key.Trim() == "EnableCycleCount").Value,
                        appConfigs.SingleOrDefault(x => x.Key.Trim() == "EnableAddEquipment").Value).Select(m => new Menu()
                    {
                        MenuId = m.MenuId,
                        MenuCode = m.MenuCode,
                        MenuDescription = m.MenuDescription,
                        ImageUrl = m.ActiveImage,
                        SortOrder = m.SortOrder,
                        IsActive = m.IsActive
                    }).ToList();
                }
                return menus;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
