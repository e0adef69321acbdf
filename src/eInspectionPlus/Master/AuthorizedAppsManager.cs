/*
 * Drives the list, add, edit and delete screens for one tenant's authorized client apps. Add and
 * Edit only build a form model, filling the module choices and the WebAPIBase setting through
 * FillForm. Save and Update write through the generic repository, but only after IsDuplicate finds
 * no other row with the same client name. Each method takes a tenant code, from a dictionary or
 * the model, and uses it for the repository calls and the LocalRepository context alike.
 */
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Mvc.Rendering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// Client applications allowed to take a token with their ClientId and ClientSecretKey (api/User/Authenticate);
    /// each acts as the user UserId.
    /// </summary>
    public class AuthorizedAppsManager
    {
        /// <summary>
        /// Used for the app rows themselves: paging, insert, update, delete and the duplicate
        /// check.
        /// </summary>
        private GenericRepository<MstAuthorizedApps> _repoAuthorizedApps;
        /// <summary>
        /// Gives the tenant's context for the LocalRepository reads of modules and settings.
        /// </summary>
        private ConnectionSetting cs = new ConnectionSetting();

        public AuthorizedAppsManager(GenericRepository<MstAuthorizedApps> repoAuthorizedApps)
        {
            try
            {
                _repoAuthorizedApps = repoAuthorizedApps;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<AuthorizedApps> GetAuthorizedAppsList(Dictionary<string, object> dictionary)
        {
            try
            {
                // TenantCode, PageIndex and PageSize must be present, because the indexer throws
                // for a missing key; SearchCriteria, Sorting and SortOrder are optional.
                string tenantCode = dictionary["TenantCode"].ToString();
                string filter = dictionary.ContainsKey("SearchCriteria") ? Convert.ToString(dictionary["SearchCriteria"]) : null;
                string sortBy = dictionary.ContainsKey("Sorting") ? Convert.ToString(dictionary["Sorting"]) : null;
                // Ascending only when SortOrder, trimmed and lowered, equals asc, so " ASC " sorts
                // ascending while a missing or any other value sorts descending.
                ListSortDirection direction = dictionary.ContainsKey("SortOrder") && Convert.ToString(dictionary["SortOrder"]).Trim().ToLower() == "asc" ? ListSortDirection.Ascending : ListSortDirection.Descending;
                // Sorts by CreatedOn unless Sorting, trimmed, is clientname in any letter case;
                // any other Sorting value keeps CreatedOn.
                SortExpression<MstAuthorizedApps> sortExpression = new SortExpression<MstAuthorizedApps>(p => p.CreatedOn, direction);
                if (sortBy != null && sortBy.Trim().ToLower() == "clientname")
                {
                    sortExpression = new SortExpression<MstAuthorizedApps>(p => p.ClientName, direction);
                }
                // Matches every row unless a search text is given; then a row matches when its
                // ClientName, Description or ClientId contains that text.
                Expression<Func<MstAuthorizedApps, bool>> expressionWhere = u => true;
                if (!string.IsNullOrEmpty(filter))
                {
                    expressionWhere = u => u.ClientName.Contains(filter) || u.Description.Contains(filter) || u.ClientId.Contains(filter);
                }
                int row;
                // Get fills row with a count that is copied onto every returned item as
                // TotalCount, so an empty page carries no count at all.
                List<MstAuthorizedApps> apps = _repoAuthorizedApps.Get(tenantCode, sortExpression, out row, expressionWhere, Convert.ToInt32(dictionary["PageIndex"]), Convert.ToInt32(dictionary["PageSize"])).ToList();
                // Modules are read once per call and matched in memory, not once per row.
                List<MstModule> modules = new LocalRepository(cs.SetContext(tenantCode)).GetModules();
                return apps.Select(app =>
                {
                    AuthorizedApps authorizedApp = ToAuthorizedApps(app);
                    // Null when no module has the app's ModuleId.
                    authorizedApp.ModuleName = modules.Where(m => m.ModuleId == app.ModuleId).Select(m => m.ModuleName).FirstOrDefault();
                    authorizedApp.TotalCount = row;
                    return authorizedApp;
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds an unsaved form model with a fresh ClientId and secret; nothing is stored until
        /// Save.
        /// </summary>
        public AuthorizedApps Add(Dictionary<string, string> dictionary)
        {
            try
            {
                AuthorizedApps authorizedApp = new AuthorizedApps();
                authorizedApp.ClientId = Guid.NewGuid().ToString();
                // 32 random bytes from the cryptographic generator, written as 44 Base64
                // characters.
                authorizedApp.ClientSecretKey = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
                authorizedApp.TenantCode = dictionary["TenantCode"];
                authorizedApp.EmployeeCode = dictionary["EmployeeCode"];
                FillForm(authorizedApp);
                return authorizedApp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public AuthorizedApps Save(AuthorizedApps authorizedApp)
        {
            try
            {
                // On a name clash the model comes back with ChkDuplicateRecord set and its form
                // lists refilled, and nothing is inserted.
                if (IsDuplicate(authorizedApp))
                {
                    authorizedApp.ChkDuplicateRecord = true;
                    FillForm(authorizedApp);
                    return authorizedApp;
                }
                // CreatedOn is stamped here in UTC, not taken from the model.
                MstAuthorizedApps app = new MstAuthorizedApps()
                {
                    ClientName = authorizedApp.ClientName,
                    ModuleId = authorizedApp.ModuleId,
                    Description = authorizedApp.Description,
                    ClientId = authorizedApp.ClientId,
                    ClientSecretKey = authorizedApp.ClientSecretKey,
                    UserId = authorizedApp.UserId,
                    CreatedBy = authorizedApp.CreatedBy,
                    CreatedOn = DateTime.UtcNow
                };
                app = _repoAuthorizedApps.Insert(app, authorizedApp.TenantCode);
                // The new Id and the stored CreatedOn are copied back so the caller holds the
                // saved row.
                authorizedApp.Id = app.Id;
                authorizedApp.CreatedOn = app.CreatedOn;
                return authorizedApp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public AuthorizedApps Edit(Dictionary<string, string> dictionary)
        {
            try
            {
                // Convert.ToInt32 turns a null Id into 0 and throws FormatException on non-numeric
                // text.
                MstAuthorizedApps app = _repoAuthorizedApps.GetbyId(Convert.ToInt32(dictionary["Id"]), dictionary["TenantCode"]);
                // A missing row gives a blank model that still carries TenantCode, EmployeeCode
                // and the form lists.
                AuthorizedApps authorizedApp = app != null ? ToAuthorizedApps(app) : new AuthorizedApps();
                authorizedApp.TenantCode = dictionary["TenantCode"];
                authorizedApp.EmployeeCode = dictionary["EmployeeCode"];
                FillForm(authorizedApp);
                return authorizedApp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public AuthorizedApps Update(AuthorizedApps authorizedApp)
        {
            try
            {
                if (IsDuplicate(authorizedApp))
                {
                    authorizedApp.ChkDuplicateRecord = true;
                    FillForm(authorizedApp);
                    return authorizedApp;
                }
                MstAuthorizedApps app = _repoAuthorizedApps.GetbyId(authorizedApp.Id, authorizedApp.TenantCode);
                // If the row is gone, nothing is written and the model comes back unchanged, with
                // no flag set.
                if (app != null)
                {
                    app.ClientName = authorizedApp.ClientName;
                    app.ModuleId = authorizedApp.ModuleId;
                    app.Description = authorizedApp.Description;
                    // ClientId, CreatedBy and CreatedOn stay as stored, but the secret is
                    // overwritten from the model.
                    app.ClientSecretKey = authorizedApp.ClientSecretKey;
                    app.UserId = authorizedApp.UserId;
                    app.ModifiedBy = authorizedApp.ModifiedBy;
                    app.ModifiedOn = DateTime.UtcNow;
                    app = _repoAuthorizedApps.Update(app, app.Id, authorizedApp.TenantCode);
                    authorizedApp.ModifiedOn = app.ModifiedOn;
                }
                return authorizedApp;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Delete(Dictionary<string, string> dictionary)
        {
            try
            {
                // Removes the row by Id within the tenant, with no check of its own first.
                _repoAuthorizedApps.Delete(Convert.ToInt32(dictionary["Id"]), dictionary["TenantCode"]);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private bool IsDuplicate(AuthorizedApps authorizedApp)
        {
            // True when a row with a different Id has the same ClientName ignoring letter case;
            // the app's own row never counts, so changing only the casing of its own name passes.
            return _repoAuthorizedApps.GetWithFilter(authorizedApp.TenantCode, a => a.Id != authorizedApp.Id && a.ClientName.ToLower() == authorizedApp.ClientName.ToLower()).Any();
        }

        /// <summary>
        /// Opens a LocalRepository for the model's tenant on each call and sets both form inputs,
        /// the module list and WebAPIbase.
        /// </summary>
        private void FillForm(AuthorizedApps authorizedApp)
        {
            LocalRepository localRepository = new LocalRepository(cs.SetContext(authorizedApp.TenantCode));
            // Modules with ModuleId 0 or below are left out, and the one equal to the app's
            // ModuleId is marked selected.
            authorizedApp.Modules = localRepository.GetModules().Where(m => m.ModuleId > 0).Select(m => new SelectListItem { Text = m.ModuleName, Value = m.ModuleId.ToString(), Selected = m.ModuleId == authorizedApp.ModuleId }).ToList();
            MstApplicationConfiguration webApiBase = localRepository.GetAppConfigDetails(AppConfig.APP_CONFIGURATION.WebAPIBase, authorizedApp.TenantCode);
            // Null when the WebAPIBase setting has no row.
            authorizedApp.WebAPIbase = webApiBase != null ? webApiBase.Value : null;
        }

        /// <summary>
        /// Copies the stored columns only; TenantCode, EmployeeCode, ModuleName and the form lists
        /// are left for the caller to set.
        /// </summary>
        private static AuthorizedApps ToAuthorizedApps(MstAuthorizedApps app)
        {
            return new AuthorizedApps()
            {
                Id = app.Id,
                ClientName = app.ClientName,
                ModuleId = app.ModuleId,
                Description = app.Description,
                ClientId = app.ClientId,
                ClientSecretKey = app.ClientSecretKey,
                UserId = app.UserId,
                CreatedBy = app.CreatedBy,
                CreatedOn = app.CreatedOn,
                ModifiedBy = app.ModifiedBy,
                ModifiedOn = app.ModifiedOn
            };
        }
    }
}
