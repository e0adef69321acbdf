/*
 * Builds the view models for a notification setup screen and stores notification setups together
 * with their per-recipient advanced settings. Each public method opens a LocalRepository for the
 * tenant named in its input through the shared ConnectionSetting. It fills dropdown lists for
 * modules, actions, companies, send-to targets and countries from that repository. The three
 * injected generic repositories serve id lookups, inserts and the functional-point to send-to
 * mapping. Inputs arrive as string-keyed dictionaries or a posted model, so a missing dictionary
 * key surfaces as a KeyNotFoundException that the catch blocks rethrow unchanged.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Common;
using Microsoft.AspNetCore.Mvc.Rendering;
using eInspectionPlus.Data.Local.Models;
using System.Linq.Expressions;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Common;
using System.ComponentModel;

namespace eInspectionPlus.Master
{
    /// <summary>
    /// Keeps no per-request state apart from the injected repositories and the connection helper,
    /// so every method builds its own tenant-bound LocalRepository on each call.
    /// </summary>
    public class NotificationSetUpManager
    {
        /// <summary>
        /// Read by Edit to fetch a stored header by id, and by Save to insert a new header.
        /// </summary>
        private GenericRepository<TrnNotifSetup> _repoNotifSetUp = null;
        /// <summary>
        /// Used only by Save, which inserts the advanced rows after their header exists; Update
        /// writes advanced rows through LocalRepository instead.
        /// </summary>
        private GenericRepository<TrnNotifSetupAdvanced> _repoNotifAdvSetUp = null;
        /// <summary>
        /// Holds rows that say whether a send-to target is enabled for a functional point; Add,
        /// Edit and Save read it for that purpose.
        /// </summary>
        private GenericRepository<MstFunctionalPointSendToMapping> _repoMapping = null;
        /// <summary>
        /// SetContext(tenantCode) yields the context each LocalRepository is built on, which is how
        /// every query stays inside one tenant.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// Only stores the repositories; nothing checks them for null, so a null repository fails
        /// later, at the first method that uses it.
        /// </summary>
        public NotificationSetUpManager(GenericRepository<TrnNotifSetup> repoNotifSetUp, GenericRepository<TrnNotifSetupAdvanced> repoNotifAdvSetUp, GenericRepository<MstFunctionalPointSendToMapping> repoMapping)
        {
            try
            {
                this._repoNotifSetUp = repoNotifSetUp;
                this._repoNotifAdvSetUp = repoNotifAdvSetUp;
                this._repoMapping = repoMapping;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one page of setups as display rows, and every row carries the same full dropdown
        /// lists and the overall TotalCount. When the page is empty, it returns a single
        /// placeholder row that holds only the dropdowns and TotalCount, so the caller always gets
        /// at least one item.
        /// </summary>
        public List<NotificationSetUp> GetNotifList(Dictionary<string, object> dictionary)
        {
            try
            {
                // The paging, sorting and tenant values come from a JSON string stored under
                // "MasterRequest", while the filters are read straight from other dictionary keys.
                var request = JsonConvert.DeserializeObject<Model.Master.MasterRequest>(dictionary["MasterRequest"].ToString());
                var param_tenant = request.TenantCode;
                var param_sortby = request.Sorting;
                var param_sort = request.SortOrder;                

                LocalRepository localRepository = new LocalRepository(cs.SetContext(request.TenantCode));
                List<NotificationSetUp> items = new List<NotificationSetUp>();
                Expression<Func<NotificationSetUp, bool>> predicate = model => true;
                IEnumerable<NotificationSetUp> list = new List<NotificationSetUp>();
                // Starts from an always-true expression so that each filter below can be chained
                // with And; soft-deleted rows are excluded from the start.
                Expression<Func<NotificationSetUp, bool>> conditions = PredicateBuilder.True<NotificationSetUp>();
                conditions = conditions.And(d => d.IsDelete == false);

                // A ModuleId of 0 means no module was chosen, and the list falls back to the
                // Rental module, so results are always limited to one module. The value must fit
                // in a short, or Convert throws.
                if (Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0)
                {
                    conditions = conditions.And(d => d.ModuleId == Convert.ToInt16(dictionary["ModuleId"].ToString()));
                }
                else
                {
                    conditions = conditions.And(d => d.ModuleId == (int)AppEnums.Module.Rental);
                }

                // An ActionId of 0 adds no action filter. The check parses the value as a short,
                // so a value above 32767 throws here even though the filter itself compares it as
                // an int.
                if (Convert.ToInt16(dictionary["ActionId"].ToString()) != 0)
                {
                    conditions = conditions.And(d => d.ActionId == Convert.ToInt32(dictionary["ActionId"].ToString()));
                }

                // A concrete company filters on an exact match, while "none" adds no company
                // filter. An empty value means rows stored under "All", for example "" gives
                // Company == "All". Convert.ToString turns a null object into an empty string, so
                // null takes the "All" path too.
                if (Convert.ToString(dictionary["Company"]) != string.Empty && Convert.ToString(dictionary["Company"]) != null && Convert.ToString(dictionary["Company"]) != "none")
                    conditions = conditions.And(d => d.Company == Convert.ToString(dictionary["Company"]));
                else if (Convert.ToString(dictionary["Company"]) == string.Empty || Convert.ToString(dictionary["Company"]) == null)
                {
                    if (Convert.ToString(dictionary["Company"]) != "none")
                        conditions = conditions.And(d => d.Company == "All");
                }

                // Skipped when the value is empty or "0". Otherwise a row is kept when its
                // trimmed, lower-cased service center appears anywhere inside the given value. So
                // "sc01,sc02" matches rows for sc01 and sc02, and a row "sc1" also matches,
                // because it is a substring.
                if (Convert.ToString(dictionary["ServiceCenter"]) != string.Empty && Convert.ToString(dictionary["ServiceCenter"]) != "0" && Convert.ToString(dictionary["ServiceCenter"]) != null)
                    conditions = conditions.And(d => Convert.ToString(dictionary["ServiceCenter"]).ToLower().Contains(d.ServiceCenter.Trim().ToLower()));

                // Uses the same module fallback as the filter above, and keeps only visible
                // actions. The list feeds both the Actions dropdown and the ActionName lookup
                // below.
                var actions = localRepository.GetActions(Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0 ? Convert.ToInt16(dictionary["ModuleId"].ToString()) : (short)AppEnums.Module.Rental).Where(x => x.IsVisible).ToList();

                predicate = conditions;

                // This default, newest NotifSetUpId first, stays in effect when Sorting is null or
                // names a column not matched below.
                SortExpression<NotificationSetUp> sortOrder = new SortExpression<NotificationSetUp>(p => p.NotifSetUpId, ListSortDirection.Descending);

                // Sorting is matched after trimming and lower-casing. SortOrder "asc" gives
                // ascending order and any other value gives descending. When Sorting is a known
                // key, SortOrder must not be null, or Trim throws.
                if (param_sortby == null)
                {
                    sortOrder = new SortExpression<NotificationSetUp>(p => p.NotifSetUpId, ListSortDirection.Descending);
                }
                else if (param_sortby.Trim().ToLower() == "module")
                {
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ModuleName, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ModuleName, ListSortDirection.Descending);
                    }
                }
                else if (param_sortby.Trim().ToLower() == "action")
                {
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ActionName, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ActionName, ListSortDirection.Descending);
                    }
                }
                else if (param_sortby.Trim().ToLower() == "company")
                {
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.Company, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.Company, ListSortDirection.Descending);
                    }
                }
                else if (param_sortby.Trim().ToLower() == "servcenter")
                {
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ServiceCenter, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ServiceCenter, ListSortDirection.Descending);
                    }
                }
                else if (param_sortby.Trim().ToLower() == "createdby")
                {
                    // The "createdby" key sorts by CreatedOn, the creation date, and not by the
                    // CreatedBy user.
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.CreatedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.CreatedOn, ListSortDirection.Descending);
                    }
                }
                else if (param_sortby.Trim().ToLower() == "modifiedby")
                {
                    // Likewise, "modifiedby" sorts by the ModifiedOn date.
                    if (param_sort.Trim().ToLower() == "asc")
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ModifiedOn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        sortOrder = new SortExpression<NotificationSetUp>(p => p.ModifiedOn, ListSortDirection.Descending);
                    }
                }
                int TotalCount;
                // The repository applies the predicate, sort and page window. It reports the count
                // of all matching rows, across every page, through the out parameter.
                list = localRepository.GetNotifList(param_tenant, sortOrder, out TotalCount, predicate, request.PageIndex, request.PageSize);
                // Modules with an id of zero or below are left out of every dropdown and name
                // lookup.
                var modules = localRepository.GetModules().Where(d => d.ModuleId > 0).ToList();
                if (list != null && list.Count() > 0)
                {
                    foreach (NotificationSetUp item in list)
                    {
                        // Each result is rebuilt rather than returned as is, so only the fields
                        // copied here reach the caller. ModuleName and ActionName come from the
                        // lookups and stay null when the stored id is absent from them, for
                        // example an action that is no longer visible.
                        NotificationSetUp temp = new NotificationSetUp();
                        temp.NotifSetUpId = item.NotifSetUpId;
                        temp.Modules = modules.Select(x => new SelectListItem() { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                        temp.Actions = actions.Select(x => new SelectListItem() { Value = x.FunctionalPointNo.ToString(), Text = x.FunctionalPointCode }).ToList();
                        temp.ModuleName = modules.Where(x => x.ModuleId == item.ModuleId).FirstOrDefault()?.ModuleName;
                        temp.ActionName = actions.Where(x => x.FunctionalPointNo == item.ActionId).FirstOrDefault()?.FunctionalPointCode;
                        temp.Company = item.Company;
                        temp.ServiceCenter = item.ServiceCenter;
                        temp.IsDefault = item.IsDefault;
                        temp.CreatedBy = item.CreatedBy;
                        temp.CreatedOn = item.CreatedOn;                        
                        temp.ModifiedBy = item.ModifiedBy;
                        temp.ModifiedOn = item.ModifiedOn;
                        temp.BuiltIn = item.BuiltIn;
                        temp.Companies = new List<SelectListItem>();
                        // "All" comes first and is pre-selected when the company filter is empty
                        // or equals "All".
                        temp.Companies.Add(new SelectListItem { Value = "All", Text = "All", Selected = string.IsNullOrEmpty(Convert.ToString(dictionary["Company"])) || Convert.ToString(dictionary["Company"]) == "All" });
                        // The user's companies are fetched again for every row of the page. Each
                        // entry uses CompanyId for both text and value, and it is selected when it
                        // equals the company filter.
                        temp.Companies.AddRange(localRepository.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), param_tenant).Select(x => new SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = Convert.ToString(dictionary["Company"]) == x.CompanyId.ToString() }).ToList());
                        // Every row carries the same total, so the pager can read it from any
                        // item.
                        temp.TotalCount = TotalCount;                        
                        items.Add(temp);
                    }
                }
                else
                {
                    // Placeholder for an empty page: it has no id or data fields, only the
                    // dropdowns and the repository's TotalCount.
                    NotificationSetUp defaultNotif = new NotificationSetUp();
                    defaultNotif.Modules = modules.Select(x => new SelectListItem() { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                    defaultNotif.Actions = actions.Select(x => new SelectListItem() { Value = x.FunctionalPointNo.ToString(), Text = x.FunctionalPointCode }).ToList();
                    defaultNotif.Companies = new List<SelectListItem>();
                    defaultNotif.Companies.Add(new SelectListItem { Value = "All", Text = "All", Selected = string.IsNullOrEmpty(Convert.ToString(dictionary["Company"])) || Convert.ToString(dictionary["Company"]) == "All" });
                    defaultNotif.Companies.AddRange(localRepository.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), param_tenant).Select(x => new SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId, Selected = Convert.ToString(dictionary["Company"]) == x.CompanyId.ToString() }).ToList());
                    defaultNotif.TotalCount = TotalCount;                    
                    items.Add(defaultNotif);
                }
                return items;
            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Prepares a blank entry form with no selections, apart from the user's default company.
        /// The action list is built for the given ModuleId, and the mapping table is attached as
        /// JSON.
        /// </summary>
        public NotificationSetUp Add(Dictionary<string, string> dictionary)
        {
            string defaultCompany = string.Empty;
            try
            {
                NotificationSetUp notifTempSetups = new NotificationSetUp();
                List<Company> companies = new List<Company>();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                string params_tenant = string.Empty;
                // Parsed as a short and passed to GetActions unchanged, so 0 here does not fall
                // back to Rental as it does in GetNotifList.
                short ModuleId = Convert.ToInt16(dictionary["ModuleId"]);

                companies = localRepository.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);

                if (companies != null && companies.Count() > 0)
                {
                    foreach (Company comp in companies)
                    {
                        // A company is pre-selected when its CompanyId equals the user's
                        // DefaultCompany.
                        notifTempSetups.Companies.Add(new SelectListItem { Selected = comp.CompanyId.Equals(comp.DefaultCompany) ? true : false, Text = comp.CompanyId, Value = comp.CompanyId.ToString() });
                    }

                    // SingleOrDefault throws InvalidOperationException if more than one company
                    // has a CompanyId equal to its DefaultCompany, and it yields null if none
                    // does.
                    defaultCompany = companies.Where(a => a.DefaultCompany == a.CompanyId).Select(a => a.CompanyId).SingleOrDefault();
                }

                var modules = localRepository.GetModules().Where(d => d.ModuleId > 0).ToList();
                if (modules != null && modules.Count() > 0)
                {
                    foreach (MstModule mod in modules)
                    {
                        notifTempSetups.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString() });
                    }
                }

                var actions = localRepository.GetActions(ModuleId).Where(x => x.IsVisible).ToList();
                if (actions != null && actions.Count() > 0)
                {
                    foreach (MstNotifFunctionalPoint action in actions)
                    {
                        notifTempSetups.Actions.Add(new SelectListItem { Text = action.FunctionalPointCode, Value = action.FunctionalPointNo.ToString() });
                    }
                }

                var sendTo = localRepository.GetSendToList();
                if (sendTo != null && sendTo.Count() > 0)
                {
                    foreach (MstNotifSendTo send in sendTo)
                    {
                        notifTempSetups.SendToList.Add(new SelectListItem { Text = send.SendToName, Value = send.SendToId.ToString() });
                    }
                }

                var countries = localRepository.GetCountryList();
                if (countries != null && countries.Count() > 0)
                {
                    foreach (MstCountry country in countries)
                    {
                        // Text shows the name with the dialing code in brackets, and the value is
                        // the CountryId as a string.
                        notifTempSetups.CountryCodes.Add(new SelectListItem { Text = country.CountryName +" - ("+ country.DialingCode+")", Value = Convert.ToString(country.CountryId) });
                    }
                }

                // The whole tenant's mapping is serialized into one string property, so the
                // complete functional-point/send-to table travels with the model.
                var mapping = _repoMapping.Get(dictionary["TenantCode"]).ToList();
                notifTempSetups.FunctionalPointSendToMapping = JsonConvert.SerializeObject(mapping);
               
                return notifTempSetups;
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Loads a stored setup by NotifSetUpId and rebuilds every dropdown with the stored values
        /// selected. If no record is found, it returns an empty model with no lists and no id.
        /// </summary>
        public NotificationSetUp Edit(Dictionary<string, string> dictionary)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                List<Company> companies = new List<Company>();
                NotificationSetUp notifsetup = new NotificationSetUp();

                TrnNotifSetup trnNotifTempSetup = _repoNotifSetUp.GetbyId(Convert.ToInt32(dictionary["NotifSetUpId"]), dictionary["TenantCode"]);
                if (trnNotifTempSetup != null)
                {
                    // The id is taken from the request dictionary, not from the loaded record.
                    notifsetup.NotifSetUpId = Convert.ToInt32(dictionary["NotifSetUpId"]);
                    notifsetup.EmailGenTo = trnNotifTempSetup.EmailGenTo;
                    notifsetup.EmailGenCc = trnNotifTempSetup.EmailGenCc;
                    notifsetup.SMSGenTo = trnNotifTempSetup.SmsgenTo;
                    notifsetup.SMSGenCc = trnNotifTempSetup.SmsgenCc;

                    var countries = localRepository.GetCountryList();
                    if (countries != null && countries.Count() > 0)
                    {
                        foreach (MstCountry country in countries)
                        {
                            // The stored CountryCode string is converted to an int for the
                            // comparison. A null value becomes 0 and selects nothing, while a
                            // non-numeric value throws FormatException.
                            notifsetup.CountryCodes.Add(new SelectListItem { Text = country.CountryName + " - (" + country.DialingCode + ")", Value = country.CountryId.ToString(),  Selected = Convert.ToInt32(trnNotifTempSetup.CountryCode) == country.CountryId });
                        }
                    }

                    var modules = localRepository.GetModules().Where(d => d.ModuleId > 0).ToList();
                    if (modules != null && modules.Count() > 0)
                    {
                        foreach (MstModule mod in modules)
                        {
                            notifsetup.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString(), Selected = trnNotifTempSetup.ModuleId == mod.ModuleId });
                        }
                    }

                    Expression<Func<MstFunctionalPointSendToMapping, bool>> conditions = PredicateBuilder.True<MstFunctionalPointSendToMapping>();
                    // Only mapping rows for the stored functional point are fetched; both the
                    // send-to flags and the advanced rows below rely on this subset.
                    conditions = conditions.And(d => d.FunctionalPointNo == trnNotifTempSetup.FunctionalPointId);
                    List<MstFunctionalPointSendToMapping> mapping = _repoMapping.GetWithFilter(dictionary["TenantCode"], conditions).ToList();


                    var sendTo = localRepository.GetSendToList();
                    if (sendTo != null && sendTo.Count() > 0)
                    {
                        foreach (MstNotifSendTo send in sendTo)
                        {                            
                            // A send-to target is disabled unless a mapping row for this action
                            // and target has IsEnable true. With no matching row, FirstOrDefault
                            // gives false, so the target is disabled.
                            notifsetup.SendToList.Add(new SelectListItem { Text = send.SendToName, Value = send.SendToId.ToString(), Disabled = !(mapping.Where(a => a.FunctionalPointNo == trnNotifTempSetup.FunctionalPointId && a.SendToId == send.SendToId).Select(a=>a.IsEnable).FirstOrDefault()) });
                        }
                    }

                    // Actions are listed for the stored module, not for a module taken from the
                    // request.
                    var actions = localRepository.GetActions(trnNotifTempSetup.ModuleId).Where(x => x.IsVisible).ToList();
                    if (actions != null && actions.Count() > 0)
                    {
                        foreach (MstNotifFunctionalPoint action in actions)
                        {
                            notifsetup.Actions.Add(new SelectListItem { Text = action.FunctionalPointCode, Value = action.FunctionalPointNo.ToString(), Selected = trnNotifTempSetup.FunctionalPointId == action.FunctionalPointNo });
                        }
                    }

                    notifsetup.IsDefault = trnNotifTempSetup.IsDefault;
                    companies = localRepository.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);

                    if (companies != null && companies.Count() > 0)
                    {
                        foreach (Company comp in companies)
                        {
                            notifsetup.Companies.Add(new SelectListItem { Text = comp.CompanyId, Value = comp.CompanyId.ToString(), Selected = trnNotifTempSetup.Company == comp.CompanyId});
                        }
                    }
                    // Here "All" is added after the user's companies, unlike GetNotifList, where
                    // it comes first.
                    notifsetup.Companies.Add(new SelectListItem { Value = "All", Text = "All", Selected = trnNotifTempSetup.Company == "All" });
                    notifsetup.Company = trnNotifTempSetup.Company;
                    notifsetup.ServiceCenter = trnNotifTempSetup.ServiceCenter;
                    // The advanced rows are mapped only when some exist; otherwise ListNotifAdv
                    // keeps whatever the model starts with.
                    var advancedNotif = localRepository.GetNotifSetupAdv(Convert.ToInt32(dictionary["NotifSetUpId"]));
                    if (advancedNotif != null && advancedNotif.Count() > 0)
                    {
                        List<NotifAdvSetUp> listNotifSetup = new List<NotifAdvSetUp>();
                        foreach (TrnNotifSetupAdvanced items in advancedNotif)
                        {
                            NotifAdvSetUp notif = new NotifAdvSetUp();
                            notif.NotifSetupAdvId = items.NotifSetupAdvId;
                            notif.SendToId = items.SendToId;
                            // The send-to list is fetched again for every advanced row.
                            // FirstOrDefault().SendToName throws NullReferenceException when the
                            // stored SendToId is missing from that list.
                            notif.SendToName = localRepository.GetSendToList().Where(x => x.SendToId == items.SendToId).FirstOrDefault().SendToName;
                            notif.Email = items.Email;
                            notif.EmailIsSum = items.EmailIsSum;
                            notif.EmailTime = items.EmailTime;
                            notif.SMS = items.Sms;
                            notif.SMSIsSum = items.SmsisSum;
                            notif.SMSTime = items.Smstime;
                            notif.Push = items.Push;
                            notif.PushIsSum = items.PushIsSum;
                            notif.PushTime = items.PushTime;
                            // Follows the same rule as the Disabled flag: false when no mapping
                            // row exists for this action and target.
                            notif.IsEnable = mapping.Where(a => a.FunctionalPointNo == trnNotifTempSetup.FunctionalPointId && a.SendToId == items.SendToId).Select(a => a.IsEnable).FirstOrDefault();
                            listNotifSetup.Add(notif);
                        }
                        notifsetup.ListNotifAdv = listNotifSetup;
                    }
                    notifsetup.IsDefault = trnNotifTempSetup.IsDefault;
                    notifsetup.BuiltIn = trnNotifTempSetup.BuiltIn;
                }

                return notifsetup;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns only the visible actions of a module. Their text is FunctionalPointDescription,
        /// whereas the other dropdowns in this class show FunctionalPointCode.
        /// </summary>
        public NotificationSetUp GetAction(Dictionary<string, string> dictionary)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                NotificationSetUp notifsetup = new NotificationSetUp();

                var actions = localRepository.GetActions(Convert.ToInt16(dictionary["ModuleId"])).Where(x => x.IsVisible).ToList();
                if (actions != null && actions.Count() > 0)
                {
                    foreach (MstNotifFunctionalPoint action in actions)
                    {
                        notifsetup.Actions.Add(new SelectListItem { Text = action.FunctionalPointDescription, Value = action.FunctionalPointNo.ToString() });
                    }
                }

                return notifsetup;
            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Updates the header first and returns null, without touching any advanced row, when that
        /// update yields null. Otherwise it writes each advanced row and returns the posted model
        /// unchanged.
        /// </summary>
        public NotificationSetUp Update(NotificationSetUp tempSetUp)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tempSetUp.TenantCode));
                if (localRepository.UpdateNotifSetUp(tempSetUp) != null)
                {
                    // One instance is refilled for every item, so each call to UpdateNotifAdvSetUp
                    // sees the current item's values in the fields set below; created-by fields
                    // are never set on it.
                    TrnNotifSetupAdvanced trnNotifTempAdSetup = new TrnNotifSetupAdvanced();

                    // A null ListNotifAdv throws here, after the header update has already run.
                    foreach (NotifAdvSetUp items in tempSetUp.ListNotifAdv)
                    {
                        // The existing NotifSetupAdvId identifies which advanced row to update,
                        // and NotifSetupId ties it to the header.
                        trnNotifTempAdSetup.NotifSetupAdvId = items.NotifSetupAdvId;
                        trnNotifTempAdSetup.NotifSetupId = tempSetUp.NotifSetUpId;
                        trnNotifTempAdSetup.SendToId = items.SendToId;
                        trnNotifTempAdSetup.Email = items.Email;
                        trnNotifTempAdSetup.EmailTime = items.EmailTime;
                        trnNotifTempAdSetup.EmailIsSum = items.EmailIsSum;
                        trnNotifTempAdSetup.Sms = items.SMS;
                        trnNotifTempAdSetup.Smstime = items.SMSTime;
                        trnNotifTempAdSetup.SmsisSum = items.SMSIsSum;
                        trnNotifTempAdSetup.Push = items.Push;
                        trnNotifTempAdSetup.PushTime = items.PushTime;
                        trnNotifTempAdSetup.PushIsSum = items.PushIsSum;
                        trnNotifTempAdSetup.ModifiedBy = tempSetUp.ModifiedBy;
                        trnNotifTempAdSetup.ModifiedOn = tempSetUp.ModifiedOn;
                        localRepository.UpdateNotifAdvSetUp(trnNotifTempAdSetup, tempSetUp.TenantCode);
                    }

                    return tempSetUp;
                }
                else
                    return null;

            }
            catch (Exception ex)
            {

                throw;
            }
        }

        /// <summary>
        /// Builds the service center dropdown for one company from the user's assignments. It
        /// queries the service center list once per assignment, and it rewrites the caller's
        /// dictionary on each pass.
        /// </summary>
        public NotificationSetUp GetServiceCenter(Dictionary<string, string> dictionary)
        {
            try
            {
                NotificationSetUp notifsetup = new NotificationSetUp();
                List<ServiceCenter> serviceCenters = new List<ServiceCenter>();
                List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();

                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                var company = dictionary["Company"];

                // With an empty company, the assignment list stays empty and the method returns a
                // model with an empty dropdown.
                if (dictionary["Company"] != string.Empty && dictionary["Company"] != null)
                {
                    listCompSC = localRepository.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), company);
                }
                string quotedServiceCenter = string.Empty;
                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        // Single quotes inside the name are doubled and the whole name is wrapped
                        // in quotes; for example O'Hare becomes 'O''Hare'.
                        quotedServiceCenter = "'" + (listCompSC[i].ServiceCenter).Replace("'", "''") + "'";
                        // Dictionary.Add throws when the key already exists, so both keys are
                        // removed before being re-added. Company goes back with its original
                        // value, and the caller's dictionary keeps the last ServiceCenterList.
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", quotedServiceCenter);
                        dictionary.Add("Company", company);
                        List<ServiceCenter> serviceCenterList = new eInspectionPlus.Common.CommonManager().GetServiceCenterList(dictionary);
                        if (serviceCenterList != null && serviceCenterList.Count > 0)
                        {
                            // Matches on the trimmed code and the exact company. On a match, the
                            // first result's code and description are replaced by the trimmed
                            // values of that match.
                            var filteredList = serviceCenterList.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                            if (filteredList.Count() > 0)
                            {
                                serviceCenterList[0].ServCntr = filteredList[0].ServCntr.Trim();
                                serviceCenterList[0].ServCntrDesc = filteredList[0].ServCntrDesc.Trim();
                            }
                        }
                        // A null result from GetServiceCenterList makes AddRange throw
                        // ArgumentNullException.
                        serviceCenters.AddRange(serviceCenterList);
                    }

                    if (serviceCenters.Count() > 0)
                    {
                        foreach (ServiceCenter serv in serviceCenters)
                        {
                            // Every entry is compared with the first assignment's
                            // DefaultServiceCenter, without trimming either side.
                            notifsetup.ServiceCenters.Add(new SelectListItem { Text = serv.ServCntrDesc + " - (" + serv.ServCntr.ToString() + ")", Value = serv.ServCntr.ToString(), Selected = listCompSC[0].DefaultServiceCenter == serv.ServCntr });
                        }
                    }
                }

                return notifsetup;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Checks first for a duplicate on module, action, company, service center and default
        /// flag. A duplicate returns the posted model with all dropdowns rebuilt and
        /// ChkDuplicateRecord set, and nothing is saved. Otherwise it inserts the header, then one
        /// advanced row per item that references the new header id.
        /// </summary>
        public NotificationSetUp Save(NotificationSetUp tempSetUp)
        {
            try
            {
                TrnNotifSetup trnNotifTempSetup = new TrnNotifSetup();
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tempSetUp.TenantCode));

                // An empty company or service center is checked as "All"; for example Company ""
                // is looked up as "All". Any non-null result counts as a duplicate.
                if (localRepository.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, string.IsNullOrEmpty(tempSetUp.Company) ? "All" : tempSetUp.Company, string.IsNullOrEmpty(tempSetUp.ServiceCenter) ? "All" : tempSetUp.ServiceCenter, tempSetUp.IsDefault) != null)
                {
                    var modules = localRepository.GetModules().Where(d => d.ModuleId > 0).ToList();
                    if (modules != null && modules.Count() > 0)
                    {
                        foreach (MstModule mod in modules)
                        {
                            tempSetUp.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString(), Selected = tempSetUp.ModuleId == mod.ModuleId });
                        }
                    }

                    var countries = localRepository.GetCountryList();
                    if (countries != null && countries.Count() > 0)
                    {
                        foreach (MstCountry country in countries)
                        {
                            tempSetUp.CountryCodes.Add(new SelectListItem { Text = country.CountryName + " - (" + country.DialingCode + ")", Value = Convert.ToString(country.CountryId), Selected = tempSetUp.CountryCode == country.CountryId.ToString() });
                        }
                    }
                    var actions = localRepository.GetActions(tempSetUp.ModuleId).Where(x => x.IsVisible).ToList();
                    if (actions != null && actions.Count() > 0)
                    {
                        foreach (MstNotifFunctionalPoint action in actions)
                        {
                            tempSetUp.Actions.Add(new SelectListItem { Text = action.FunctionalPointCode, Value = action.FunctionalPointNo.ToString(), Selected = tempSetUp.ActionId == action.FunctionalPointNo });
                        }
                    }

                    List<Company> companies = new List<Company>();
                    companies = localRepository.GetCompanyByUser(tempSetUp.UserId, tempSetUp.TenantCode);

                    if (companies != null && companies.Count() > 0)
                    {
                        foreach (Company company in companies)
                        {
                            // When the posted company is empty or "all" in any letter case, the
                            // user's default company is selected; otherwise the company that
                            // matches exactly is selected.
                            tempSetUp.Companies.Add(new SelectListItem { Text = company.CompanyId, Value = company.CompanyId.ToString(), Selected = ((string.IsNullOrEmpty(tempSetUp.Company) || tempSetUp.Company.ToLower() == "all") ? company.CompanyId == company.DefaultCompany : tempSetUp.Company == company.CompanyId) });
                        }
                    }

                    var mapping = _repoMapping.Get(tempSetUp.TenantCode).ToList();
                    var sendTo = localRepository.GetSendToList().ToList();
                    if (sendTo != null && sendTo.Count() > 0)
                    {
                        foreach (MstNotifSendTo send in sendTo)
                        {
                            // Uses the same enable rule as Edit, but keyed on the posted ActionId,
                            // so a target without an enabled mapping row is disabled.
                            tempSetUp.SendToList.Add(new SelectListItem { Text = send.SendToName, Value = send.SendToId.ToString(), Selected = tempSetUp.SendToId == send.SendToId, Disabled = !(mapping.Where(a => a.FunctionalPointNo == tempSetUp.ActionId && a.SendToId == send.SendToId).Select(a => a.IsEnable).FirstOrDefault()) });
                        }
                    }

                    // This flag, together with the rebuilt lists, is the only result of the
                    // duplicate path; the method returns here without inserting.
                    tempSetUp.ChkDuplicateRecord = true;
                    tempSetUp.FunctionalPointSendToMapping = JsonConvert.SerializeObject(mapping);
                    return tempSetUp;
                }
                else
                {
                    trnNotifTempSetup.ModuleId = tempSetUp.ModuleId;
                    trnNotifTempSetup.FunctionalPointId = tempSetUp.ActionId;
                    trnNotifTempSetup.IsDefault = tempSetUp.IsDefault;
                    // A default setup is always stored with Company and ServiceCenter set to
                    // "All", whatever values were posted.
                    if (tempSetUp.IsDefault)
                    {
                        trnNotifTempSetup.Company = "All";
                        trnNotifTempSetup.ServiceCenter = "All";
                    }
                    else
                    {
                        trnNotifTempSetup.Company = tempSetUp.Company;
                        trnNotifTempSetup.ServiceCenter = tempSetUp.ServiceCenter;
                    }                    
                    trnNotifTempSetup.CountryCode = tempSetUp.CountryCode;
                    trnNotifTempSetup.EmailGenTo = tempSetUp.EmailGenTo;
                    trnNotifTempSetup.EmailGenCc = tempSetUp.EmailGenCc;
                    trnNotifTempSetup.SmsgenTo = tempSetUp.SMSGenTo;
                    trnNotifTempSetup.SmsgenCc = tempSetUp.SMSGenCc;
                    trnNotifTempSetup.CreatedOn = tempSetUp.CreatedOn;
                    trnNotifTempSetup.CreatedBy = tempSetUp.CreatedBy;
                    // A new record starts with no modification stamp.
                    trnNotifTempSetup.ModifiedBy = null;
                    trnNotifTempSetup.ModifiedOn = null;
                    // The returned entity replaces the local one, and its NotifSetupId becomes the
                    // foreign key of every advanced row. A null result skips the advanced rows and
                    // returns null.
                    trnNotifTempSetup = _repoNotifSetUp.Insert(trnNotifTempSetup, tempSetUp.TenantCode);
                    if (trnNotifTempSetup != null)
                    {
                        // A null ListNotifAdv throws at this point, after the header has already
                        // been inserted.
                        foreach (NotifAdvSetUp items in tempSetUp.ListNotifAdv)
                        {
                            // A fresh instance is created per item, so each insert gets its own
                            // entity.
                            TrnNotifSetupAdvanced trnNotifTempAdSetup = new TrnNotifSetupAdvanced();
                            trnNotifTempAdSetup.NotifSetupId = trnNotifTempSetup.NotifSetupId;
                            trnNotifTempAdSetup.SendToId = items.SendToId;
                            trnNotifTempAdSetup.Email = items.Email;
                            trnNotifTempAdSetup.EmailTime = items.EmailTime;
                            trnNotifTempAdSetup.EmailIsSum = items.EmailIsSum;
                            trnNotifTempAdSetup.Sms = items.SMS;
                            trnNotifTempAdSetup.Smstime = items.SMSTime;
                            trnNotifTempAdSetup.SmsisSum = items.SMSIsSum;
                            trnNotifTempAdSetup.Push = items.Push;
                            trnNotifTempAdSetup.PushTime = items.PushTime;
                            trnNotifTempAdSetup.PushIsSum = items.PushIsSum;
                            trnNotifTempAdSetup.CreatedBy = tempSetUp.CreatedBy;
                            trnNotifTempAdSetup.CreatedOn = tempSetUp.CreatedOn;
                            _repoNotifAdvSetUp.Insert(trnNotifTempAdSetup, tempSetUp.TenantCode);
                        }
                        // The mapping is read again, so the returned model carries the same JSON
                        // as the other form-building paths.
                        var mapping = _repoMapping.Get(tempSetUp.TenantCode).ToList();
                        tempSetUp.FunctionalPointSendToMapping = JsonConvert.SerializeObject(mapping);                    
                        return tempSetUp;
                    }
                    else
                        return null;
                }

            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Deletes the header first and then its advanced rows, passing both the same id and the
        /// DeleteDate string. All of TenantCode, NotifSetUpId and DeleteDate must be present, and
        /// NotifSetUpId must parse as an int.
        /// </summary>
        public void Delete(Dictionary<string, string> dictionary)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                localRepository.DeleteNotifSetUp(Convert.ToInt32(dictionary["NotifSetUpId"]), dictionary["TenantCode"], dictionary["DeleteDate"].ToString());
                localRepository.DeleteNotifAdvSetUp(Convert.ToInt32(dictionary["NotifSetUpId"]), dictionary["TenantCode"], dictionary["DeleteDate"].ToString());

            }
            catch (Exception ex)
            {

                throw;
            }
        }



    }
}
