/*
 * Builds the view models behind the notification template setup screens and writes template rows
 * through repositories. It covers a filtered, sorted, paged list; blank and pre-filled forms;
 * dropdown refreshes for actions, service centers and template attributes; and insert, update and
 * delete. Every public method except the constructor opens a new LocalRepository on a context made
 * from the tenant code in its input. The injected generic repositories serve template rows,
 * send-to mappings and enum data. Dropdowns are SelectListItem lists whose Selected flags mirror
 * stored or requested values. Save checks for a matching template before inserting, and on a match
 * returns the input re-filled for redisplay instead.
 */
#region "Package Management"
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Mvc.Rendering;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
#endregion

namespace eInspectionPlus.Master
{
    /// <summary>
    /// It encapsulates all methods related to Template Setup Master
    /// </summary>
    public class TemplateSetUpManager
    {
        #region Variables

        //It is used to read and write template setup data from/into database
        private GenericRepository<TrnNotifTemplateSetup> _repoTemplate = null;

        //It is used to read and write functionalpoint to sendto data mapping from/to database
        private GenericRepository<MstFunctionalPointSendToMapping> _repoMapping = null;

        /// <summary>
        /// Enum rows filtered on Key "NotifyBy" and ordered by DisplayOrder; they fill the
        /// notification type dropdown in the list, add, edit and duplicate-save paths.
        /// </summary>
        private GenericRepository<MstEnumData> _repoEnumData = null;
        /// <summary>
        /// Shared by every method on the instance: each call passes its tenant code to SetContext
        /// and wraps the result in a fresh LocalRepository, so no repository state carries over
        /// between calls.
        /// </summary>
        private Data.Common.ConnectionSetting cs = new Data.Common.ConnectionSetting();
        #endregion

        #region "Public methods"

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repoTemplate">It is used to manage database methods through genericrepository</param>
        /// <param name="repoMapping">It is used to manage database methods through genericrepository</param>
        public TemplateSetUpManager(GenericRepository<TrnNotifTemplateSetup> repoTemplate,
                                 GenericRepository<MstFunctionalPointSendToMapping> repoMapping, GenericRepository<MstEnumData> repoEnumData)
        {
            try
            {
                // Only stores the injected references; nothing checks them, so a null repository
                // fails only when a method first uses it.
                _repoTemplate = repoTemplate;
                _repoMapping = repoMapping;
                _repoEnumData = repoEnumData;
            }
            catch (Exception)
            {
                // Bare throw rethrows with the original stack trace; every method here uses the
                // same pattern, so parse, key and repository errors reach the caller unchanged.
                throw;
            }
        }

        /// <summary>
        /// It is used to list the templates
        /// </summary>   
        /// <returns>List of Template Set Up objects</returns>
        public List<TemplateSetUp> GetTemplatesList(Dictionary<string, object> dictionary)
        {
            try
            {
                // The "MasterRequest" entry holds JSON text carrying tenant, sort column, sort
                // order and paging. ModuleId, ActionId, Type, Company, ServiceCenter and UserId
                // are read straight from the dictionary, so a missing key throws
                // KeyNotFoundException rather than dropping that filter.
                MasterRequest mstRequest= JsonConvert.DeserializeObject<MasterRequest>(dictionary["MasterRequest"].ToString()) ;


                string tenantCode = mstRequest.TenantCode;
                string sortColumn = mstRequest.Sorting;
                string sortOrder = mstRequest.SortOrder;

                // Tenant-bound repository used for the paged query, modules, actions, send-to
                // names and the user's companies.
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(mstRequest.TenantCode));

                List<TemplateSetUp> lstTemplateSetUp = new List<TemplateSetUp>();
                // This match-all value is replaced by the composed query before the repository is
                // called, so it never filters anything itself.
                Expression<Func<TemplateSetUp, bool>> predicate = c => true;

                IEnumerable<TemplateSetUp> tempList = new List<TemplateSetUp>();



                // Seeds an AND chain: each PredicateBuilder.And below narrows the result further,
                // and a step that is skipped leaves the chain unchanged. Soft-deleted rows are
                // always excluded first.
                Expression<Func<TemplateSetUp, bool>> query = PredicateBuilder.True<TemplateSetUp>();

                query = PredicateBuilder.And<TemplateSetUp>(query, d => d.IsDelete == false);


                // A ModuleId of 0 means no module was chosen, so the list falls back to the
                // Equipment module and never spans all modules. The lambda captures the
                // dictionary, so the value is read from it again whenever the expression is
                // evaluated.
                if (Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0)
                {
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => d.ModuleId == Convert.ToInt16(dictionary["ModuleId"].ToString()));
                }
                else
                {
                    //default module i.e 2
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => d.ModuleId == (int)AppEnums.Module.Equipment);
                }

