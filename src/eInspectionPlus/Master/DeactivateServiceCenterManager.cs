/*
 * Lists the employees mapped to a company's service centers and deactivates those service centers
 * along with the data tied to them, all within the tenant named by the TenantCode entry of the
 * caller's dictionary. GetMappedEmployeeList reads users through a LocalRepository opened on that
 * tenant's context. It trims each user's mappings to the chosen company and service centers, adds
 * service-center descriptions from CommonManager, and lists first the users whose default mapping
 * is still present. DeactivateServiceCenter flags company/service-center details, notification
 * setups with their advanced rows, and template setups as deleted, and marks employee images
 * inactive, all through the injected repositories. In both methods, a ServiceCenter value
 * containing "selectallsc" in any letter case means every service center of the company.
 */
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace eInspectionPlus.Master
{
    public class DeactivateServiceCenterManager
    {
        private GenericRepository<MstUser> _repoUser;
        private GenericRepository<MstCompanyAndServiceCenterDetail> _repoCompanyAndServiceCenterDetail;
        private GenericRepository<MstEmployeeImage> _repoEmployeeImage;
        private GenericRepository<TrnNotifSetup> _repoNotificationSetup;
        private GenericRepository<TrnNotifSetupAdvanced> _repoNotificationSetupAdv;
        private GenericRepository<TrnNotifTemplateSetup> _repoTemplateSetup;
        /// <summary>
        /// Turns a tenant code into a data context for the LocalRepository built in
        /// GetMappedEmployeeList; one instance is created per manager.
        /// </summary>
        eInspectionPlus.Data.Common.ConnectionSetting cs = new eInspectionPlus.Data.Common.ConnectionSetting();
        public DeactivateServiceCenterManager(GenericRepository<MstUser> repoUser,
            GenericRepository<MstCompanyAndServiceCenterDetail> repoCompanyAndServiceCenterDetail, GenericRepository<MstEmployeeImage> repoEmployeeImage,
            GenericRepository<TrnNotifSetup> repoNotificationSetup, GenericRepository<TrnNotifSetupAdvanced> repoNotificationSetupAdv, GenericRepository<TrnNotifTemplateSetup> repoTemplateSetup)
        {
            try
            {
                this._repoUser = repoUser;
                this._repoCompanyAndServiceCenterDetail = repoCompanyAndServiceCenterDetail;
                this._repoEmployeeImage = repoEmployeeImage;
                this._repoNotificationSetup = repoNotificationSetup;
                this._repoNotificationSetupAdv = repoNotificationSetupAdv;
                this._repoTemplateSetup = repoTemplateSetup;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public List<EmployeeSCDetails> GetMappedEmployeeList(Dictionary<string, object> dictionary)
        {
            try
            {
                // val is null when the entry contains "selectallsc" (e.g. "SelectAllSC"), so the
                // repository is not narrowed to one service center; otherwise the entry is passed
                // unchanged.
                string val = Convert.ToString(dictionary["ServiceCenter"]).ToLower().Contains("selectallsc") ? null : Convert.ToString(dictionary["ServiceCenter"]);
                List<string> scMainList = new List<string>();
                List<EmployeeSCDetails> employeeCompSetting = new List<EmployeeSCDetails>();
                employeeCompSetting = new LocalRepository(cs.SetContext(dictionary["TenantCode"].ToString())).GetAllUsersForCompSC(Convert.ToString(dictionary["Company"]), val, Convert.ToString(dictionary["TenantCode"]));
                // Only element 0 is checked. If that user carries a ServiceCenter, the requested
                // value itself becomes the only allowed entry. Otherwise the allowed set is
                // gathered from every user's mappings for the company, e.g. users mapped to SC1
                // and SC2 give [SC1, SC2].
                if (employeeCompSetting != null && employeeCompSetting.Count() > 0 && employeeCompSetting[0].ServiceCenter != null)
                {
                    scMainList.Add(Convert.ToString(dictionary["ServiceCenter"]));
                }
                else
                {
                    foreach (EmployeeSCDetails item in employeeCompSetting)
                    {
                        scMainList.AddRange(item.MappedDetails.Where(a => a.Company == Convert.ToString(dictionary["Company"])).Select(a => a.ServCntr).ToList());
                    }

                }


                // Replaces each user's MappedDetails with only the rows for the requested company
                // whose service center is in scMainList.
                employeeCompSetting.ForEach(a =>
                {
                    a.MappedDetails = a.MappedDetails.Where(b => b.Company == Convert.ToString(dictionary["Company"]) && scMainList.Contains(b.ServCntr)).ToList();
                });
                // Service centers registered for the company in this tenant, joined with commas as
                // input for the quoted list below.
                var scList = string.Join(",", _repoCompanyAndServiceCenterDetail.GetAll(Convert.ToString(dictionary["TenantCode"])).Where(a => a.Company == Convert.ToString(dictionary["Company"])).Select(a => a.ServiceCenter).ToList());
                var filterData = new Dictionary<string, string>();
                filterData.Add("TenantCode", Convert.ToString(dictionary["TenantCode"]));
                filterData.Add("Company", Convert.ToString(dictionary["Company"]));
                // Wraps each code in single quotes, e.g. "SC1,SC2" becomes "'SC1','SC2'"; with no
                // registered rows the value is "''".
                filterData.Add("ServiceCenterList", "'" + scList.Replace(",", "','") + "'");
                CommonManager cm = new CommonManager();
                var erpSC = cm.GetServiceCenterList(filterData);

                employeeCompSetting.ForEach(a =>
                {
                    a.MappedDetails.ForEach(m =>
                    {
                        // Matches on ServCntr; a service center absent from erpSC gets a null
                        // description, and if several rows match, the first one is used.
                        m.ServCntrDesc = erpSC.Where(x => x.ServCntr == m.ServCntr).Select(x => x.ServCntrDesc).FirstOrDefault();
                    });
                });
                var filterEmp = new List<EmployeeSCDetails>();
                // The two AddRange calls split users on whether any remaining mapping equals their
                // own default company and default service center. The two tests are exact
                // opposites, so each user appears once, matching users come first, and input order
                // is kept within each group. E.g. B (default filtered out) then A (default kept)
                // come back as A, B.
                filterEmp.AddRange(employeeCompSetting.Where(a => (a.MappedDetails.Where(x => x.DefaultCompany == x.Company && x.DefaultServiceCenter == x.ServCntr).FirstOrDefault() != null && (a.MappedDetails.Where(x => x.DefaultCompany == x.Company && x.DefaultServiceCenter == x.ServCntr).Count()) > 0)));
                filterEmp.AddRange(employeeCompSetting.Where(a => (a.MappedDetails.Where(x => x.DefaultCompany == x.Company && x.DefaultServiceCenter == x.ServCntr).FirstOrDefault() == null || (a.MappedDetails.Where(x => x.DefaultCompany == x.Company && x.DefaultServiceCenter == x.ServCntr).Count()) == 0)));
                return filterEmp;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public int DeactivateServiceCenter(Dictionary<string, object> dictionary)
        {
            try
            {
                var company = Convert.ToString(dictionary["Company"]);
                // With "selectallsc": an empty FailedServiceCenters gives null, meaning every
                // service center; otherwise SuccessServiceCenters is used, e.g. Failed "SC3" and
                // Success "SC1,SC2" limit the work to SC1 and SC2. Any other value is used as
                // given.
                var serviceCenter = Convert.ToString(dictionary["ServiceCenter"]).ToLower().Contains("selectallsc") ? string.IsNullOrEmpty(Convert.ToString(dictionary["FailedServiceCenters"])) ? null : Convert.ToString(dictionary["SuccessServiceCenters"]) : Convert.ToString(dictionary["ServiceCenter"]);
                List<string> scList = new List<string>();
                if (!string.IsNullOrEmpty(serviceCenter))
                {
                    // Splits on commas without trimming, so "SC1, SC2" yields " SC2", which
                    // matches no service center.
                    scList = serviceCenter.Split(",").ToList();
                }
                int row = 0;
                // With an empty Company, nothing is changed and 0 is returned.
                if (!string.IsNullOrEmpty(company))
                {
                    // A null serviceCenter drops the service-center condition, so every undeleted
                    // detail of the company is selected.
                    List<MstCompanyAndServiceCenterDetail> existingCompSC = _repoCompanyAndServiceCenterDetail.GetWithFilter(Convert.ToString(dictionary["TenantCode"]), a => a.IsDelete == false && a.Company == company && (serviceCenter != null ? scList.Contains(a.ServiceCenter) : true)).ToList();
                    if (existingCompSC != null)
                    {
                        existingCompSC.ForEach(a => { a.IsDelete = true; });
                        _repoCompanyAndServiceCenterDetail.UpdateRange(existingCompSC, Convert.ToString(dictionary["TenantCode"]));
                        // row counts the record groups handled (details, images, setups,
                        // templates) rather than rows written, so it tops out at 4.
                        row = row + 1;
                    }
                    // The initial c => true is overwritten by the built predicate; the
                    // service-center clause is added only when a selection exists, as for the
                    // other tables below.
                    Expression<Func<MstEmployeeImage, bool>> predicateEmpImage = c => true;
                    var predicateBuilderEmp = PredicateBuilder.True<MstEmployeeImage>();
                    predicateBuilderEmp = predicateBuilderEmp.And(d => d.IsActive == true);
                    predicateBuilderEmp = predicateBuilderEmp.And(d => d.Company == company);
                    if (!string.IsNullOrEmpty(serviceCenter))
                    {
                        predicateBuilderEmp = predicateBuilderEmp.And(d => scList.Contains(d.ServiceCenter));
                    }
                    predicateEmpImage = predicateBuilderEmp;
                    List<MstEmployeeImage> employeeImages = _repoEmployeeImage.GetWithFilter(Convert.ToString(dictionary["TenantCode"]), predicateEmpImage).ToList();
                    if (employeeImages != null)
                    {
                        employeeImages.ForEach(a => { a.IsActive = false; });
                        _repoEmployeeImage.UpdateRange(employeeImages, Convert.ToString(dictionary["TenantCode"]));
                        row = row + 1;
                    }
                    Expression<Func<TrnNotifSetup, bool>> predicate = c => true;
                    var predicateBuilder = PredicateBuilder.True<TrnNotifSetup>();
                    predicateBuilder = predicateBuilder.And(d => d.IsDelete == false);
                    predicateBuilder = predicateBuilder.And(d => d.Company == company);
                    if (!string.IsNullOrEmpty(serviceCenter))
                    {
                        predicateBuilder = predicateBuilder.And(d => scList.Contains(d.ServiceCenter));
                    }
                    predicate = predicateBuilder;
                    List<TrnNotifSetup> notificationSetups = _repoNotificationSetup.GetWithFilter(Convert.ToString(dictionary["TenantCode"]), predicate).ToList();
                    if (notificationSetups != null)
                    {
                        notificationSetups.ForEach(a => { a.IsDelete = true; });
                        var data = _repoNotificationSetup.UpdateRange(notificationSetups, Convert.ToString(dictionary["TenantCode"]));
                        // Advanced rows are matched by the NotifSetupId values of the setups
                        // returned from UpdateRange. All advanced rows for the tenant are loaded
                        // and then filtered in memory.
                        var idList = data.Select(b => b.NotifSetupId).ToList().Distinct();
                        var advNotify = _repoNotificationSetupAdv.GetAll(Convert.ToString(dictionary["TenantCode"])).ToList().Where(d => idList.Contains(d.NotifSetupId) && d.IsDelete == false).ToList();
                        if (advNotify != null && advNotify.Count() > 0)
                        {
                            advNotify.ForEach(a => { a.IsDelete = true; });
                            _repoNotificationSetupAdv.UpdateRange(advNotify, Convert.ToString(dictionary["TenantCode"]));
                        }
                        // The advanced rows add nothing to row; this step counts once whether or
                        // not any advanced rows were found.
                        row = row + 1;
                    }
                    Expression<Func<TrnNotifTemplateSetup, bool>> predicateTemp = c => true;
                    var predicateBuilderTemp = PredicateBuilder.True<TrnNotifTemplateSetup>();
                    predicateBuilderTemp = predicateBuilderTemp.And(d => d.IsDelete == false);
                    predicateBuilderTemp = predicateBuilderTemp.And(d => d.Company == company);
                    if (!string.IsNullOrEmpty(serviceCenter))
                    {
                        predicateBuilderTemp = predicateBuilderTemp.And(d => scList.Contains(d.ServiceCenter));
                    }
                    predicateTemp = predicateBuilderTemp;
                    // Template setups use the same company and service-center conditions as the
                    // notification setups, but are soft-deleted on their own.
                    List<TrnNotifTemplateSetup> notificationSetupTemplate = _repoTemplateSetup.GetWithFilter(Convert.ToString(dictionary["TenantCode"]), predicateTemp).ToList();
                    if (notificationSetupTemplate != null)
                    {
                        notificationSetupTemplate.ForEach(a => { a.IsDelete = true; });
                        _repoTemplateSetup.UpdateRange(notificationSetupTemplate, Convert.ToString(dictionary["TenantCode"]));
                        row = row + 1;
                    }
                }
                // Callers get 0 when Company was empty, otherwise the number of groups counted
                // above.
                return row;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }

}
