/*
 * Reads and maintains master and reference data for one tenant through the shared `_context`.
 * getMenusForMobile switches that context with SetContext, joins the role's authorizations to
 * their role menus, and trims the active app menu list by authorization and by string feature
 * flags. The lookup methods project chosen columns of a master table and return distinct lists.
 * The notification template methods find, soft-delete and update TrnNotifTemplateSetup rows.
 * Methods that never call SetContext read whichever tenant context was set last, so a
 * tenant-switching call must come first; every method rethrows any exception unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Data.Local.Models;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;
using System.Collections;
using eInspectionPlus.Model.Master;
using eInspectionPlus.Model.Common;

namespace eInspectionPlus.Data.Local
{
    public partial class LocalRepository
    {
        /// <summary>
        /// Each feature flag is a string, and only "false" (any case, surrounding spaces ignored)
        /// removes menus; null, empty or any other value leaves them in place.
        /// </summary>
        public List<MstAppMenu> getMenusForMobile(int roleId, string tenantCode,string offlineFeature,string RFIDFeature,string cycleCountFeature,string addEquipmentFeature)
        {
            try
            {
                this.SetContext(tenantCode);
                // Pairs each non-deleted authorization of the role with its role menu, so that the
                // menu code and parent can be read next to the permission bits.
                var roleAuthWithMenus = (from RA in this._context.MstRoleAuthorization
                          join RM in this._context.MstRoleMenu on RA.RoleMenuId equals RM.RoleMenuId
                          select new { RoleAuth = RA, RoleMenu = RM }).
                          Where(a => a.RoleAuth.RoleId == roleId && a.RoleAuth.IsDelete == false).ToList();

                // Flattens each pair into a RoleAuthorization in memory; the menu filters and the
                // cycle-count rule below work on this list.
                var roleAuthorizations = roleAuthWithMenus.Select(x => new RoleAuthorization()
                {
                    RoleAuthorizationId = x.RoleAuth.RoleAuthorizationId,
                    RoleId = x.RoleAuth.RoleId,
                    RoleMenuId = x.RoleAuth.RoleMenuId,
                    RoleMenuCode = x.RoleMenu.RoleMenuCode,
                    RoleMenuDescription = x.RoleMenu.RoleMenuDescription,
                    View = x.RoleAuth.View,
                    New = x.RoleAuth.New,
                    Edit = x.RoleAuth.Edit,
                    Delete = x.RoleAuth.Delete,
                    Authorize = x.RoleAuth.Authorize,
                    ParentId = x.RoleMenu.ParentId
                }).ToList();
                // Starts from all active app menus in SortOrder; the removals below keep that
                // order for the returned list.
                var applstdata = this._context.MstAppMenu.OrderBy(x => x.SortOrder).Where(c => c.IsActive == true).ToList();
                // A menu is kept when at least one of the role's rows for its MenuCode has
                // Authorize set, or when the role has no row for that code at all. For example, a
                // menu whose only row has Authorize false is dropped, while a menu with no row is
                // kept. Both code lists are rebuilt for every menu.
                applstdata = applstdata.Where(c => roleAuthorizations.Where(ra => ra.Authorize).Select(ra => ra.RoleMenuCode).ToList().Contains(c.MenuCode) || !roleAuthorizations.Select(ra => ra.RoleMenuCode).ToList().Contains(c.MenuCode)).ToList();

                // Turning off offline mode removes one menu of type "3" and one of type "4".
                if (!string.IsNullOrEmpty(offlineFeature) && offlineFeature.ToLower().Trim() == "false")
                {
                    // The count is checked first because First throws on an empty sequence; only
                    // the first match is removed, so a second menu of the same type stays.
                    var cntOffline = applstdata.Where(x => x.MenuType == "3").Count();
                    if (cntOffline > 0)
                    {
                        applstdata.Remove(applstdata.Where(x => x.MenuType == "3").First());
                    }
                    var cntAppNotif = applstdata.Where(x => x.MenuType == "4").Count();
                    if (cntAppNotif > 0)
                    {
                        applstdata.Remove(applstdata.Where(x => x.MenuType == "4").First());
                    }
                }

                // Turning off RFID removes the first menu of type "1".
                if (!string.IsNullOrEmpty(RFIDFeature) && RFIDFeature.ToLower().Trim() == "false")
                {
                    var cntRFID = applstdata.Where(x => x.MenuType == "1").Count();
                    if (cntRFID > 0)
                    {
                        applstdata.Remove(applstdata.Where(x => x.MenuType == "1").First());
                    }
                }

                // Turning off add-equipment removes the first menu of type "2".
                if (!string.IsNullOrEmpty(addEquipmentFeature) && addEquipmentFeature.ToLower().Trim() == "false")
                {
                    var cntAddEq = applstdata.Where(x => x.MenuType == "2").Count();
                    if (cntAddEq > 0)
                    {
                        applstdata.Remove(applstdata.Where(x => x.MenuType == "2").First());
                    }
                }
                // The type "8" menu is also dropped when more than one row under the
                // AllowCycleCount or AllowMultipleCycleCount codes has Authorize false. For
                // example, one false row under each code gives 2 > 1, so the menu goes, while a
                // single false row keeps it.
                if ((!string.IsNullOrEmpty(cycleCountFeature) && cycleCountFeature.ToLower().Trim() == "false") || roleAuthorizations.Where(ra => ra.RoleMenuCode == "AllowCycleCount" || ra.RoleMenuCode == "AllowMultipleCycleCount").Where(a => a.Authorize == false).Count() > 1)
                {
                    var cntCcyleCount = applstdata.Where(x => x.MenuType == "8").Count();
                    if (cntCcyleCount > 0)
                    {
                        applstdata.Remove(applstdata.Where(x => x.MenuType == "8").First());
                    }
                }
                // Holds only menus that passed the authorization filter, minus those removed by
                // the flags.
                return applstdata;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<MstEditions> GetEdition()
        {
            try
            {
                // Editions come back ordered by SortOrder.
                return this._context.Set<MstEditions>().OrderBy(x => x.SortOrder).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IEnumerable<MstCulture> GetCulture()
        {
            try
            {
                // Returns every culture row without filtering or ordering.
                return this._context.Set<MstCulture>().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<TemplateAttribute> GetTemplateAttributes(int functPtId, string type, bool isSumarrized)
        {
            try
            {
                // Matches attributes on functional point number, type and summarized flag, and
                // copies only the id, value and text into each TemplateAttribute.
                return _context.Set<MstNotifTemplateAttribute>().Where(m => m.FunctionalPointNo == functPtId && m.Type == type && m.IsSummarized == isSumarrized).Select(m => new TemplateAttribute()
                {
                    TemplateAttributeId = m.TemplateAttributeId,
                    AttributeValue = m.AttributeValue,
                    AttributeText = m.AttributeText
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstModule> GetModules()
        {
            try
            {
                // Only ModuleId and ModuleName are copied before Distinct, so other columns of the
                // new objects are left at their defaults.
                return this._context.Set<MstModule>().Select(m => new MstModule()
                {
                    ModuleId = m.ModuleId,
                    ModuleName = m.ModuleName
                }).Distinct().ToList();

            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstNotifFunctionalPoint> GetActions(short moduleId)
        {
            try
            {
                // Restricts the functional points to the given module and copies seven of their
                // fields.
                return this._context.Set<MstNotifFunctionalPoint>().Where(p => p.ModuleId == moduleId).Select(m => new MstNotifFunctionalPoint()
                {
                    FunctionalPointCode = m.FunctionalPointCode,
                    FunctionalPointNo = m.FunctionalPointNo,
                    FunctionalPointId = m.FunctionalPointId,
                    FunctionalPointDescription = m.FunctionalPointDescription,
                    ErpActivityId = m.ErpActivityId,
                    IsVisible = m.IsVisible,
                    IsAllowForAbsentEqp = m.IsAllowForAbsentEqp
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstDeviceType> GetDeviceType()
        {
            try
            {
                // Copies the device id, type and delete flag; rows marked deleted are returned as
                // well.
                return this._context.Set<MstDeviceType>().Select(m => new MstDeviceType()
                {
                    DeviceId = m.DeviceId,
                    DeviceType = m.DeviceType,
                    IsDelete = m.IsDelete
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstNotificationType> GetNotifType()
        {
            try
            {
                return this._context.Set<MstNotificationType>().Select(m => new MstNotificationType()
                {
                    NotificationCode = m.NotificationCode,
                    NotificationType = m.NotificationType
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstNotifSendTo> GetSendToList()
        {
            try
            {
                return this._context.Set<MstNotifSendTo>().Select(m => new MstNotifSendTo()
                {
                    SendToId = m.SendToId,
                    SendToName = m.SendToName
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Looks up one non-deleted template setup matching every key given; a deviceId of 0 leaves
        /// the device out of the match, so a setup for any device can be returned. Gives null when
        /// nothing matches.
        /// </summary>
        public TrnNotifTemplateSetup CheckNotifTempExists(short moduleId, int funcPtId, string company, string serviceCen, bool isDefault, bool isSummarized, string lang, short sendTo, string type, int deviceId)
        {
            try
            {
                TrnNotifTemplateSetup templateSetup;
                // A nonzero deviceId adds the DeviceId condition; the other nine conditions are
                // the same in both branches.
                if (deviceId != 0)
                {
                    templateSetup = this._context.Set<TrnNotifTemplateSetup>().Where(d => d.IsDelete == false).FirstOrDefault(p => p.ModuleId == moduleId && p.FunctionalPointNo == funcPtId && p.Company == company && p.IsDefault == isDefault && p.IsSummarized == isSummarized
                    && p.ServiceCenter == serviceCen && p.Culture == lang && p.SendToId == sendTo && p.Type == type && p.DeviceId == deviceId);
                }
                else
                {
                    templateSetup = this._context.Set<TrnNotifTemplateSetup>().Where(d => d.IsDelete == false).FirstOrDefault(p => p.ModuleId == moduleId && p.FunctionalPointNo == funcPtId && p.Company == company && p.IsDefault == isDefault && p.IsSummarized == isSummarized
                    && p.ServiceCenter == serviceCen && p.Culture == lang && p.SendToId == sendTo && p.Type == type);
                }
                return templateSetup;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Soft-deletes by setting IsDelete and DeletedDate rather than removing the row, which is
        /// why CheckNotifTempExists filters on IsDelete.
        /// </summary>
        public void DeleteTemplateSetUp(int id, string tenantCode, string deleteDate)
        {
            try
            {
                this.SetContext(tenantCode);
                // Find looks the row up by primary key.
                var templateSetup = this._context.Set<TrnNotifTemplateSetup>().Find(id);
                if (templateSetup != null)
                {
                    templateSetup.IsDelete = true;
                    // Convert.ToDateTime parses with the current culture and throws
                    // FormatException on text it cannot read; a null string gives
                    // DateTime.MinValue.
                    templateSetup.DeletedDate = Convert.ToDateTime(deleteDate);
                }
                // Runs even when no row was found, in which case there are no changes to save.
                this._context.SaveChanges();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Copies subject, body, active flag and modification stamp from the request onto the
        /// stored setup and saves.
        /// </summary>
        public TrnNotifTemplateSetup UpdateTemplateSetUp(TemplateSetUp tempSetUp)
        {
            try
            {
                this.SetContext(tempSetUp.TenantCode);
                TrnNotifTemplateSetup templateSetUp = new TrnNotifTemplateSetup();
                templateSetUp = this._context.TrnNotifTemplateSetup.FirstOrDefault(r => r.TemplateSetupId == tempSetUp.TemplateSetUpId);
                // When the id is not found, nothing is saved and null is returned.
                if (templateSetUp != null)
                {
                    templateSetUp.Subject = tempSetUp.Subject;
                    templateSetUp.Body = tempSetUp.TemplateBody;
                    templateSetUp.IsActive = tempSetUp.IsActive;
                    templateSetUp.ModifiedOn = tempSetUp.ModifiedOn;
                    templateSetUp.ModifiedBy = tempSetUp.ModifiedBy;
                    this._context.SaveChanges();
                }
                return templateSetUp;

            }
            catch (Exception)
            {
                throw;
            }
        }

        public List<MstCountry> GetCountryList()
        {
            try
            {
                // Copies the country id, name and dialing code before Distinct.
                return this._context.Set<MstCountry>().Select(m => new MstCountry()
                {
                    CountryId = m.CountryId,
                    CountryName = m.CountryName,
                    DialingCode = m.DialingCode
                }).Distinct().ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