                // ActionId 0 adds no action filter. The check parses as Int16 while the filter
                // parses as Int32, so a value such as 40000 throws OverflowException here before
                // any filtering.
                if (Convert.ToInt16(dictionary["ActionId"].ToString()) != 0)
                {
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => d.ActionId == Convert.ToInt32(dictionary["ActionId"].ToString()));
                }
                // Convert.ToString on a null entry yields an empty string, so a null Type also
                // skips the filter; any other value must match Type exactly.
                if (Convert.ToString(dictionary["Type"]) != string.Empty && Convert.ToString(dictionary["Type"]) != null)
                {
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => d.Type == Convert.ToString(dictionary["Type"]));
                }
                // Company has three outcomes. A real value such as "C01" keeps only rows of that
                // company. An empty value falls through to the else branch and keeps rows whose
                // Company is "All". The value "none" passes neither condition, so no company
                // filter is added and every company is listed.
                if (Convert.ToString(dictionary["Company"]) != string.Empty && Convert.ToString(dictionary["Company"]) != null && Convert.ToString(dictionary["Company"]) != "none")
                {
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => d.Company == Convert.ToString(dictionary["Company"]));
                }
                else if (Convert.ToString(dictionary["Company"]) == string.Empty || Convert.ToString(dictionary["Company"]) == null)
                {
                    if (Convert.ToString(dictionary["Company"]) != "none")
                    {
                        query = PredicateBuilder.And<TemplateSetUp>(query, d => d.Company == "All");
                    }
                }
                // Skipped for an empty value or "0". Otherwise a row matches when its trimmed,
                // lowercased ServiceCenter occurs anywhere inside the lowercased request. For
                // example, request "North,South" matches a row " south". Because it is a substring
                // test, a row "SC1" also matches a request "SC10".
                if (Convert.ToString(dictionary["ServiceCenter"]) != string.Empty && Convert.ToString(dictionary["ServiceCenter"]) != "0" && Convert.ToString(dictionary["ServiceCenter"]) != null)
                {
                    query = PredicateBuilder.And<TemplateSetUp>(query, d => Convert.ToString(dictionary["ServiceCenter"]).ToLower().Contains(d.ServiceCenter.Trim().ToLower()));
                }
                // Visible actions of the filtered module, or of Equipment when ModuleId is 0. The
                // loop below reuses them both for the action dropdown and for turning each row's
                // ActionId into a name.
                List<MstNotifFunctionalPoint> lstActions = _repoGMR.GetActions(Convert.ToInt16(dictionary["ModuleId"].ToString()) != 0 ? Convert.ToInt16(dictionary["ModuleId"].ToString()) : (short)AppEnums.Module.Equipment).Where(x => x.IsVisible == true).ToList();

                // Predicating.
                predicate = query;

                // Default ordering is TemplateSetUpId descending. Both a null sortColumn and an
                // unrecognised column name keep it. For a recognised column, any sortOrder other
                // than "asc" (trimmed, case-insensitive) sorts descending, and a null sortOrder
                // throws NullReferenceException.
                SortExpression<TemplateSetUp> se = new SortExpression<TemplateSetUp>(x => x.TemplateSetUpId, System.ComponentModel.ListSortDirection.Descending);
                if (sortColumn == null)
                {
                    se = new SortExpression<TemplateSetUp>(x => x.TemplateSetUpId, System.ComponentModel.ListSortDirection.Descending);
                }
                else if (sortColumn.Trim().ToLower() == "module")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ModuleName, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ModuleName, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "action")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ActionName, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ActionName, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "company")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.Company, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.Company, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "servcenter")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.ServiceCenter, System.ComponentModel.ListSortDirection.Ascending);

                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ServiceCenter, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "type")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.Type, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.Type, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "lang")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.LanguageCode, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.LanguageCode, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "sendto")
                {

                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.SendToName, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.SendToName, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "summr")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.IsSummarized, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.IsSummarized, System.ComponentModel.ListSortDirection.Descending);
                    }

                }
                else if (sortColumn.Trim().ToLower() == "createdby")
                {
                    // The "createdby" key sorts by CreatedOn, and "modifiedby" below sorts by
                    // ModifiedOn, not by the user columns.
                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.CreatedOn, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.CreatedOn, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "modifiedby")
                {

                    if (sortOrder.Trim().ToLower() == "asc")
                    {

                        se = new SortExpression<TemplateSetUp>(x => x.ModifiedOn, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.ModifiedOn, System.ComponentModel.ListSortDirection.Descending);
                    }
                }
                else if (sortColumn.Trim().ToLower() == "default")
                {
                    if (sortOrder.Trim().ToLower() == "asc")
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.IsDefault, System.ComponentModel.ListSortDirection.Ascending);
                    }
                    else
                    {
                        se = new SortExpression<TemplateSetUp>(x => x.IsDefault, System.ComponentModel.ListSortDirection.Descending);
                    }

                }


                int totalCount;

                // The repository applies the filter, sort and page. It fills totalCount through
                // the out parameter, and that value is copied onto every model returned.
                tempList = _repoGMR.GetTemplateList(tenantCode, se, out totalCount, predicate, mstRequest.PageIndex, mstRequest.PageSize);

                #region "Search Conditions"
                // Only modules with an id above 0 are offered; the same cut is used in every
                // module dropdown in this class.
                List<MstModule> lstModules = _repoGMR.GetModules().Where(d => d.ModuleId > 0).ToList();
                
                #endregion "Search Conditions"


                TemplateSetUp model;

           

                // A non-empty page yields one model per row. An empty page yields a single
                // placeholder carrying only dropdowns and TotalCount, so the returned list always
                // has at least one element. Callers must rely on TotalCount, not on the list's
                // length.
                if (tempList != null && tempList.Count() > 0)//If records are not null
                {
                    
                    foreach (TemplateSetUp item in tempList)
                    {
                        model = new TemplateSetUp();
                        model.TemplateSetUpId = item.TemplateSetUpId;
                        // The dropdowns are rebuilt for every row. The Types query, GetSendToList
                        // and GetCompanyByUser each run once per row, so a page of 20 rows makes
                        // 20 calls to each.
                        model.Modules = lstModules.Select(x => new SelectListItem { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                        model.Actions = lstActions.Select(x => new SelectListItem { Value = x.FunctionalPointNo.ToString(), Text = x.FunctionalPointCode }).ToList();
                        model.Types = _repoEnumData.GetWithFilter(tenantCode, a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).Select(x => new SelectListItem { Value = x.Value, Text = x.DisplayValue }).ToList();
                        // The null-conditional leaves ModuleName null when the row's module is not
                        // among the listed modules.
                        model.ModuleName = lstModules.Where(x => x.ModuleId == item.ModuleId).FirstOrDefault()?.ModuleName;
                        // ActionName stays null when the row's action is absent or hidden.
                        model.ActionName = lstActions.Where(x => x.FunctionalPointNo == item.ActionId && x.IsVisible == true).FirstOrDefault()?.FunctionalPointCode;
                        model.Company = item.Company;
                        model.ServiceCenter = item.ServiceCenter;
                        // Type is lowercased for display; a row with a null Type would throw here.
                        model.Type = item.Type.ToLower();

                        model.LanguageCode = item.LanguageCode;
                        // FirstOrDefault has no null-conditional here, so a SendToId with no
                        // matching entry throws NullReferenceException and aborts the whole list.
                        model.SendToName = _repoGMR.GetSendToList().Where(x => x.SendToId == item.SendToId).FirstOrDefault().SendToName;
                        model.IsSummarized = item.IsSummarized;
                        model.CreatedBy = item.CreatedBy;

                        model.CreatedOn = item.CreatedOn;
                        model.ModifiedBy = item.ModifiedBy;
                        model.ModifiedOn = item.ModifiedOn;
                        model.IsDefault = item.IsDefault;
                        model.BuiltIn = item.BuiltIn;


                        //Dropdown for companies 
                        model.Companies = new List<SelectListItem>();
                        // "All" is always listed first. It is pre-selected when the requested
                        // company is empty or "All". Both Text and Value of the user's companies
                        // below are the CompanyId.
                        model.Companies.Add(new SelectListItem { Value = "All", Text = "All", Selected = ((string.IsNullOrEmpty(Convert.ToString(dictionary["Company"])) || Convert.ToString(dictionary["Company"]) == "All") ? true : false) });
                        model.Companies.AddRange(_repoGMR.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenantCode).Select(x => new SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId }).ToList());

                        // A second pass selects any entry whose value equals the requested
                        // company. With "C01" requested, both that entry and, if the request was
                        // empty, "All" cannot both be true, so exactly one is chosen. With "none"
                        // requested, nothing is selected.
                        model.Companies.Where(s => s.Value == Convert.ToString(dictionary["Company"])).ToList().ForEach(x => x.Selected = true);


                        model.TotalCount = totalCount;
                        lstTemplateSetUp.Add(model);
                    }
                }
                else//else records are null
                {
                    // Placeholder for an empty page; its TemplateSetUpId and data fields keep
                    // their defaults.
                    model = new TemplateSetUp();
                    
                    model.Modules = lstModules.Select(x => new SelectListItem { Value = x.ModuleId.ToString(), Text = x.ModuleName }).ToList();
                    model.Actions = lstActions.Select(x => new SelectListItem { Value = x.FunctionalPointNo.ToString(), Text = x.FunctionalPointCode }).ToList();
                    model.Types = _repoEnumData.GetWithFilter(tenantCode, a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).Select(x => new SelectListItem { Value = x.Value, Text = x.DisplayValue }).ToList();
                    model.Companies = new List<SelectListItem>();
                    model.Companies.Add(new SelectListItem { Value = "All", Text = "All", Selected = ((string.IsNullOrEmpty(Convert.ToString(dictionary["Company"])) || Convert.ToString(dictionary["Company"]) == "All") ? true : false) });
                    model.Companies.AddRange(_repoGMR.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"].ToString()), tenantCode).Select(x => new SelectListItem { Value = x.CompanyId.ToString(), Text = x.CompanyId }).ToList());
                    
                    model.Companies.Where(s => s.Value == Convert.ToString(dictionary["Company"])).ToList().ForEach(x => x.Selected = true);
                    model.TotalCount = totalCount;
                    lstTemplateSetUp.Add(model);
                    
                }
                

                return lstTemplateSetUp;
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// It is used to add the Template Set Up for service center
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp Add(Dictionary<string, string> dictionary)
        {
            try
            {
                // Add is called on the model's list properties without creating them here, so a
                // new TemplateSetUp must already hold non-null lists.
                TemplateSetUp model = new TemplateSetUp();
                List<Company> lstCompany = new List<Company>();

                // Builds an unsaved form: every dropdown is filled, and only the company list has
                // a pre-selection.
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));

                //To get the list of functional points and to check if they are act ions
                short moduleId = Convert.ToInt16(dictionary["ModuleId"]);

                // Each company is pre-selected when its CompanyId equals the user's
                // DefaultCompany, which normally selects one entry per user.
                lstCompany = _repoGMR.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);

                if (lstCompany != null && lstCompany.Count() > 0)
                {
                    foreach (Company company in lstCompany)
                    {
                        model.Companies.Add(new SelectListItem { Text = company.CompanyId, Value = company.CompanyId.ToString(), Selected= (company.CompanyId == company.DefaultCompany)});
                    }
                }

                List<MstModule> lstModules = _repoGMR.GetModules().Where(d => d.ModuleId > 0).ToList();

                if (lstModules != null && lstModules.Count() > 0)
                {
                    foreach (MstModule mod in lstModules)
                    {
                        model.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString() });
                    }
                }

                // The module comes from the request, not from the module list, so the actions
                // shown belong to whatever ModuleId the caller sent. A null ModuleId string
                // converts to 0.
                List<MstNotifFunctionalPoint> lstActions =  _repoGMR.GetActions(moduleId).Where(x => x.IsVisible == true).ToList();

                if (lstActions != null && lstActions.Count() > 0)
                {
                    foreach (MstNotifFunctionalPoint act in lstActions)
                    {
                        model.Actions.Add(new SelectListItem { Text = act.FunctionalPointCode, Value = act.FunctionalPointNo.ToString() });
                    }
                }

                List<MstDeviceType> lstDvTypes = _repoGMR.GetDeviceType();

                if (lstDvTypes != null && lstDvTypes.Count() > 0)
                {
                    foreach (MstDeviceType dev in lstDvTypes)
                    {
                        model.DeviceTypes.Add(new SelectListItem { Text = dev.DeviceType, Value = dev.DeviceId.ToString() });
                    }
                }

                // Notification types ordered by DisplayOrder; the enum Value becomes the item
                // value that Save later compares against "push".
                List<MstEnumData> lstTypes = _repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();

                if (lstTypes != null && lstTypes.Count() > 0)
                {
                    foreach (MstEnumData type in lstTypes)
                    {
                        model.Types.Add(new SelectListItem { Text = type.DisplayValue, Value = type.Value});
                    }

                }

                // Languages here show only CultureDesc, while Edit and the duplicate path of Save
                // show "description - code".
                IEnumerable<MstCulture> lstCulture = _repoGMR.GetCulture();

                if (lstCulture != null && lstCulture.Count() > 0)
                {
                    foreach (MstCulture cul in lstCulture)
                    {
                        model.Languages.Add(new SelectListItem { Text = cul.CultureDesc, Value = cul.CultureCode.ToString() });
                    }
                }

				// The Admin and Administrator recipients are removed from the choices; Edit and
				// Save apply the same exclusion.
				List<MstNotifSendTo> lstSendTo = _repoGMR.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.Admin && x.SendToId != (int)AppEnums.NotifSendTo.Administrator).ToList();
                
				if (lstSendTo != null && lstSendTo.Count() > 0)
                {
                    foreach (MstNotifSendTo sndto in lstSendTo)
                    {
                        model.SendToList.Add(new SelectListItem { Text = sndto.SendToName, Value = sndto.SendToId.ToString() });
                    }
                }

                // The full send-to mapping table for the tenant is carried on the model as one
                // JSON string instead of as a list.
                List<MstFunctionalPointSendToMapping> functionalPointSendToMappings = _repoMapping.Get(dictionary["TenantCode"]).ToList();
                model.FunctionalPointSendToMapping = JsonConvert.SerializeObject(functionalPointSendToMappings);

                return model;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to edit an Template Set Up
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp Edit(Dictionary<string, string> dictionary)
        {
            try
            {

                // Builds a form for an existing template: the same dropdowns as Add, with Selected
                // flags taken from the stored row.
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                List<Company> lstCompany = new List<Company>();

                TemplateSetUp model = new TemplateSetUp();
                // If no row has this id, the method skips everything below and returns an empty
                // model with a default TemplateSetUpId and no dropdowns.
                TrnNotifTemplateSetup templateSetUp = _repoTemplate.GetbyId(Convert.ToInt32(dictionary["TemplateSetUpId"]), dictionary["TenantCode"]);
                if (templateSetUp != null)
                {
                    model.TemplateSetUpId = Convert.ToInt32(dictionary["TemplateSetUpId"]);

                    //To get all modules
                    List<MstModule> lstModules = _repoGMR.GetModules().Where(d => d.ModuleId > 0).ToList();

                    if (lstModules != null && lstModules.Count() > 0)
                    {
                        foreach (MstModule mod in lstModules)
                        {
                                model.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString(), Selected = (templateSetUp.ModuleId == mod.ModuleId) });
                        }
                    }

                    // Actions follow the stored module, not a requested one, so the stored action
                    // can be found and selected.
                    List<MstNotifFunctionalPoint> lstActions = _repoGMR.GetActions(templateSetUp.ModuleId).Where(x => x.IsVisible == true).ToList();

                    //To get all actions
                    if (lstActions != null && lstActions.Count() > 0)
                    {
                        foreach (MstNotifFunctionalPoint act in lstActions)
                        {
                                // The stored FunctionalPointNo marks the chosen action. The stored
                                // module, action, type, language and send-to reach the model only
                                // through these Selected flags, since their id fields are not
                                // copied.
                                model.Actions.Add(new SelectListItem { Text = act.FunctionalPointCode, Value = act.FunctionalPointNo.ToString(), Selected = (templateSetUp.FunctionalPointNo == act.FunctionalPointNo) });
                        }
                    }

                    model.IsDefault = templateSetUp.IsDefault;

                    List<MstDeviceType> lstDvTypes = _repoGMR.GetDeviceType();

                    if (lstDvTypes != null && lstDvTypes.Count() > 0)
                    {
                        foreach (MstDeviceType dev in lstDvTypes)
                        {
                            model.DeviceTypes.Add(new SelectListItem { Text = dev.DeviceType, Value = dev.DeviceId.ToString(), Selected = (dev.DeviceId == templateSetUp.DeviceId) });
                        }
                    }

                    lstCompany = _repoGMR.GetCompanyByUser(Convert.ToInt32(dictionary["UserId"]), dictionary["TenantCode"]);

                    if (lstCompany != null && lstCompany.Count() > 0)
                    {
                        foreach (Company company in lstCompany)
                        {
                            // The entry matching the stored Company is selected. A template saved
                            // with Company "All" selects none, unless some CompanyId is literally
                            // "All".
                            model.Companies.Add(new SelectListItem { Text = company.CompanyId, Value = company.CompanyId.ToString(), Selected = (templateSetUp.Company == company.CompanyId) });
                        }

                    }

                    List<MstEnumData> lstTypes = _repoEnumData.GetWithFilter(dictionary["TenantCode"], a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();

                    if (lstTypes != null && lstTypes.Count() > 0)
                    {
                        foreach (MstEnumData type in lstTypes)
                        {
                            // The stored Type is lowercased before comparing, so a stored "Email"
                            // selects the entry whose Value is "email". A null stored Type throws.
                            model.Types.Add(new SelectListItem { Text = type.DisplayValue, Value = type.Value, Selected = (templateSetUp.Type.ToLower() == type.Value) });
                        }

                    }

                    IEnumerable<MstCulture> lstCulture = _repoGMR.GetCulture();

                    if (lstCulture != null && lstCulture.Count() > 0)
                    {
                        foreach (MstCulture cul in lstCulture)
                        {
                            // The stored Culture is compared with CultureCode to pick the
                            // language; the text shows the description followed by the code.
                            model.Languages.Add(new SelectListItem { Text = cul.CultureDesc + " - " + cul.CultureCode.ToString(), Value = cul.CultureCode.ToString(), Selected = (templateSetUp.Culture == cul.CultureCode) });
                        }
                    }

					List<MstNotifSendTo> lstSendTo = _repoGMR.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.Admin && x.SendToId != (int)AppEnums.NotifSendTo.Administrator).ToList();

					if (lstSendTo != null && lstSendTo.Count() > 0)
                    {
                        foreach (MstNotifSendTo sndto in lstSendTo)
                        {
                            model.SendToList.Add(new SelectListItem { Text = sndto.SendToName, Value = sndto.SendToId.ToString(), Selected = (templateSetUp.SendToId == sndto.SendToId) });
                        }
                    }

                    // Attributes are looked up by the stored functional point, type and summarized
                    // flag. The functional point passes through Int16, so a value above 32767
                    // throws OverflowException.
                    List<TemplateAttribute> lstTempAttributes = _repoGMR.GetTemplateAttributes((int)Convert.ToInt16(templateSetUp.FunctionalPointNo), templateSetUp.Type, templateSetUp.IsSummarized);

                    // Count is read before the null test, so the repository must return a list,
                    // possibly empty, never null.
                    if (lstTempAttributes.Count > 0 && lstTempAttributes != null)
                    {
                        foreach (TemplateAttribute attribute in lstTempAttributes)
                        {
                            // Only value and text are copied here, while GetTemplateAttributes
                            // also copies TemplateAttributeId.
                            model.TempAttrib.Add(new TemplateAttribute
                            {
                                AttributeValue = attribute.AttributeValue,
                                AttributeText = attribute.AttributeText
                            });
                        }
                    }
                    // These scalar fields are copied as stored, so the form shows the saved
                    // subject, body and flags.
                    model.IsSummarized = templateSetUp.IsSummarized;
                    model.Subject = templateSetUp.Subject;
                    model.TemplateBody = templateSetUp.Body;
                    model.Company = templateSetUp.Company;
                    model.ServiceCenter = templateSetUp.ServiceCenter;
                    model.IsActive = templateSetUp.IsActive;
                    model.DeviceId = templateSetUp.DeviceId;
                    model.BuiltIn = templateSetUp.BuiltIn;
                }

                return model;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to get the actions of a module
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp GetAction(Dictionary<string, string> dictionary)
        {
            try
            {
                TemplateSetUp model = new TemplateSetUp();

                //To get the list of functional points and to check if they are act ions
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                // Fills only the action list, with visible actions of the requested module and no
                // pre-selection; every other list stays empty.
                List<MstNotifFunctionalPoint> lstActions = _repoGMR.GetActions(Convert.ToInt16(dictionary["ModuleId"])).Where(x => x.IsVisible == true).ToList();

                if (lstActions != null && lstActions.Count() > 0)
                {
                    foreach (MstNotifFunctionalPoint act in lstActions)
                    {
                        model.Actions.Add(new SelectListItem { Text = act.FunctionalPointCode, Value = act.FunctionalPointNo.ToString() });
                    }
                }

                return model;

            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// It is used to update the Template Set Up for service center
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp Update(TemplateSetUp tempSetUp)
        {
            try
            {
                // Persistence is delegated entirely to UpdateTemplateSetUp. Unlike Save, no
                // duplicate check runs first.
                Data.Local.LocalRepository _repo = new Data.Local.LocalRepository(cs.SetContext(tempSetUp.TenantCode));
                // A non-null repository result returns the caller's own object, not the stored
                // entity; a null result returns null.
                if (_repo.UpdateTemplateSetUp(tempSetUp) != null)
                {
                    return tempSetUp;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to get the service centers for the Template Set Up
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp GetServiceCenter(Dictionary<string, string> dictionary)
        {
            try
            {
                // Builds a service-center dropdown for one company, limited to the service centers
                // mapped to the user in that company.
                TemplateSetUp model = new TemplateSetUp();
                List<ServiceCenter> lstServiceCenters = new List<ServiceCenter>();
                List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));

                string CompanyId = dictionary["Company"];
                // An empty Company returns a model with no service centers and makes no lookup.
                // The indexer throws first if the key is missing.
                if (dictionary["Company"] != string.Empty && dictionary["Company"] != null)
                {
                    listCompSC = _repoGMR.GetServiceCentersByUser(Convert.ToInt32(dictionary["UserId"]), CompanyId);
                }

                string lstServiceCenter = string.Empty;

                if (listCompSC != null && listCompSC.Count() > 0)
                {
                    // Each mapping row is looked up on its own call rather than as one combined
                    // query.
                    for (int i = 0; i < listCompSC.Count; i++)
                    {
                        // Wraps one code in single quotes and doubles any quote inside it, so
                        // O'Hara becomes 'O''Hara'.
                        lstServiceCenter = "'" + listCompSC[i].ServiceCenter.Replace("'", "''") + "'";

                        // Remove then Add rewrites both keys, because Dictionary.Add throws on an
                        // existing key. This changes the caller's dictionary, which after the loop
                        // holds the last service center.
                        dictionary.Remove("ServiceCenterList");
                        dictionary.Remove("Company");
                        dictionary.Add("ServiceCenterList", lstServiceCenter);
                        dictionary.Add("Company", CompanyId);

                        List<ServiceCenter> serviceCenterList = new CommonManager().GetServiceCenterList(dictionary);
                        //added condition to check whether duplicate Service center returned
                        if (serviceCenterList != null && serviceCenterList.Count > 0)
                        {
                            // When the lookup returns an entry matching the current row's trimmed
                            // code and company, the first result gets that entry's trimmed code
                            // and description. For results ["X", "SC1 "] and row "SC1", the first
                            // entry becomes "SC1".
                            var duplicateSC = serviceCenterList.Where(m => m.ServCntr.Trim() == listCompSC[i].ServiceCenter.Trim() && m.Company == listCompSC[i].Company).ToList();
                            if (duplicateSC.Count() > 0)
                            {
                                serviceCenterList[0].ServCntr = duplicateSC[0].ServCntr.Trim();
                                serviceCenterList[0].ServCntrDesc = duplicateSC[0].ServCntrDesc.Trim();
                            }
                        }

                        // All results are appended. If two rows return the same center, it appears
                        // twice in the dropdown.
                        lstServiceCenters.AddRange(serviceCenterList);
                    }

                    if (lstServiceCenters.Count() > 0)
                    {
                        // Items are ordered by description and shown as "Desc - (Code)". Selection
                        // compares with the first mapping row's DefaultServiceCenter without
                        // trimming, so trailing spaces prevent a match.
                        foreach (ServiceCenter sc in lstServiceCenters.OrderBy(a => a.ServCntrDesc))
                        {
                            model.ServiceCenters.Add(new SelectListItem { Text = sc.ServCntrDesc + " - (" + sc.ServCntr.ToString() + ")", Value = sc.ServCntr.ToString(), Selected = (listCompSC[0].DefaultServiceCenter == sc.ServCntr) });
                        }
                    }
                }

                return model;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to get the Template attributes based on module,action and type
        /// </summary>   
        /// <param name="dictionary">collection of parameters</param>
        /// <returns>TemplateSetUp objects</returns>
        public TemplateSetUp GetTemplateAttributes(Dictionary<string, string> dictionary)
        {
            try
            {
                TemplateSetUp model = new TemplateSetUp();

                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));

                // FunctId parses through Int16, Type is lowercased, and IsSummarized accepts
                // "true" or "false" in any case. Any other text throws FormatException.
                List<TemplateAttribute> lstTempAttributes = _repoGMR.GetTemplateAttributes((int)Convert.ToInt16(dictionary["FunctId"]), dictionary["Type"].ToLower(), Convert.ToBoolean(dictionary["IsSummarized"]));

                if (lstTempAttributes.Count > 0 && lstTempAttributes != null)
                {
                    foreach (TemplateAttribute attribute in lstTempAttributes)
                    {
                        // TemplateAttributeId is copied along with value and text, unlike in Edit.
                        model.TempAttrib.Add(new TemplateAttribute
                        {
                            TemplateAttributeId = attribute.TemplateAttributeId,
                            AttributeValue = attribute.AttributeValue,
                            AttributeText = attribute.AttributeText
                        });
                    }
                }

                return model;

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to save the Template Set Up 
        /// </summary>   
        /// <returns>Template Set Up object</returns>
        public TemplateSetUp Save(TemplateSetUp tempSetUp)
        {
            try
            {
                TrnNotifTemplateSetup templateSetup = new TrnNotifTemplateSetup();

                // Save has three outcomes the caller must tell apart: a duplicate returns the
                // input with ChkDuplicateRecord set, a successful insert returns the input, and a
                // failed insert returns null.
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(tempSetUp.TenantCode));

                //if user does not select push, pass device id as 0
                if (tempSetUp.Type.ToLower() != "push")
                {
                    // Runs before the duplicate check, so DeviceId distinguishes only push
                    // templates. Two email templates differing only in device count as duplicates.
                    // A null Type throws here.
                    tempSetUp.DeviceId = 0;
                }


                //To check if the template alredy exists for the selected details
                if (_repoGMR.CheckNotifTempExists(tempSetUp.ModuleId, tempSetUp.ActionId, tempSetUp.Company, tempSetUp.ServiceCenter, tempSetUp.IsDefault, tempSetUp.IsSummarized, tempSetUp.LanguageCode, tempSetUp.SendToId, tempSetUp.Type.ToLower(), tempSetUp.DeviceId) != null)
                {
                    // Duplicate path: nothing is written. The dropdowns are re-added onto the
                    // caller's own object with the submitted values selected, so the form can be
                    // shown again as entered.
                    List<MstModule> lstModules = _repoGMR.GetModules().Where(d => d.ModuleId > 0).ToList();

                    if (lstModules != null && lstModules.Count() > 0)
                    {
                        foreach (MstModule mod in lstModules)
                        {


                            tempSetUp.Modules.Add(new SelectListItem { Text = mod.ModuleName, Value = mod.ModuleId.ToString(), Selected = (tempSetUp.ModuleId == mod.ModuleId) });


                        }
                    }


                    List<MstNotifFunctionalPoint> lstActions = _repoGMR.GetActions(tempSetUp.ModuleId).Where(x => x.IsVisible == true).ToList();

                    if (lstActions != null && lstActions.Count() > 0)
                    {
                        foreach (MstNotifFunctionalPoint act in lstActions)
                        {


                            tempSetUp.Actions.Add(new SelectListItem { Text = act.FunctionalPointCode, Value = act.FunctionalPointNo.ToString(), Selected = (tempSetUp.ActionId == act.FunctionalPointNo) });


                        }
                    }


                    List<Company> lstCompany = new List<Company>();
                    List<MstCompanyAndServiceCenterDetail> listCompSC = new List<MstCompanyAndServiceCenterDetail>();


                    string CompanyId = tempSetUp.Company;

                    //Dropdown for companies 
                    lstCompany = _repoGMR.GetCompanyByUser(tempSetUp.UserId, tempSetUp.TenantCode);

                    if (lstCompany != null && lstCompany.Count() > 0)
                    {
                        foreach (Company company in lstCompany)
                        {
                            // If the submitted company is "All", the user's default company is
                            // selected instead, because "All" has no entry in this list. A null
                            // Company throws on ToLower.
                            if (CompanyId.ToLower() == "all")
                            {
                                tempSetUp.Companies.Add(new SelectListItem { Text = company.CompanyId, Value = company.CompanyId.ToString(), Selected = company.DefaultCompany == company.CompanyId});
                            }
                            else
                            {
                                tempSetUp.Companies.Add(new SelectListItem { Text = company.CompanyId, Value = company.CompanyId.ToString(), Selected = tempSetUp.Company == company.CompanyId });
                            }
                        }
                    }


                    List<MstEnumData> lstTypes = _repoEnumData.GetWithFilter(tempSetUp.TenantCode, a => a.IsActive && a.Key == "NotifyBy").OrderBy(a => a.DisplayOrder).ToList();

                    if (lstTypes != null && lstTypes.Count() > 0)
                    {
                        foreach (MstEnumData type in lstTypes)
                        {
                            // The submitted Type is lowercased so it matches the enum Value used
                            // as the item value.
                            tempSetUp.Types.Add(new SelectListItem { Text = type.DisplayValue, Value = type.Value, Selected = (tempSetUp.Type.ToLower() == type.Value) });
                        }

                    }
                    List<MstDeviceType> lstDvTypes = _repoGMR.GetDeviceType();

                    if (lstDvTypes != null && lstDvTypes.Count() > 0)
                    {
                        foreach (MstDeviceType dev in lstDvTypes)
                        {
                            tempSetUp.DeviceTypes.Add(new SelectListItem { Text = dev.DeviceType, Value = dev.DeviceId.ToString(), Selected = (dev.DeviceId == tempSetUp.DeviceId) });
                        }
                    }

                    IEnumerable<MstCulture> lstCulture = _repoGMR.GetCulture();
                    if (lstCulture != null && lstCulture.Count() > 0)
                    {
                        foreach (MstCulture cul in lstCulture)
                        {
                            tempSetUp.Languages.Add(new SelectListItem { Text = cul.CultureDesc + " - " + cul.CultureCode.ToString(), Value = cul.CultureCode.ToString(), Selected = (tempSetUp.LanguageCode == cul.CultureCode) });
                        }
                    }

					List<MstNotifSendTo> lstSendTo = _repoGMR.GetSendToList().Where(x => x.SendToId != (int)AppEnums.NotifSendTo.Admin && x.SendToId != (int)AppEnums.NotifSendTo.Administrator).ToList();

					if (lstSendTo != null && lstSendTo.Count() > 0)
                    {
                        foreach (MstNotifSendTo sndto in lstSendTo)
                        {
                            tempSetUp.SendToList.Add(new SelectListItem { Text = sndto.SendToName, Value = sndto.SendToId.ToString(), Selected = (tempSetUp.SendToId == sndto.SendToId) });
                        }
                    }

                    // Marks the result as a duplicate so the caller can tell it apart from a
                    // successful save, which also returns this object.
                    tempSetUp.ChkDuplicateRecord = true;

                    // The mapping JSON is rebuilt so the redisplayed form has the same data as one
                    // from Add.
                    List<MstFunctionalPointSendToMapping> functionalPointSendToMappings = _repoMapping.Get(tempSetUp.TenantCode).ToList();
                    tempSetUp.FunctionalPointSendToMapping = JsonConvert.SerializeObject(functionalPointSendToMappings);

                    return tempSetUp;
                }
                else
                {
                    // New-record path. ActionId is stored as FunctionalPointNo and LanguageCode as
                    // Culture, which Edit maps back when rebuilding the form.
                    templateSetup = new TrnNotifTemplateSetup();

                    templateSetup.ModuleId = tempSetUp.ModuleId;
                    templateSetup.FunctionalPointNo = tempSetUp.ActionId;
                    templateSetup.IsDefault = tempSetUp.IsDefault;
                    templateSetup.Culture = tempSetUp.LanguageCode;
                    templateSetup.Company = tempSetUp.Company;
                    templateSetup.ServiceCenter = tempSetUp.ServiceCenter;
                    templateSetup.Type = tempSetUp.Type;
                    templateSetup.SendToId = tempSetUp.SendToId;
                    templateSetup.IsSummarized = tempSetUp.IsSummarized;
                    templateSetup.Subject = tempSetUp.Subject;
                    // A missing body is stored as an empty string rather than null.
                    templateSetup.Body = (tempSetUp.TemplateBody == null) ? string.Empty : tempSetUp.TemplateBody;
                    // Creation time and user come from the input; nothing here fills them, so the
                    // caller must set them.
                    templateSetup.CreatedOn = tempSetUp.CreatedOn;
                    templateSetup.CreatedBy = tempSetUp.CreatedBy;
                    templateSetup.IsActive = tempSetUp.IsActive;
                    templateSetup.DeviceId = tempSetUp.DeviceId;

                    // The repository's result replaces the local entity. On success the caller's
                    // object is returned unchanged, so the new row's id is not copied onto it.
                    templateSetup = _repoTemplate.Insert(templateSetup, tempSetUp.TenantCode);

                    if (templateSetup != null)
                    {
                        return tempSetUp;
                    }
                    else
                    {
                        return null;
                    }

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It is used to delete the Template Set Up for service center
        /// </summary>   
        /// <param name="dictionary">Dictionary objects</param>
        public void Delete(Dictionary<string, string> dictionary)
        {
            try
            {
                // Deletion, including how DeleteDate is used, is left to DeleteTemplateSetUp. The
                // id must parse as Int32, and a missing key throws before the repository is
                // called.
                Data.Local.LocalRepository _repoGMR = new Data.Local.LocalRepository(cs.SetContext(dictionary["TenantCode"]));
                _repoGMR.DeleteTemplateSetUp(Convert.ToInt32(dictionary["TemplateSetUpId"]), dictionary["TenantCode"].ToString(), dictionary["DeleteDate"].ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }


        #endregion
    }


}
