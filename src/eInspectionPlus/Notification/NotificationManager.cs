/*
 * Builds and dispatches notifications for inspection form transactions, user account events and
 * processing errors, over email, SMS and mobile push. Each path loads the tenant's notification
 * setups for a functional point and module, prefers the entry for the exact company and service
 * center, and otherwise falls back to the entry whose company and service center read "all". It
 * then walks that setup's advanced per-recipient rows and picks one template per channel.
 * FillMailContent or FillSubjectBodyUser fills the template text. The result is queued through
 * SaveNotifOnStagging, mailed directly, or pushed to iOS or Android. ResendEmail fetches report
 * links from the eForms service and reruns SendNotifications in email-only mode.
 */
using eInspectionPlus.Master;
using eInspectionPlus.Common;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.ERP;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Application;
using eInspectionPlus.Model.Common;
using eInspectionPlus.Model.Master;
using Google.Apis.Auth.OAuth2;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;

namespace eInspectionPlus.Notification
{
    /// <summary>
    /// Apart from the cs field and the two injected repositories, methods keep nothing between
    /// calls. The tenant is chosen on each call through the tenantCode argument, which is passed to
    /// the repository, the database helper and the configuration lookups.
    /// </summary>
    public class NotificationManager
    {

        /// <summary>
        /// Connection helper whose SetContext(tenantCode) result is handed to every LocalRepository
        /// created in this class, so each call works against the context of the tenant it names.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();

        /// <summary>
        /// Only SendNotifications reads these repositories: _repoFormsTrans persists the submitted
        /// flags and _repoUser loads the modifying user. Both must be set before that method, or
        /// ResendEmail which calls it, can run.
        /// </summary>
        GenericRepository<TrnFormsTransaction> _repoFormsTrans;
        GenericRepository<MstUser> _repoUser;

        /// <summary>
        /// Leaves both repositories null. Such an instance can serve every method except
        /// SendNotifications and ResendEmail, because only those two reach _repoFormsTrans and
        /// _repoUser.
        /// </summary>
        public NotificationManager() { }
       

        /// <summary>
        /// Injects the two repositories that SendNotifications needs to update the transaction and
        /// fetch the user who modified it.
        /// </summary>
        public NotificationManager(GenericRepository<TrnFormsTransaction> repoFormsTrans
            , GenericRepository<MstUser> repoUser)
        {
            _repoFormsTrans = repoFormsTrans;
            _repoUser = repoUser;
        }

        /// <summary>
        /// Returns every notification setup for one functional point and module from the tenant's
        /// local store. Callers then narrow the list by company and service center themselves, so
        /// the order returned here decides which setup wins when several match.
        /// </summary>
        public List<TrnNotifSetup> GetNotifSetupByFP(string tenantCode, int fuctionalPointNo, short moduleId)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.GetNotifSetup(fuctionalPointNo, moduleId);
            }
            catch (Exception ex)
            {
                // The bare throw rethrows with the original stack trace, so the caller sees the
                // repository's own exception. The same catch-and-rethrow shape recurs in most
                // methods below and does not change any result.
                throw;
            }
        }

        /// <summary>
        /// Loads the advanced rows of one setup. From their use below, each row carries a recipient
        /// kind (SendToId) and, per channel, a non-empty Email, Sms or Push value that switches the
        /// channel on, a summarized flag and an optional schedule time.
        /// </summary>
        public List<TrnNotifSetupAdvanced> GetNotifSetupAdvByFP(string tenantCode, int notifSetupId)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.GetNotifSetupAdv(notifSetupId);
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Loads all message templates for a functional point and module. Callers filter them by
        /// type (email, sms, push), recipient kind, summarized flag and company or service center.
        /// Two of the three callers also filter by culture.
        /// </summary>
        public List<TrnNotifTemplateSetup> GetNotifTemplateSetupByFP(string tenantCode, int fuctionalPointNo, short moduleId)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                return localRepository.GetNotifTemplateSetupByFP(fuctionalPointNo, moduleId);
            }
            catch (Exception ex)
            {
                throw;
            }
        }



        /// <summary>
        /// Marks the transaction as submitted, then queues or sends every configured notification
        /// for it and returns a string of bracketed status markers. notifOnly limits the channels:
        /// 0 means all, 1 email only, 2 SMS only, 3 push only. IDMEnable chooses between the
        /// IDMPush and BHLPush localization used for the SourceControl placeholder. For example, a
        /// transaction whose email template is missing returns
        /// "[EmailTemplateSetupMissing][Success]".
        /// </summary>
        public string SendNotifications(string transactionId, List<ReportUrl> reportLink, string tenantCode, int notifOnly = 0,string? IDMEnable = "true")
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                TrnFormsTransaction trnForms = localRepository.GetFormsTransaction(transactionId);

                var localmanager = new LocalizationCommonManager();
                var errormsg = "";


                // Everything below, including the update, runs only when the transaction exists.
                // An unknown transactionId leaves errormsg empty, so the method returns an empty
                // string and changes nothing.
                if (trnForms != null)
                {

                    // The flags are set and saved before any message is built, so the transaction
                    // is stored as submitted even if a later step throws. The entity returned by
                    // Update replaces trnForms for the rest of the method.
                    trnForms.IsSubmited = true;
                    trnForms.IsDocumentUploaded = true;
                    trnForms = _repoFormsTrans.Update(trnForms, trnForms.eInspectionId, tenantCode);

                    // Snapshot of the transaction that serves as template input. ActivityName is
                    // left unset here and filled in further down from the action list.
                    TransactionDetails transactionDetails = getTransactionObject(trnForms);
                    List<TrnNotifSetup> allNotifSetups = GetNotifSetupByFP(tenantCode, trnForms.ActivityNo, Convert.ToInt16(Common.AppEnums.Module.Equipment));
                    List<TrnNotifSetup> notifSetup = new List<TrnNotifSetup>();
                    // The first step matches Company and ServiceCenter exactly and
                    // case-sensitively, and runs only when the transaction has both values. For
                    // example, a transaction for company C1 with no C1 setup ends with an empty
                    // list and falls to the next step.
                    if (!String.IsNullOrEmpty(trnForms.Company) && !String.IsNullOrEmpty(trnForms.ServiceCenter) && allNotifSetups.Count() > 0)
                    {
                        notifSetup = allNotifSetups.Where(a => a.Company == trnForms.Company && a.ServiceCenter == trnForms.ServiceCenter).ToList();
                    }
                    if (notifSetup == null || notifSetup.Count() < 1)
                    {
                        if (allNotifSetups.Count() > 0)
                        {
                            // The fallback takes the setups whose Company and ServiceCenter both
                            // read "all" after trimming, in any case. Company must be non-null on
                            // every setup in the list, because it is trimmed before it is
                            // compared.
                            notifSetup = allNotifSetups.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").ToList();
                        }
                    }
                    MstUser mstUser = new MstUser();
                    // The user who last modified the transaction receives user-targeted messages
                    // and supplies the culture, time zone and device details. ModifiedBy must
                    // convert to an integer id.
                    mstUser = _repoUser.GetbyId(Convert.ToInt32(trnForms.ModifiedBy), tenantCode);
                    var localizationMgr = new LocalizationManager();
                    string pushntflocalization = string.Empty;
                    // Convert.ToBoolean accepts "true" or "false" in any case and maps a null
                    // string to false. Any other text throws, which aborts the whole call after
                    // the transaction update has already been saved.
                    if (Convert.ToBoolean(IDMEnable))
                    { 
                        // The culture is trimmed for this localization lookup but compared
                        // untrimmed when templates are matched below, so the stored user culture
                        // and the template cultures must be spelled identically.
                        pushntflocalization = localizationMgr.GetLocalizationForKey("IDMPush", mstUser.Culture.Trim(), tenantCode);
                    }
                    else
                    {
                        pushntflocalization = localizationMgr.GetLocalizationForKey("BHLPush", mstUser.Culture.Trim(), tenantCode);
                    }
                    // Without any matching setup, all channels are skipped and only
                    // [NotifSetupMissing] is added before the final [Success].
                    if (notifSetup != null && notifSetup.Count() > 0)
                    {
                        // Tenant configuration for the modifying user, read below by trimmed key.
                        // Each key read with SingleOrDefault must occur once: a duplicate throws,
                        // and a missing key leaves .Value read on null, because the ! only
                        // silences the compiler.
                        List<MstApplicationConfiguration> mstAppConfig = localRepository.GetAllAppConfigDetails(tenantCode, trnForms.ModifiedBy);

                        // Copies the needed fields of the first matching setup. When several
                        // setups match, only the first in repository order is used, and the others
                        // are ignored.
                        TrnNotifSetup trnNotifSetup = new TrnNotifSetup();
                        trnNotifSetup.NotifSetupId = notifSetup.FirstOrDefault().NotifSetupId;
                        trnNotifSetup.IsDefault = notifSetup.FirstOrDefault().IsDefault;
                        trnNotifSetup.CountryCode = notifSetup.FirstOrDefault().CountryCode;
                        trnNotifSetup.EmailGenTo = notifSetup.FirstOrDefault().EmailGenTo;
                        trnNotifSetup.EmailGenCc = notifSetup.FirstOrDefault().EmailGenCc;
                        trnNotifSetup.SmsgenTo = notifSetup.FirstOrDefault().SmsgenTo;
                        trnNotifSetup.SmsgenCc = notifSetup.FirstOrDefault().SmsgenCc;

                        List<TrnNotifSetupAdvanced> notifSetupAdv = GetNotifSetupAdvByFP(tenantCode, trnNotifSetup.NotifSetupId);
                        // When the setup has no advanced rows nothing is sent and no marker is
                        // added, so the result is just "[Success]".
                        if (notifSetupAdv != null && notifSetupAdv.Count() > 0)
                        {
                            // Templates, actions, equipment, customer, vendors and the country
                            // code are loaded once here and shared by every advanced row in the
                            // loop below.
                            List<TrnNotifTemplateSetup> notifTemplSetup = GetNotifTemplateSetupByFP(tenantCode, trnForms.ActivityNo, Convert.ToInt16(Common.AppEnums.Module.Equipment));
                            var actions = localRepository.GetActions(Convert.ToInt16(Common.AppEnums.Module.Equipment));
                            // ActivityName becomes the description of the functional point whose
                            // number equals the transaction's ActivityNo, or null when no action
                            // matches, in which case the activity placeholders are removed.
                            transactionDetails.ActivityName = actions.Where(a => a.FunctionalPointNo == trnForms.ActivityNo).Select(a => a.FunctionalPointDescription).FirstOrDefault();

                            EquipmentDetails equipmentdetails = new EquipmentDetails();


                            // Equipment is looked up by unit number when one is present, otherwise
                            // by serial number. With neither, the new empty EquipmentDetails stays
                            // in place, and equipment placeholders receive whatever defaults it
                            // holds.
                            if(String.IsNullOrEmpty(trnForms.UnitNo))
                            {
                                if (!String.IsNullOrEmpty(trnForms.SerialNo))
                                {
                                    equipmentdetails = getEquipmentBySerial(trnForms.SerialNo, trnForms.Company, tenantCode);
                                }
                            }
                            else
                            {
                                equipmentdetails = getEquipmentByUnit(trnForms.UnitNo, trnForms.Company, tenantCode);
                            }

                            // customrtcontact stays null when the transaction has no customer or
                            // the lookup finds no row. Later code reaches it only through ?. or
                            // the null check inside FillMailContent.
                            CustomerContact customrtcontact = null;
                            if (!String.IsNullOrEmpty(trnForms.CustomerId))
                            {
                                customrtcontact = getCustomerContact(trnForms.CustomerId, trnForms.Company, tenantCode);
                            }
                            List<MstVendorMapping> appVendors = new List<MstVendorMapping>();
                            // Vendor mappings tie a device type such as emailvendor, smsvendor,
                            // applepushvendor or androidpushvendor to a vendor name. Email and SMS
                            // store that name with the staged message, and push uses it to decide
                            // whether to send.
                            appVendors = localRepository.GetAllVendors();


                            // Get Country Codes
                            string countryCodeTemp = localRepository.GetCountryCodeById(Convert.ToInt32(trnNotifSetup.CountryCode));
                            // A code without a hyphen gets a leading plus, so "44" becomes "+44",
                            // while a value containing "-" is used unchanged. The result is
                            // prefixed to the general SMS numbers.
                            if (!countryCodeTemp.Contains("-"))
                            {
                                countryCodeTemp = "+" + countryCodeTemp;
                            }


                            // Each advanced row is handled separately for every channel, so one
                            // row can yield an email, an SMS and a push. Missing-template markers
                            // can repeat, once for each row and channel that finds no template.
                            foreach (TrnNotifSetupAdvanced notifAdv in notifSetupAdv)
                            {
                                if (!String.IsNullOrEmpty(notifAdv.Email))
                                {
                                    // Email runs when notifOnly is 0 or 1 and the row's Email
                                    // value is non-empty.
                                    if (notifOnly == 0 || notifOnly == 1)
                                    {
                                        TrnNotifTemplateSetup notifTemplateSetupEmail = null;
                                        if (!String.IsNullOrEmpty(trnForms.Company) && !String.IsNullOrEmpty(trnForms.ServiceCenter) && notifTemplSetup.Count() > 0)
                                        {
                                            // The exact company and service center match is tried
                                            // first. It also requires type email, the row's
                                            // recipient kind, the row's email summarized flag and
                                            // the user's culture; the fallback below uses the same
                                            // filters with the all/all entry.
                                            notifTemplateSetupEmail = notifTemplSetup.Where(a => a.Company == trnForms.Company && a.ServiceCenter == trnForms.ServiceCenter && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && (a.Culture == mstUser.Culture)).FirstOrDefault();
                                        }
                                        if (notifTemplateSetupEmail == null && notifTemplSetup.Count() > 0)
                                        {
                                            notifTemplateSetupEmail = notifTemplSetup.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all" && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && a.Culture == mstUser.Culture).FirstOrDefault();
                                        }
                                        // When neither lookup finds a template,
                                        // [EmailTemplateSetupMissing] is added for this row. The
                                        // row's SMS and push handling still go ahead.
                                        if (notifTemplateSetupEmail != null)
                                        {

                                            // notifAppName is the value stored as the
                                            // NotificationType of the staged record: "mail" here
                                            // and "sms" in the SMS branch.
                                            string notifAppName = "mail";
                                            // Exactly one mapping must exist for this device type,
                                            // because SingleOrDefault throws on duplicates. The
                                            // stored DeviceType is trimmed and lowercased before
                                            // the comparison.
                                            string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "emailvendor".ToLower())!.Vendor;

                                            string notifDateQueued = null;
                                            // SendReportAs decides how reports travel. "link",
                                            // trimmed and in any case, puts gallery links into the
                                            // body; any other value downloads each file to
                                            // ReportsPath and lists the local paths as
                                            // attachments.
                                            string sendReportAs = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendReportAs")!.Value;

                                            string mailreport = "";
                                            string attachedreport = "";
                                            string attachment = null;

                                            if (sendReportAs.Trim().ToLower() == "link")
                                            {
                                                if (reportLink.Count > 0)
                                                {
                                                    // With two reports g1/f1 and g2/f2, mailreport
                                                    // becomes "</br> <a href='g1'>f1</a></br></br> <a
                                                    // href='g2'>f2</a>". The extra break is added
                                                    // between entries, never after the last one.
                                                    for (int i = 0; i < reportLink.Count; i++)
                                                    {
                                                        mailreport += "</br> <a href='" + reportLink[i].galleryURL + "'>" + reportLink[i].filename + "</a>";
                                                        if (reportLink.Count > 1 && i < (reportLink.Count - 1))
                                                        {
                                                            mailreport += "</br>";
                                                        }
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                if (reportLink.Count > 0)
                                                {
                                                    for (int i = 0; i < reportLink.Count; i++)
                                                    {
                                                        // Download the file and saveit into our server
                                                        var destination = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ReportsPath")!.Value + "/" + reportLink[i].filename;
                                                        // Each report is downloaded from its fileurl to
                                                        // ReportsPath + "/" + filename before the email is
                                                        // staged, so the attachment paths point at files
                                                        // that already exist at those locations.
                                                        DirectoryFileManager fileManager = new DirectoryFileManager
                                                        {
                                                            _httpUrl = reportLink[i].fileurl,
                                                            _filePath = destination
                                                        };
                                                        fileManager.DownloadFile();

                                                        // attachment starts as null, which string
                                                        // concatenation treats as empty. With two reports it
                                                        // becomes "dir/f1,dir/f2", the same comma-separated
                                                        // form the staging call receives.
                                                        attachment += destination;

                                                        if (reportLink.Count > 1 && i < (reportLink.Count - 1))
                                                        {
                                                            attachment += ",";
                                                        }


                                                        // attachedreport collects the same gallery links
                                                        // that link mode would produce, so the staged
                                                        // EmailBodyWithLink can still show links when the
                                                        // files go out as attachments.
                                                        attachedreport += "</br> <a href='" + reportLink[i].galleryURL + "'>" + reportLink[i].filename + "</a>";
                                                        if (reportLink.Count > 1 && i < (reportLink.Count - 1))
                                                        {
                                                            attachedreport += "</br>";
                                                        }
                                                    }
                                                }
                                            }

                                            // The subject template is trimmed and its CR and LF
                                            // characters become spaces before filling. It receives
                                            // no transaction id or report text, so report
                                            // placeholders in a subject are removed.
                                            string subject = FillMailContent(notifTemplateSetupEmail.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), transactionDetails, equipmentdetails, mstUser, customrtcontact, "", "", "");
                                            // Two bodies are produced. EmailBodyWithLink uses
                                            // attachedreport, which is filled only in attachment
                                            // mode; notifBody uses mailreport, which is filled
                                            // only in link mode. In either mode one of the two has
                                            // its report placeholder replaced by an empty string.
                                            string EmailBodyWithLink = FillMailContent(notifTemplateSetupEmail.Body, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, attachedreport, "");
                                            string notifBody = FillMailContent(notifTemplateSetupEmail.Body, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, mailreport, "");
                                            // Only notifBody is trimmed; EmailBodyWithLink is
                                            // staged with the whitespace of the template intact.
                                            notifBody = notifBody.Trim();

                                            string notifTo = "";
                                            // User rows go to the modifying user's address, and
                                            // Customer rows go to the customer contact's address,
                                            // which is null when there is no contact. Other
                                            // recipient kinds start with no address.
                                            if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                            {
                                                notifTo = mstUser.Email;
                                            }
                                            else if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.Customer))
                                            {
                                                notifTo = customrtcontact?.EmailId;
                                            }

                                            if (!String.IsNullOrEmpty(trnNotifSetup.EmailGenTo))
                                            {
                                                // The general To list is added after a comma only
                                                // when an address is already present. For example,
                                                // "u1" and "g1;g2" give "u1,g1;g2", which becomes
                                                // "u1,g1,g2" once semicolons are replaced at the
                                                // staging call.
                                                notifTo += string.IsNullOrEmpty(notifTo) ? trnNotifSetup.EmailGenTo : "," + trnNotifSetup.EmailGenTo;
                                            }

                                            string notifCC = "";
                                            if (!String.IsNullOrEmpty(trnNotifSetup.EmailGenCc))
                                            {
                                                notifCC = trnNotifSetup.EmailGenCc;
                                            }
                                            // AdminEmailId is passed as the notifFrom argument of
                                            // the staging call. This Where/FirstOrDefault lookup
                                            // compares the key untrimmed, so the stored key must
                                            // have exactly this spelling.
                                            string notifAdminEmailId = mstAppConfig.Where(x => x.Key == "AdminEmailId")!.FirstOrDefault().Value;
                                            // Email is staged as HTML, while SMS below is staged
                                            // with isHTML false.
                                            bool isHTML = true;

                                            string persistScheduledTime = null;
                                            // time set through UI is already converted on UI as per timezone, only need to be converted on UTC for persist
                                            if (!String.IsNullOrEmpty(notifAdv.EmailTime))
                                            {
                                                // The schedule time is parsed and then cut to the
                                                // minute by formatting and reparsing, so 09:30:45
                                                // becomes 09:30. It is then converted to UTC with
                                                // the user's time zone and kept as text, which
                                                // SaveNotifOnStagging turns back into a DateTime. An
                                                // empty EmailTime leaves the schedule parameter out.
                                                DateTime scheduleDateTimeModified = DateTime.Parse(notifAdv.EmailTime);
                                                scheduleDateTimeModified = Convert.ToDateTime((scheduleDateTimeModified.ToString("yyyy-MM-dd HH:mm")));
                                                persistScheduledTime = TimeZones.GetUtcTime(scheduleDateTimeModified, mstUser.TimeZone).ToString();
                                            }

                                            // EmailPriority must hold an integer string;
                                            // Convert.ToInt32 throws on anything else and aborts
                                            // the remaining rows.
                                            int priorityInt = Convert.ToInt32(mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "EmailPriority")!.Value);


                                            string otherData = null; // "Other Data that needs to be inserted";

                                            // The application name is stored with every staged
                                            // record so that records from different applications
                                            // can be told apart in the shared table.
                                            string appName = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ApplicationName")!.Value;

                                            // Email is staged only when SendDataByStagging is
                                            // exactly "true" (case-sensitive) and at least one
                                            // recipient exists. In any other case this channel
                                            // does nothing and adds no marker.
                                            if (mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging")!.Value == "true" && !string.IsNullOrEmpty(notifTo))
                                            {
                                                // Semicolons in the To and Cc lists become commas,
                                                // so the staged lists use a single separator. The
                                                // transaction id and the alternative body go along
                                                // for later lookup.
                                                SaveNotifOnStagging(notifAppName, notifVendor, notifDateQueued, subject, notifBody, notifTo.Replace(";", ","), notifCC.Replace(";", ","), notifAdminEmailId, attachment, isHTML, persistScheduledTime, priorityInt, otherData, appName, tenantCode, transactionId, EmailBodyWithLink);
                                            }
                                        }
                                        else
                                        {
                                            errormsg += "[EmailTemplateSetupMissing]";
                                        }
                                    }
                                }

                                //  SMS
                                if (!String.IsNullOrEmpty(notifAdv.Sms))
                                {
                                    // SMS runs when notifOnly is 0 or 2 and the row's Sms value is
                                    // non-empty.
                                    if (notifOnly == 0 || notifOnly == 2)
                                    {
                                        TrnNotifTemplateSetup notifTemplateSetupSMS = null;
                                        if (!String.IsNullOrEmpty(trnForms.Company) && !String.IsNullOrEmpty(trnForms.ServiceCenter) && notifTemplSetup.Count() > 0)
                                        {
                                            // SMS templates are matched the same way as email
                                            // templates, with type sms and the row's SMS
                                            // summarized flag, and they fall back to the all/all
                                            // entry.
                                            notifTemplateSetupSMS = notifTemplSetup.Where(a => a.Company == trnForms.Company && a.ServiceCenter == trnForms.ServiceCenter && a.Type.ToLower() == "sms" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.SmsisSum && a.Culture == mstUser.Culture).FirstOrDefault();
                                        }
                                        if (notifTemplateSetupSMS == null && notifTemplSetup.Count() > 0)
                                        {
                                            notifTemplateSetupSMS = notifTemplSetup.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all" && a.Type.ToLower() == "sms" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.SmsisSum && a.Culture == mstUser.Culture).FirstOrDefault();
                                        }
                                        if (notifTemplateSetupSMS != null)
                                        {

                                            string notifAppName = "sms";
                                            // The SMS vendor comes from the single smsvendor
                                            // mapping and is stored with the staged record.
                                            string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "smsvendor".ToLower())!.Vendor;

                                            string notifDateQueued = null;
                                            // The SMS subject and body get the transaction id but
                                            // no report text, so <%ReportLink%> and <%URL%>
                                            // placeholders are removed. Report links for SMS
                                            // travel in otherData instead.
                                            string subject = FillMailContent(notifTemplateSetupSMS.Subject, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId);

                                            string body = FillMailContent(notifTemplateSetupSMS.Body, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId);
                                            body = body.Trim();


                                            // The filled SMS text is reduced to plain text.
                                            // HtmlAgilityPack's InnerText drops every tag, and any
                                            // &nbsp; entity left in the text becomes a space.
                                            HtmlAgilityPack.HtmlDocument htmlDoc = new HtmlAgilityPack.HtmlDocument();
                                            htmlDoc.LoadHtml(body);
                                            body = htmlDoc.DocumentNode.InnerText.Replace("&nbsp;", " ");


                                            string notifTo = "";
                                            if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                            {
                                                // User rows get no SMS number of their own. Only
                                                // Customer rows add the contact's cell number, and
                                                // the general numbers below are appended in both
                                                // cases.
                                                notifTo = "";
                                            }
                                            else if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.Customer))
                                            {
                                                notifTo = customrtcontact?.CellNumber;
                                            }

                                            if (!String.IsNullOrEmpty(trnNotifSetup.SmsgenTo))
                                            {
                                                if (!String.IsNullOrEmpty(notifTo))
                                                {
                                                    // Both the general To and the general Cc numbers go
                                                    // into notifTo, each prefixed with the country code,
                                                    // while notifCC stays null. For example, cell "123",
                                                    // code "+44", To "700" and Cc "800" give
                                                    // "123,+44700,+44800".
                                                    notifTo += "," + countryCodeTemp + trnNotifSetup.SmsgenTo;
                                                }
                                                else
                                                {
                                                    notifTo = countryCodeTemp + trnNotifSetup.SmsgenTo;
                                                }
                                            }

                                            string notifCC = null;
                                            if (!String.IsNullOrEmpty(trnNotifSetup.SmsgenCc))
                                            {
                                                if (!String.IsNullOrEmpty(notifTo))
                                                {
                                                    notifTo += "," + countryCodeTemp + trnNotifSetup.SmsgenCc;
                                                }
                                                else
                                                {
                                                    notifTo = countryCodeTemp + trnNotifSetup.SmsgenCc;
                                                }
                                            }
                                            // An SMS record has no sender and no attachments; the
                                            // vendor works with the recipient list alone.
                                            string notifFrom = "";
                                            string attachments = null;
                                            bool isHTML = false;

                                            string persistScheduledTime = null;
                                            // time set through UI is already converted on UI as per timezone, only need to be converted on UTC for persist
                                            if (!String.IsNullOrEmpty(notifAdv.Smstime))
                                            {
                                                DateTime scheduleDateTimeModified = DateTime.Parse(notifAdv.Smstime);
                                                scheduleDateTimeModified = Convert.ToDateTime((scheduleDateTimeModified.ToString("yyyy-MM-dd HH:mm")));
                                                // The SMS schedule time follows the same
                                                // minute-truncation and UTC conversion as the email
                                                // time, using Smstime and the user's time zone.
                                                persistScheduledTime = TimeZones.GetUtcTime(scheduleDateTimeModified, mstUser.TimeZone).ToString();
                                            }

                                            // SMSPriority must be an integer string, just like
                                            // EmailPriority.
                                            int priorityInt = Convert.ToInt32(mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SMSPriority")!.Value);


                                            string exportstatus = null;
                                            if (reportLink.Count > 0)
                                            {
                                                for (int i = 0; i < reportLink.Count; i++)
                                                {
                                                    // The SMS URLs of the reports are joined with " , "
                                                    // and sent as otherData, so two reports give "s1 ,
                                                    // s2". With no reports the value stays null.
                                                    exportstatus += reportLink[i].smsURL;
                                                    if (reportLink.Count > 1 && i < (reportLink.Count - 1))
                                                    {
                                                        exportstatus += " , ";
                                                    }
                                                }
                                            }

                                            string appName = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ApplicationName")!.Value;

                                            // SMS uses the same staging rule as email: the flag
                                            // must be exactly "true" and the recipient list
                                            // non-empty. isHTML is false for SMS records.
                                            if (mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging")!.Value == "true" && !string.IsNullOrEmpty(notifTo))
                                            {
                                                SaveNotifOnStagging(notifAppName, notifVendor, notifDateQueued, subject, body, notifTo, notifCC, notifFrom, attachments, isHTML, persistScheduledTime, priorityInt, exportstatus, appName, tenantCode, transactionId, "");
                                            }
                                        }
                                        else
                                        {
                                            // Added when a row has SMS switched on but no SMS
                                            // template matches.
                                            errormsg += "[SMSTemplateSetupMissing]";
                                        }
                                    }
                                }

                                if (!String.IsNullOrEmpty(notifAdv.Push))
                                {
                                    // Push runs when notifOnly is 0 or 3, and only for rows aimed
                                    // at the user, because the user record holds the device type
                                    // and token.
                                    if (notifOnly == 0 || notifOnly == 3)
                                    {
                                        if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                        {
                                            TrnNotifTemplateSetup notifTemplateSetupPush = null;
                                            if (!String.IsNullOrEmpty(trnForms.Company) && !String.IsNullOrEmpty(trnForms.ServiceCenter) && notifTemplSetup.Count() > 0)
                                            {
                                                // Push templates are matched by type push, the row's
                                                // push summarized flag and the user's culture, with
                                                // the exact company match tried before the all/all
                                                // entry.
                                                notifTemplateSetupPush = notifTemplSetup.Where(a => a.Company == trnForms.Company && a.ServiceCenter == trnForms.ServiceCenter && a.Type.ToLower() == "push" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.PushIsSum && a.Culture == mstUser.Culture).FirstOrDefault();
                                            }
                                            if (notifTemplateSetupPush == null && notifTemplSetup.Count() > 0)
                                            {
                                                notifTemplateSetupPush = notifTemplSetup.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all" && a.Type.ToLower() == "push" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.PushIsSum && a.Culture == mstUser.Culture).FirstOrDefault();
                                            }
                                            // A template is required, and so is a device type on
                                            // the user. If either is missing,
                                            // [PushTemplateSetupMissing] is added.
                                            if (notifTemplateSetupPush != null && !String.IsNullOrEmpty(mstUser.MobileDeviceType))
                                            {
                                                // Device type "ios" (trimmed, in any case) takes the
                                                // Apple route; every other non-empty value takes the
                                                // Android route.
                                                if (mstUser.MobileDeviceType.ToLower().Trim() == "ios")
                                                {
                                                    string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "applepushvendor".ToLower())!.Vendor;
                                                    // The Apple route sends only when the
                                                    // applepushvendor mapping is exactly "apns". Any
                                                    // other vendor value sends nothing and adds no
                                                    // marker.
                                                    if (notifVendor == "apns")
                                                    {
                                                        // The device token must be non-empty after trimming;
                                                        // an empty token adds [DeviceTokenEmpty] instead of
                                                        // sending.
                                                        if (!String.IsNullOrEmpty(mstUser.MobileDeviceToken.Trim()))
                                                        {

                                                            string exportstatus = "";
                                                            if (reportLink.Count > 0)
                                                            {
                                                                for (int i = 0; i < reportLink.Count; i++)
                                                                {
                                                                    // Gallery URLs are joined, each followed by a space
                                                                    // whenever there is more than one report, so two
                                                                    // reports give "g1 g2 ". The result fills the report
                                                                    // placeholder and is passed along as the url
                                                                    // argument.
                                                                    exportstatus += reportLink[i].galleryURL;
                                                                    if (reportLink.Count > 1)
                                                                    {
                                                                        exportstatus += " ";
                                                                    }
                                                                }
                                                            }



                                                            // Body and subject both receive the report URLs and
                                                            // the localized IDM or BHL text for the
                                                            // SourceControl placeholder.
                                                            string body = FillMailContent(notifTemplateSetupPush.Body, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, exportstatus, pushntflocalization);
                                                            string subject = FillMailContent(notifTemplateSetupPush.Subject, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, exportstatus, pushntflocalization);

                                                            // The push identifies the unit by its unit number,
                                                            // or by its serial number when the unit number is
                                                            // empty.
                                                            SendiOSPushNotification((String.IsNullOrEmpty(trnForms.UnitNo))? trnForms.SerialNo : trnForms.UnitNo, body, subject, exportstatus, mstAppConfig, mstUser.MobileDeviceToken);
                                                        }
                                                        else
                                                        {
                                                            errormsg += "[DeviceTokenEmpty]";
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "androidpushvendor".ToLower())!.Vendor;
                                                    // The Android route sends only when the
                                                    // androidpushvendor mapping is exactly "fcm".
                                                    if (notifVendor == "fcm")
                                                    {
                                                        if (!String.IsNullOrEmpty(mstUser.MobileDeviceToken.Trim()))
                                                        {

                                                            string exportstatus = "";
                                                            if (reportLink.Count > 0)
                                                            {
                                                                for (int i = 0; i < reportLink.Count; i++)
                                                                {
                                                                    // Android joins the download URLs (fileurl) rather
                                                                    // than the gallery URLs, with the same spacing rule
                                                                    // as iOS.
                                                                    exportstatus += reportLink[i].fileurl;
                                                                    if (reportLink.Count > 1)
                                                                    {
                                                                        exportstatus += " ";
                                                                    }
                                                                }
                                                            }


                                                            string body = FillMailContent(notifTemplateSetupPush.Body, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, exportstatus, pushntflocalization);
                                                            string subject = FillMailContent(notifTemplateSetupPush.Subject, transactionDetails, equipmentdetails, mstUser, customrtcontact, transactionId, exportstatus, pushntflocalization);

                                                            // Android passes trnForms.UnitNo as it is, even when
                                                            // empty, plus the transaction id, which the payload
                                                            // template may use.
                                                            SendAndroidPushNotification(trnForms.UnitNo, body, subject, exportstatus, mstAppConfig, mstUser.MobileDeviceToken, transactionId);

                                                        }
                                                        else
                                                        {
                                                            errormsg += "[DeviceTokenEmpty]";
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // This marker covers both a missing push template
                                                // and a user without a device type.
                                                errormsg += "[PushTemplateSetupMissing]";
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Appended when neither the exact setup nor the all/all fallback exists
                        // for the transaction's activity.
                        errormsg += "[NotifSetupMissing]";
                    }
                    // [Success] is appended whenever the transaction was found, after any missing
                    // markers. Callers must therefore look for the other markers rather than rely
                    // on [Success] alone.
                    errormsg += "[Success]";
                }
                return errormsg;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns value, or the fallback genralName when value is null or empty; IsValue("N/A",
        /// "") gives "N/A", and IsValue("N/A", "x") gives "x".
        /// </summary>
        public string IsValue(string genralName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return genralName;
            }
            else
            {
                return value;
            }
        }



        /// <summary>
        /// Re-sends the report email for a transaction. It authenticates to eForms with client
        /// credentials from the tenant configuration, asks eForms for the transaction's report
        /// links and hands them to SendNotifications in email-only mode. It returns that method's
        /// marker string, "ReportNotFound" when eForms gives no links, or "Error" when the
        /// transaction is unknown.
        /// </summary>
        public string ResendEmail(string empCode, string transactionId, string tenantCode, string rentalContract, string idmSession)
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                TrnFormsTransaction trnForms = localRepository.GetFormsTransaction(transactionId);

                if (trnForms != null)
                {

                    // Configuration is loaded for empCode, the caller's employee code, rather than
                    // for the user who modified the transaction.
                    List<MstApplicationConfiguration> mstAppConfig = localRepository.GetAllAppConfigDetails(tenantCode, empCode);


                    // The eForms endpoint and client credentials come from the tenant
                    // configuration. TenantCode here is the eForms tenant code stored in that
                    // configuration, not the tenantCode argument.
                    string eFormsBaseUrl = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "eFormsBaseUrl")!.Value;
                    string ClientId = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "eFormsClientId")!.Value;
                    string ClientSecretKey = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "eFormsClientSecretKey")!.Value;
                    string TenantCode = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "eFormsTenantCode")!.Value;


                    // Authentication request body. User/Authenticate must return a user that
                    // carries a JwtToken, because that token authorizes the report download call
                    // below.
                    string jsonString = JsonConvert.SerializeObject(new Dictionary<string, string>
                            {
                                { "ClientId", ClientId },
                            { "ClientSecretKey", ClientSecretKey },
                            { "TenantCode", TenantCode }
                            });

                    eInspectionPlus.Model.Master.User user = JsonConvert.DeserializeObject<eInspectionPlus.Model.Master.User>(RestClientAPI.MakeRequest(jsonString, eFormsBaseUrl + "User/Authenticate", "",true));

                    if (user != null && user.JwtToken != null)
                    {
                        // In the report request, ServiceOrderNo and SegmentNo are sent empty and
                        // FileType is fixed to Report. moduleId is the Equipment module number,
                        // and the caller's rental contract and IDM session are passed through.
                        string docJsonString = JsonConvert.SerializeObject(new Dictionary<string, string>
                         {
                             { "UnitNo", trnForms.UnitNo },
                            { "ServiceOrderNo",  "" },
                            { "TransactionId", transactionId },
                            { "moduleId", Convert.ToInt16(Common.AppEnums.Module.Equipment).ToString() },
                            { "RentalContractNo", rentalContract },
                            { "SegmentNo",  "" },
                            { "FileType", "Report" },
                            { "tenantCode", TenantCode },
                            { "IDMSession", idmSession}
                         });
                        List<ReportUrl> reportLinks = JsonConvert.DeserializeObject<List<ReportUrl>>(RestClientAPI.MakeRequest(docJsonString, eFormsBaseUrl + "FormTransaction/DownloadReport", user.JwtToken, true));

                        if (reportLinks != null && reportLinks.Count > 0)
                        {
                            // The resend is email only (notifOnly 1) and uses the IDM
                            // localization. Because it goes through SendNotifications, the
                            // transaction is marked submitted again before the email is queued.
                            return SendNotifications(transactionId, reportLinks, tenantCode, 1,"true");
                        }
                        else
                        {
                            return "ReportNotFound";
                        }
                    }
                    else
                    {
                        // A missing user or token becomes an exception, which the catch below
                        // rethrows to the caller.
                        throw new Exception("eForms authentication is failed");
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            // Reached only when the transaction id is not found, since every path inside the found
            // branch returns or throws.
            return "Error";
        }


        /// <summary>
        /// Reads contact details for a customer from the ERP database through the GetCustomerMail
        /// stored procedure, keyed by company and customer code. Each row overwrites
        /// customerContact, so with several rows the last one wins; with none the result is null.
        /// Because ToString on a DBNull value yields an empty string, missing columns arrive as "".
        /// </summary>
        public CustomerContact getCustomerContact(string customerCode, string company, string tenantCode)
        {
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                CustomerContact customerContact = null;
                DBHelper _dBHelper = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(_dBHelper.GetParameter(DBParameter.CompanyName, company));
                parameters.Add(_dBHelper.GetParameter(DBParameter.CustomerCode, customerCode));

                using (var dataReader = _dBHelper.GetDataReader(DBProperty.GetCustomerMail, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && ((System.Data.Common.DbDataReader)dataReader).HasRows)
                    {
                        while (((System.Data.Common.DbDataReader)dataReader).Read())
                        {
                            customerContact = new CustomerContact
                            {
                                Telephone = dataReader["TELEPHONE"].ToString().Trim(),
                                CellNumber = dataReader["CELLNUMBER"].ToString().Trim(),
                                EmailId = dataReader["EMAILID"].ToString().Trim(),
                                CustomerName = dataReader["CUSTOMERNAME"].ToString().Trim(),
                                CustomerId = dataReader["CUSTOMERID"].ToString().Trim(),
                            };
                        }
                    }
                }
                return customerContact;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Fetches equipment by serial number and company from the ERP database. Unlike the
        /// customer lookup, it always returns an object: with no rows every field keeps the
        /// defaults of a new EquipmentDetails, and with several rows the last one wins. The
        /// rental-contract fields are set to empty strings whatever the data holds.
        /// </summary>
        public EquipmentDetails getEquipmentBySerial(string serialNo, string company, string tenantCode)
        {
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                EquipmentDetails equipment = new EquipmentDetails();
                DBHelper _dBHelper = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(_dBHelper.GetParameter(DBParameter.SerialNo, serialNo));
                parameters.Add(_dBHelper.GetParameter(DBParameter.CompanyName, company));

                using (var dataReader = _dBHelper.GetDataReader(DBProperty.GetEquipmentBySerialNumber, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && ((System.Data.Common.DbDataReader)dataReader).HasRows)
                    {
                        while (((System.Data.Common.DbDataReader)dataReader).Read())
                        {
                            equipment.UnitNo = dataReader["UNITNO"].ToString().Trim();
                            equipment.Manufacturer = dataReader["MANUFACTURER"].ToString().Trim();
                            equipment.SerialNo = dataReader["SERIALNO"].ToString().Trim();
                            equipment.EquipmentType = dataReader["EQUIPMENTTYPE"].ToString().Trim();
                            equipment.ModelCode = dataReader["MODELCODE"].ToString().Trim();
                            equipment.ModelDesc = dataReader["MODELDESC"].ToString().Trim();
                            equipment.ProductCategory = dataReader["PRODUCTCATEGORY"].ToString().Trim();
                            equipment.ProductCategoryDesc = dataReader["PRODUCTCATEGORYDESC"].ToString().Trim();
                            equipment.ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim();
                            equipment.PhysicalStatus = dataReader["PHYSICALSTATUS"].ToString().Trim();
                            equipment.Status = dataReader["STATUS"].ToString().Trim();
                            equipment.ParentUnit = dataReader["PARENTUNIT"].ToString().Trim();
                            equipment.IsTradeUnit = dataReader["ISTRADEUNIT"].ToString().Trim();
                            equipment.OldUnitNo = dataReader["OLDUNITNO"].ToString().Trim();
                            equipment.RCCustomer = "";
                            equipment.RCStatus = "";
                            equipment.RentalNo = "";
                            equipment.LineStatus = "";
                            // A model with no parent counts as its own base unit. For example,
                            // UnitNo "U1", EquipmentType "Model" and an empty PARENTUNIT give
                            // ParentUnit "U1", which then fills <%BaseUnitNo%>.
                            if (string.IsNullOrEmpty(equipment.ParentUnit) && equipment.EquipmentType.ToLower().Trim() == "model")
                            {
                                equipment.ParentUnit = equipment.UnitNo;
                            }
                        }
                    }
                }
                return equipment;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Same column mapping and model/parent rule as getEquipmentBySerial, but the stored
        /// procedure is keyed by unit number and company.
        /// </summary>
        public EquipmentDetails getEquipmentByUnit(string unitNo, string company, string tenantCode)
        {
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);
                EquipmentDetails equipment = new EquipmentDetails();
                DBHelper _dBHelper = new DBHelper(tenantData, DBHelper.DatabaseType.ERP);
                List<DbParameter> parameters = new List<DbParameter>();
                parameters.Add(_dBHelper.GetParameter(DBParameter.UnitNo, unitNo));
                parameters.Add(_dBHelper.GetParameter(DBParameter.CompanyName, company));

                using (var dataReader = _dBHelper.GetDataReader(DBProperty.GetEquipmentByUnitNumber, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && ((System.Data.Common.DbDataReader)dataReader).HasRows)
                    {
                        while (((System.Data.Common.DbDataReader)dataReader).Read())
                        {
                            equipment.UnitNo = dataReader["UNITNO"].ToString().Trim();
                            equipment.Manufacturer = dataReader["MANUFACTURER"].ToString().Trim();
                            equipment.SerialNo = dataReader["SERIALNO"].ToString().Trim();
                            equipment.EquipmentType = dataReader["EQUIPMENTTYPE"].ToString().Trim();
                            equipment.ModelCode = dataReader["MODELCODE"].ToString().Trim();
                            equipment.ModelDesc = dataReader["MODELDESC"].ToString().Trim();
                            equipment.ProductCategory = dataReader["PRODUCTCATEGORY"].ToString().Trim();
                            equipment.ProductCategoryDesc = dataReader["PRODUCTCATEGORYDESC"].ToString().Trim();
                            equipment.ManufacturerDesc = dataReader["MANUFACTURERDESC"].ToString().Trim();
                            equipment.PhysicalStatus = dataReader["PHYSICALSTATUS"].ToString().Trim();
                            equipment.Status = dataReader["STATUS"].ToString().Trim();
                            equipment.ParentUnit = dataReader["PARENTUNIT"].ToString().Trim();
                            equipment.IsTradeUnit = dataReader["ISTRADEUNIT"].ToString().Trim();
                            equipment.OldUnitNo = dataReader["OLDUNITNO"].ToString().Trim();
                            equipment.RCCustomer = "";
                            equipment.RCStatus = "";
                            equipment.RentalNo = "";
                            equipment.LineStatus = "";
                            if (string.IsNullOrEmpty(equipment.ParentUnit) && equipment.EquipmentType.ToLower().Trim() == "model")
                            {
                                equipment.ParentUnit = equipment.UnitNo;
                            }
                        }
                    }
                }
                return equipment;
            }
            catch (Exception ex)
            {
                throw;
            }
        }



        /// <summary>
        /// Replaces placeholders in a template with values from the transaction, equipment, user
        /// and customer. Each placeholder is first tried in raw form &lt;%Name%&gt;, and only when
        /// that is absent in HTML-encoded form &amp;lt;%Name%&amp;gt;. String.Replace swaps every
        /// occurrence of the chosen form, and a null value removes the placeholder. mailStructure,
        /// trnForms, equipment and mstUser must be non-null, while customer may be null.
        /// </summary>
        public string FillMailContent(string mailStructure, TransactionDetails trnForms, EquipmentDetails equipment, MstUser mstUser, CustomerContact customer = null, string transactionId = "", string report = "", string pushlocalization = "")
        {
            try
            {
                // ServiceCenter is trimmed, so it must be non-null whenever a template contains
                // this placeholder.
                if (mailStructure.Contains("<%ServiceCenter%>"))
                {
                    mailStructure = mailStructure.Replace("<%ServiceCenter%>", trnForms.ServiceCenter.Trim());
                }else if (mailStructure.Contains("&lt;%ServiceCenter%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ServiceCenter%&gt;", trnForms.ServiceCenter.Trim());
                }
                // The unit number, model code, manufacturer description, parent unit, model
                // description and product category description all come from the equipment lookup.
                // After an empty lookup these placeholders come out blank.
                if (mailStructure.Contains("<%UnitNo%>"))
                {
                    mailStructure = mailStructure.Replace("<%UnitNo%>", equipment.UnitNo);
                }
                else if (mailStructure.Contains("&lt;%UnitNo%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UnitNo%&gt;", equipment.UnitNo);
                }
                if (mailStructure.Contains("<%ActivityName%>"))
                {
                    mailStructure = mailStructure.Replace("<%ActivityName%>", trnForms.ActivityName);
                }
                else if (mailStructure.Contains("&lt;%ActivityName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ActivityName%&gt;", trnForms.ActivityName);
                }
                if (mailStructure.Contains("<%Model%>"))
                {
                    mailStructure = mailStructure.Replace("<%Model%>", equipment.ModelCode);
                }
                else if (mailStructure.Contains("&lt;%Model%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Model%&gt;", equipment.ModelCode);
                }
                // SerialNo falls back to the transaction's serial number when the equipment lookup
                // gave none.
                if (mailStructure.Contains("<%SerialNo%>"))
                {
                    mailStructure = mailStructure.Replace("<%SerialNo%>", string.IsNullOrEmpty(equipment.SerialNo) ? trnForms.SerialNo : equipment.SerialNo);
                }
                else if (mailStructure.Contains("&lt;%SerialNo%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%SerialNo%&gt;", string.IsNullOrEmpty(equipment.SerialNo) ? trnForms.SerialNo : equipment.SerialNo);
                }
                if (mailStructure.Contains("<%UserName%>"))
                {
                    mailStructure = mailStructure.Replace("<%UserName%>", mstUser.UserName);
                }
                else if (mailStructure.Contains("&lt;%UserName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UserName%&gt;", mstUser.UserName);
                }
                if (mailStructure.Contains("<%ReportLink%>"))
                {
                    mailStructure = mailStructure.Replace("<%ReportLink%>", report);
                }
                else if (mailStructure.Contains("&lt;%ReportLink%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ReportLink%&gt;", report);
                }
                // ModifiedBy and UserName both resolve to the UserName of the user passed in.
                if (mailStructure.Contains("<%ModifiedBy%>"))
                {
                    mailStructure = mailStructure.Replace("<%ModifiedBy%>", mstUser.UserName);
                }
                else if (mailStructure.Contains("&lt;%ModifiedBy%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ModifiedBy%&gt;", mstUser.UserName);
                }
                if (mailStructure.Contains("<%BaseUnitNo%>"))
                {
                    mailStructure = mailStructure.Replace("<%BaseUnitNo%>", equipment.ParentUnit);
                }
                else if (mailStructure.Contains("&lt;%BaseUnitNo%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%BaseUnitNo%&gt;", equipment.ParentUnit);
                }
                if (mailStructure.Contains("<%Manufacturer%>"))
                {
                    mailStructure = mailStructure.Replace("<%Manufacturer%>", equipment.ManufacturerDesc);
                }
                else if (mailStructure.Contains("&lt;%Manufacturer%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Manufacturer%&gt;", equipment.ManufacturerDesc);
                }
                // Purpose is substituted when present. When it is empty, the placeholder is
                // removed and the whole text is tidied: "Report  /  <%Purpose%>" becomes "Report
                // /  ", then removing "  /" leaves "Report  ", then removing double spaces leaves
                // "Report". This tidy-up applies to the entire template, not only around the
                // placeholder.
                if (trnForms.Purpose != null && trnForms.Purpose != "")
                {
                    if (mailStructure.Contains("<%Purpose%>"))
                    {
                        mailStructure = mailStructure.Replace("<%Purpose%>", trnForms.Purpose);
                    }
                    else if (mailStructure.Contains("&lt;%Purpose%&gt;"))
                    {
                        mailStructure = mailStructure.Replace("&lt;%Purpose%&gt;", trnForms.Purpose);
                    }
                }
                else
                {
                    if (mailStructure.Contains("<%Purpose%>"))
                    {
                        mailStructure = mailStructure.Replace("<%Purpose%>", "");
                    }
                    else if (mailStructure.Contains("&lt;%Purpose%&gt;"))
                    {
                        mailStructure = mailStructure.Replace("&lt;%Purpose%&gt;", "");
                    }
                    mailStructure = mailStructure.Replace("  /", "").Replace("  ", "");

                }
                // TransactionID and TID both take trnForms.eFormsTransactionId rather than the
                // transactionId argument.
                if (mailStructure.Contains("<%TransactionID%>"))
                {
                    mailStructure = mailStructure.Replace("<%TransactionID%>", trnForms.eFormsTransactionId);
                }
                else if (mailStructure.Contains("&lt;%TransactionID%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%TransactionID%&gt;", trnForms.eFormsTransactionId);
                }
                // ErrorMessage and FunctionalAction are filled only by SendErrorNotification. When
                // called from SendNotifications they come through getTransactionObject, which
                // leaves them unset, so these placeholders are removed.
                if (mailStructure.Contains("<%ErrorMessage%>"))
                {
                    mailStructure = mailStructure.Replace("<%ErrorMessage%>", trnForms.ErrorMessage);
                }
                else if (mailStructure.Contains("&lt;%ErrorMessage%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ErrorMessage%&gt;", trnForms.ErrorMessage);
                }
                if (mailStructure.Contains("<%FunctionalAction%>"))
                {
                    mailStructure = mailStructure.Replace("<%FunctionalAction%>", trnForms.FunctionalAction);
                }
                else if (mailStructure.Contains("&lt;%FunctionalAction%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%FunctionalAction%&gt;", trnForms.FunctionalAction);
                }
                if (mailStructure.Contains("<%UnitDesc%>"))
                {
                    mailStructure = mailStructure.Replace("<%UnitDesc%>", equipment.ModelDesc);
                }
                else if (mailStructure.Contains("&lt;%UnitDesc%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UnitDesc%&gt;", equipment.ModelDesc);
                }
                if (mailStructure.Contains("<%ProductCategory%>"))
                {
                    mailStructure = mailStructure.Replace("<%ProductCategory%>", equipment.ProductCategoryDesc);
                }
                else if (mailStructure.Contains("&lt;%ProductCategory%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ProductCategory%&gt;", equipment.ProductCategoryDesc);
                }
                if (mailStructure.Contains("<%TID%>"))
                {
                    mailStructure = mailStructure.Replace("<%TID%>", trnForms.eFormsTransactionId);
                }
                else if (mailStructure.Contains("&lt;%TID%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%TID%&gt;", trnForms.eFormsTransactionId);
                }
                if (mailStructure.Contains("<%COM%>"))
                {
                    mailStructure = mailStructure.Replace("<%COM%>", trnForms.Company);
                }
                else if (mailStructure.Contains("&lt;%COM%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%COM%&gt;", trnForms.Company);
                }
                // URL and ReportLink both take the report argument, which callers fill with HTML
                // links, URLs or an empty string depending on the channel.
                if (mailStructure.Contains("<%URL%>"))
                {
                    mailStructure = mailStructure.Replace("<%URL%>", report);
                }
                else if (mailStructure.Contains("&lt;%URL%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%URL%&gt;", report);
                }
                if (mailStructure.Contains("<%Activity%>"))
                {
                    mailStructure = mailStructure.Replace("<%Activity%>", trnForms.ActivityName);
                }
                else if (mailStructure.Contains("&lt;%Activity%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Activity%&gt;", trnForms.ActivityName);
                }
                if (mailStructure.Contains("<%UnitNo%>"))
                {
                    mailStructure = mailStructure.Replace("<%UnitNo%>", trnForms.UnitNo);
                }
                else if (mailStructure.Contains("&lt;%UnitNo%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UnitNo%&gt;", trnForms.UnitNo);
                }
                if (mailStructure.Contains("<%WorkOrder%>"))
                {
                    mailStructure = mailStructure.Replace("<%WorkOrder%>", trnForms.ServiceOrderNo);
                }
                else if (mailStructure.Contains("&lt;%WorkOrder%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%WorkOrder%&gt;", trnForms.ServiceOrderNo);
                }
                // The customer name comes out empty when no customer was passed.
                if (mailStructure.Contains("<%Customer%>"))
                {
                    mailStructure = mailStructure.Replace("<%Customer%>", customer != null ? customer.CustomerName : "");
                }
                else if (mailStructure.Contains("&lt;%Customer%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Customer%&gt;", customer != null ? customer.CustomerName : "");
                }
                // The contact text joins telephone and cell with "/" when both exist, so "555" and
                // "777" give "555/777". Otherwise it uses whichever is non-empty, and it stays
                // empty when neither is.
                string customercontact = string.Empty;
                if (customer != null)
                {
                    if (customer.Telephone != null && customer.Telephone != "" && customer.CellNumber != null && customer.CellNumber != "")
                    {
                        customercontact = customer.Telephone + "/" + customer.CellNumber;
                    }
                    else if (customer.Telephone != null && customer.Telephone != "")
                    {
                        customercontact = customer.Telephone;
                    }
                    else if (customer.CellNumber != null && customer.CellNumber != "")
                    {
                        customercontact = customer.CellNumber;
                    }
                }
                if (mailStructure.Contains("<%CustomerContact%>"))
                {
                    mailStructure = mailStructure.Replace("<%CustomerContact%>", customercontact);
                }
                else if (mailStructure.Contains("&lt;%CustomerContact%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%CustomerContact%&gt;", customercontact);
                }
                // SourceControl receives the localized IDM or BHL push text. Email and SMS calls
                // pass an empty string, which removes the placeholder.
                if (mailStructure.Contains("<%SourceControl%>"))
                {
                    mailStructure = mailStructure.Replace("<%SourceControl%>", pushlocalization);
                }
                else if (mailStructure.Contains("&lt;%SourceControl%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%SourceControl%&gt;", pushlocalization);
                }

                return mailStructure;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Writes one notification into the local staging table through the SetNotificationStagging
        /// stored procedure on the tenant's local database. Every caller in this class passes null
        /// as createdDate. The schedule parameter is added only for a non-empty ScheduleTime, which
        /// Convert.ToDateTime parses in the current culture, matching the DateTime.ToString that
        /// produced it.
        /// </summary>
        public void SaveNotifOnStagging(string notifType, string vendor, string createdDate, string subject, string body, string notifTo, string notifCC, string notifFrom, string attachments, bool isHTML, string ScheduleTime, int priority, string otherData, string appname, string tenantCode, string transactionId = "", string EmailBodyWithLink = "")
        {
            try
            {
                TenantHelper tenantHelper = new TenantHelper();
                TenantData tenantData = tenantHelper.GetTenantData(tenantCode);

                // Staging uses the tenant's local database, while the equipment and customer
                // lookups above use the ERP database.
                DBHelper _dBHelper = new DBHelper(tenantData, DBHelper.DatabaseType.Local);
                List<DbParameter> parameters = new List<DbParameter>()
            {
                 _dBHelper.GetParameter(Data.Local.DBParameterLocal.NotificationType, notifType),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.Vendor, vendor),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.CreatedDate, createdDate),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.Subject, subject),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.Body, body),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.EmailBodyWithLink, EmailBodyWithLink),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.notificationTO, notifTo),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.notificationCC, notifCC),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.NotificationFrom, notifFrom),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.Attachments, attachments),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.IsBodyHtml, isHTML),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.Priority, priority),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.OtherData, otherData),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.ApplicationName, appname),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.TenantCode, tenantCode),
                _dBHelper.GetParameter(Data.Local.DBParameterLocal.TransactionId, transactionId)
            };
                if (!string.IsNullOrEmpty(ScheduleTime))
                {
                    parameters.Add(_dBHelper.GetParameter(DBParameterLocal.ScheduleDateTime, Convert.ToDateTime(ScheduleTime)));
                }

                // The procedure runs through a data reader; any rows it returns are read and
                // discarded, so the method signals failure only by throwing.
                using (var dataReader = _dBHelper.GetDataReader(DBPropertyLocal.SetNotificationStagging, parameters, System.Data.CommandType.StoredProcedure))
                {
                    if (dataReader != null && ((System.Data.Common.DbDataReader)dataReader).HasRows)
                    {
                        while (((System.Data.Common.DbDataReader)dataReader).Read())
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Sends email-only alerts about a failed operation, using the notification setup of the
        /// functional point whose code is "errormessage". Recipient kinds User, Administrator and
        /// Admin map to emailTo, to every active user with the Administrator role, and to the
        /// AdminEmailId setting. Missing setup or template markers are collected and thrown as one
        /// exception.
        /// </summary>
        public void SendErrorNotification(string empCode, int transactionId, string unitNo, string company, string serviceCenter, string errorMsg, string culture, string functionalActivity, int ActivityNo, string tenantCode, string emailTo, string timeZone)
        {
            try
            {
                string errormsg = "";
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));

                var actions = localRepository.GetActions(Convert.ToInt16(Common.AppEnums.Module.Equipment));
                // FirstOrDefault yields 0 when no action has the errormessage code, and the setup
                // and template lookups then run for functional point 0.
                int errormessagefunactionNo = actions.Where(x => x.FunctionalPointCode.Trim().ToLower() == "errormessage").Select(x => x.FunctionalPointNo).FirstOrDefault();

                List<TrnNotifSetup> allNotifSetups = GetNotifSetupByFP(tenantCode, errormessagefunactionNo, Convert.ToInt16(Common.AppEnums.Module.Equipment));
                List<TrnNotifSetup> notifSetup = new List<TrnNotifSetup>();
                // Setup choice mirrors SendNotifications: an exact company and service center
                // match, otherwise the all/all entries. Only the first chosen setup,
                // notifSetup[0], is used below.
                if (!String.IsNullOrEmpty(company) && !String.IsNullOrEmpty(serviceCenter) && allNotifSetups.Count() > 0)
                {
                    notifSetup = allNotifSetups.Where(a => a.Company == company && a.ServiceCenter == serviceCenter).ToList();
                }
                if (notifSetup == null || notifSetup.Count() < 1)
                {
                    if (allNotifSetups.Count() > 0)
                    {
                        notifSetup = allNotifSetups.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").ToList();
                    }
                }
                if (notifSetup != null && notifSetup.Count() > 0)
                {
                    List<TrnNotifSetupAdvanced> notifSetupAdv = GetNotifSetupAdvByFP(tenantCode, notifSetup[0].NotifSetupId);
                    // A setup with no advanced rows sends nothing and adds no marker, so the
                    // method returns quietly.
                    if (notifSetupAdv != null && notifSetupAdv.Count() > 0)
                    {

                        List<MstVendorMapping> appVendors = new List<MstVendorMapping>();
                        appVendors = localRepository.GetAllVendors();
                        List<TrnNotifTemplateSetup> notifTemplSetup = GetNotifTemplateSetupByFP(tenantCode, errormessagefunactionNo, Convert.ToInt16(Common.AppEnums.Module.Equipment));

                        // Configuration is loaded for empCode; it supplies priority, vendor,
                        // staging and admin settings below.
                        List<MstApplicationConfiguration> mstAppConfig = localRepository.GetAllAppConfigDetails(tenantCode, empCode);

                        // Template input is built from the arguments, because no stored
                        // transaction is read. The eForms id is the numeric transactionId as text,
                        // and ActivityName is the description of ActivityNo.
                        TransactionDetails transactionDetails = new TransactionDetails
                        {
                            eFormsTransactionId = transactionId.ToString(),
                            UnitNo = unitNo,
                            Company = company,
                            ServiceCenter = serviceCenter,
                            FunctionalAction = functionalActivity,
                            ActivityName = actions.Where(x => x.FunctionalPointNo == ActivityNo).Select(x => x.FunctionalPointDescription).FirstOrDefault(),
                            ErrorMessage = errorMsg
                        };
                        // Only the unit number is known, so the other equipment placeholders
                        // receive the defaults of a new EquipmentDetails.
                        EquipmentDetails equipmentdetails = new EquipmentDetails
                        {
                            UnitNo = unitNo
                        };

                        foreach (TrnNotifSetupAdvanced notifAdv in notifSetupAdv)
                        {
                            if (!String.IsNullOrEmpty(notifAdv.Email))
                            {
                                TrnNotifTemplateSetup notifTemplateSetupEmail = null;
                                if (!String.IsNullOrEmpty(company) && !String.IsNullOrEmpty(serviceCenter) && notifTemplSetup.Count() > 0)
                                {
                                    // Templates are matched on the culture argument instead of a
                                    // user record, with the same exact-then-all/all order as the
                                    // other paths.
                                    notifTemplateSetupEmail = notifTemplSetup.Where(a => a.Company == company && a.ServiceCenter == serviceCenter && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && a.Culture == culture).FirstOrDefault();
                                }
                                if (notifTemplateSetupEmail == null && notifTemplSetup.Count() > 0)
                                {
                                    notifTemplateSetupEmail = notifTemplSetup.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all" && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && a.Culture == culture).FirstOrDefault();
                                }
                                if (notifTemplateSetupEmail != null)
                                {

                                    string notifAppName = "mail";
                                    string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "emailvendor".ToLower())!.Vendor;

                                    string notifDateQueued = null;
                                    // A blank MstUser and a null customer are passed, so user and
                                    // customer placeholders come out empty.
                                    string subject = FillMailContent(notifTemplateSetupEmail.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), transactionDetails, equipmentdetails, new MstUser(), null, "", "", "");
                                    string body = FillMailContent(notifTemplateSetupEmail.Body, transactionDetails, equipmentdetails, new MstUser(), null, "", "", "");
                                    body = body.Trim();

                                    string notifTo = "";
                                    if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                    {
                                        notifTo = emailTo;
                                    }
                                    else if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.Administrator))
                                    {
                                        // For Administrator rows, the addresses of every active
                                        // user with that role are joined with commas.
                                        notifTo = getAllUsersEmailByRole("Administrator", tenantCode, localRepository);
                                    }
                                    else if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.Admin))
                                    {
                                        // For Admin rows, the recipient is the AdminEmailId
                                        // configuration value.
                                        notifTo = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "AdminEmailId")!.Value;
                                    }

                                    if (!String.IsNullOrEmpty(notifSetup[0].EmailGenTo))
                                    {
                                        notifTo += "," + notifSetup[0].EmailGenTo;
                                    }

                                    // The general Cc list is passed unchanged. Unlike
                                    // SendNotifications, semicolons are not converted here.
                                    string notifCC = "";
                                    if (!String.IsNullOrEmpty(notifSetup[0].EmailGenCc))
                                    {
                                        notifCC = notifSetup[0].EmailGenCc;
                                    }

                                    // notifFrom is empty here, whereas SendNotifications passes
                                    // the admin address as the sender.
                                    string notifFrom = "";
                                    bool isHTML = true;
                                    string persistScheduledTime = null;
                                    // time set through UI is already converted on UI as per timezone, only need to be converted on UTC for persist
                                    if (!String.IsNullOrEmpty(notifAdv.EmailTime))
                                    {
                                        DateTime scheduleDateTimeModified = DateTime.Parse(notifAdv.EmailTime);
                                        scheduleDateTimeModified = Convert.ToDateTime((scheduleDateTimeModified.ToString("yyyy-MM-dd HH:mm")));
                                        // The schedule is converted with the timeZone argument,
                                        // after the same truncation to whole minutes.
                                        persistScheduledTime = TimeZones.GetUtcTime(scheduleDateTimeModified, timeZone).ToString();
                                    }

                                    int priorityInt = Convert.ToInt32(mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "EmailPriority")!.Value);

                                    string otherData = null; // "Other Data that needs to be inserted";

                                    string appName = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ApplicationName")!.Value;
                                    // Staging follows the same rule as SendNotifications: the flag
                                    // must be exactly "true" and the recipient list non-empty.
                                    // With staging off nothing is sent and no marker is added.
                                    if (mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging")!.Value == "true" && !string.IsNullOrEmpty(notifTo))
                                    {
                                        // No attachments are staged, and the numeric transaction
                                        // id is stored as text.
                                        SaveNotifOnStagging(notifAppName, notifVendor, notifDateQueued, subject, body, notifTo, notifCC, notifFrom, null, isHTML, persistScheduledTime, priorityInt, otherData, appName, tenantCode, Convert.ToString(transactionId), "");
                                    }
                                }
                                else
                                {
                                    // Added for each row whose email is switched on but finds no
                                    // template for the culture.
                                    errormsg += "[EmailTemplateSetupMissing]";
                                }
                            }

                        }
                    }
                }
                else
                {
                    errormsg += "[NotifSetupMissing]";
                }
                // Any collected marker is raised as the exception message. A call with nothing
                // missing returns normally, while a partial failure surfaces only through the
                // exception, after earlier rows may already have been staged.
                if (errormsg != "")
                {
                    throw new Exception(errormsg);
                }
            }
            catch (Exception ex)
            {
                throw;
            }

        }



        /// <summary>
        /// Returns the email addresses of active users whose role name equals roleName, joined with
        /// commas, for example "e1,e2", or an empty string when none match.
        /// </summary>
        private string getAllUsersEmailByRole(string roleName, string tenantCode, LocalRepository repository)
        {
            try
            {
                string toEmails = "";

                // The predicate requires an exact RoleName match and IsActive true. It is built as
                // an Expression so it can be passed to GetAllUsers, whose total-count output is
                // not used here.
                Expression<Func<UserDetails, bool>> userPredicate = u => u.RoleName == roleName && u.IsActive == true;

                List<UserDetails> users = repository.GetAllUsers(tenantCode, null, out int TotalCount, userPredicate, null, null, false).ToList();

                if (users != null)
                {
                    foreach (var item in users)
                    {
                        if (toEmails == "")
                        {
                            toEmails += item.Email;
                        }
                        else
                        {
                            toEmails +=  "," + item.Email;
                        }
                    }
                }
                return toEmails;
            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Copies the persisted transaction fields into the TransactionDetails shape that
        /// FillMailContent reads. ActivityName, ErrorMessage and FunctionalAction are left unset
        /// for the caller to fill where needed.
        /// </summary>
        private TransactionDetails getTransactionObject(TrnFormsTransaction trans)
        {
            try
            {
                return new TransactionDetails
                {
                    ActivityNo = trans.ActivityNo,
                    ActivityTypeId = trans.ActivityTypeId,
                    Company = trans.Company,
                    CreatedBy = trans.CreatedBy,
                    CreatedOn = trans.CreatedOn,
                    CustomerId = trans.CustomerId,
                    eFormsTransactionId = trans.eFormsTransactionId,
                    eInspectionId = trans.eInspectionId,
                    IsDelete = trans.IsDelete,
                    IsDocumentUploaded = trans.IsDocumentUploaded,
                    IsSubmited = trans.IsSubmited,
                    ModifiedBy = trans.ModifiedBy,
                    ModifiedOn = trans.ModifiedOn,
                    OldUnitNo = trans.OldUnitNo,
                    RentalContractNo = trans.RentalContractNo,
                    RentalPositionNo = trans.RentalPositionNo,
                    SerialNo = trans.SerialNo,
                    ServiceCenter = trans.ServiceCenter,
                    ServiceOrderNo = trans.ServiceOrderNo,
                    Purpose = trans.Purpose,
                    UnitNo = trans.UnitNo
                };
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends user-account messages by email and SMS, filled from the user record plus the link,
        /// password and time arguments. It returns the same user object, with ErrorMsg set when a
        /// setup or template is missing. user must be supplied despite its null default, because
        /// its fields fill every template. Later markers overwrite earlier ones, so only the last
        /// problem is reported.
        /// </summary>
        public UserDetails SendUserNotification(string empCode, int activityNo, int moduleNo, string company, string serviceCenter, string tenantCode, 
                                    string clientId, string tenantId, string clientSecret, UserDetails user = null, string link = "", string password = "", string time = "")
        {
            try
            {
                LocalRepository localRepository = new LocalRepository(cs.SetContext(tenantCode));
                // The ValidationType setting must exist for this tenant and empCode, because
                // .Value is read directly from the lookup result.
                string validationEmailAppKey = localRepository.GetAppConfigDetails("ValidationType", tenantCode, empCode).Value;

                List<TrnNotifSetup> allNotifSetups = GetNotifSetupByFP(tenantCode, activityNo, Convert.ToInt16(moduleNo));
                TrnNotifSetup notifSetup = null;
                // Exactly one setup is chosen: the first exact company and service center match,
                // otherwise the first all/all entry. If neither exists the user gets
                // NotifSetupMissing.
                if (!String.IsNullOrEmpty(company) && !String.IsNullOrEmpty(serviceCenter) && allNotifSetups.Count() > 0)
                {
                    notifSetup = allNotifSetups.Where(a => a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                }
                if (notifSetup == null && allNotifSetups.Count() > 0)
                {
                    notifSetup = allNotifSetups.Where(a => a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                }
                List<TrnNotifSetupAdvanced> notifAdvSetup = null;
                if (notifSetup != null)
                {
                     notifAdvSetup = GetNotifSetupAdvByFP(tenantCode, notifSetup.NotifSetupId);
                    if (notifAdvSetup != null && notifAdvSetup.Count() > 0)
                    {

                        List<MstVendorMapping> appVendors = new List<MstVendorMapping>();
                        appVendors = localRepository.GetAllVendors();
                        // The country code is handled as in SendNotifications: a leading plus is
                        // added unless the code contains a hyphen.
                        string notifCountryCode = localRepository.GetCountryCodeById(Convert.ToInt32(notifSetup.CountryCode));
                        if (!notifCountryCode.Contains("-"))
                        {
                            notifCountryCode = "+" + notifCountryCode;
                        }

                        List<MstApplicationConfiguration> mstAppConfig = localRepository.GetAllAppConfigDetails(tenantCode, empCode);
                        // Templates are loaded for the given activity and module, so one method
                        // serves several kinds of account message.
                        List<TrnNotifTemplateSetup> notifTemplSetup = GetNotifTemplateSetupByFP(tenantCode, activityNo, Convert.ToInt16(moduleNo));

                        foreach (TrnNotifSetupAdvanced notifAdv in notifAdvSetup)
                        {
                            if (!String.IsNullOrEmpty(notifAdv.Email))
                            {
                                TrnNotifTemplateSetup notifTemplateSetupEmail = null;
                                if (!String.IsNullOrEmpty(company) && !String.IsNullOrEmpty(serviceCenter) && notifTemplSetup.Count() > 0)
                                {
                                    // Template matching here also requires IsDefault to equal the
                                    // setup's flag, and it ignores culture entirely.
                                    notifTemplateSetupEmail = notifTemplSetup.Where(a => a.IsDefault == notifSetup.IsDefault && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                                }
                                if (notifTemplateSetupEmail == null && notifTemplSetup.Count() > 0)
                                {
                                    notifTemplateSetupEmail = notifTemplSetup.Where(a => a.IsDefault == notifSetup.IsDefault && a.Type.ToLower() == "email" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.EmailIsSum && a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                                }
                                if (notifTemplateSetupEmail != null)
                                {
                                    // Placeholders come from the user record (UserName,
                                    // EmployeeName, EmployeeCode, DefaultCompany,
                                    // DefaultServCenter) plus the link, time and password
                                    // arguments.
                                    string emailSubject = FillSubjectBodyUser(notifTemplateSetupEmail.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), user.UserName, link, time, user.EmployeeName, password, user.EmployeeCode, user.DefaultCompany, user.DefaultServCenter);
                                    string emailBody = FillSubjectBodyUser(notifTemplateSetupEmail.Body, user.UserName, link, time, user.EmployeeName, password, user.EmployeeCode, user.DefaultCompany, user.DefaultServCenter);
                                    emailBody = emailBody.Trim();

                                    // The admin address is read by exact, untrimmed key and serves
                                    // as the sender for both staged and direct mail.
                                    string notifAdminEmailId = mstAppConfig.Where(x => x.Key == "AdminEmailId")!.FirstOrDefault().Value;

                                    bool isHTML = true;
                                    string persistScheduledTime = null;
                                    // time set through UI is already converted on UI as per timezone, only need to be converted on UTC for persist
                                    if (!String.IsNullOrEmpty(notifAdv.EmailTime))
                                    {
                                        DateTime scheduleDateTimeModified = DateTime.Parse(notifAdv.EmailTime);
                                        scheduleDateTimeModified = Convert.ToDateTime((scheduleDateTimeModified.ToString("yyyy-MM-dd HH:mm")));
                                        // Scheduling uses the user's time zone, after the same
                                        // truncation to whole minutes as the other paths.
                                        persistScheduledTime = TimeZones.GetUtcTime(scheduleDateTimeModified, user.TimeZone).ToString();
                                    }


                                    int priorityInt = Convert.ToInt32(mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "EmailPriority")!.Value);

                                    string otherData = null; // "Other Data that needs to be inserted";
                                    string attachments = "";

                                    string appName = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ApplicationName")!.Value;
                                    // With staging on, the mail is queued. Unlike
                                    // SendNotifications, it is queued even when no recipient
                                    // address was gathered.
                                    if (mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging")!.Value == "true")
                                    {
                                        string notifAppName = "mail";
                                        string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "emailvendor".ToLower())!.Vendor;

                                        string notifDateQueued = null;

                                        string notifTo = "";
                                        // Only User rows add user.Email, and the general To list
                                        // is then appended after a comma.
                                        if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                        {
                                            notifTo = user.Email;
                                        }
                                        if (!String.IsNullOrEmpty(notifSetup.EmailGenTo))
                                        {
                                            notifTo += "," +  notifSetup.EmailGenTo;
                                        }

                                        string notifCC = "";
                                        if (!String.IsNullOrEmpty(notifSetup.EmailGenCc))
                                        {
                                            notifCC = notifSetup.EmailGenCc;
                                        }

                                        SaveNotifOnStagging(notifAppName, notifVendor, notifDateQueued, emailSubject, emailBody, notifTo, notifCC, notifAdminEmailId, attachments, isHTML, persistScheduledTime, priorityInt, otherData, appName, tenantCode, "", "");
                                    }
                                    else
                                    {
                                        // With staging off the mail goes out directly. The To and
                                        // Cc lists hold whole strings, so a general To value
                                        // naming several addresses stays a single entry.
                                        List<string> toEmails = new List<string>();
                                        List<string> ccEmails = new List<string>();

                                        if (notifAdv.SendToId == Convert.ToInt16(AppEnums.NotifSendTo.User))
                                        {
                                            toEmails.Add(user.Email);
                                        }
                                        if (!String.IsNullOrEmpty(notifSetup.EmailGenTo))
                                        {
                                            toEmails.Add(notifSetup.EmailGenTo);
                                        }
                                        if (!String.IsNullOrEmpty(notifSetup.EmailGenCc))
                                        {
                                            ccEmails.Add(notifSetup.EmailGenCc);
                                        }
                                        EmailManager _email = new EmailManager();
                                        // SMTP settings are read from the tenant configuration by
                                        // exact key. The stored SMTPAuthPwd is decrypted with
                                        // GeneratePassword before use, and the IsSMTPModernAuth
                                        // flag, clientId, tenantId and clientSecret are passed
                                        // through to EmailManager.
                                        _email.SendEmail(mstAppConfig.Where(x => x.Key == "SMTPServer")!.FirstOrDefault().Value,
                                                        mstAppConfig.Where(x => x.Key == "IsSSL")!.FirstOrDefault().Value,
                                                        mstAppConfig.Where(x => x.Key == "SMTPPort")!.FirstOrDefault().Value,
                                                        mstAppConfig.Where(x => x.Key == "SMTPAuthUser")!.FirstOrDefault().Value,
                                                        new GeneratePassword().Decrypt(mstAppConfig.Where(x => x.Key == "SMTPAuthPwd")!.FirstOrDefault().Value),
                                                        toEmails,
                                                        ccEmails, emailSubject, emailBody, notifAdminEmailId, null,
                                                        mstAppConfig.Where(x => x.Key == "IsSMTPModernAuth")!.FirstOrDefault().Value,
                                                        clientId, tenantId, clientSecret);
                                    }
                                }
                                else
                                {
                                    // The marker replaces any earlier value of ErrorMsg.
                                    user.ErrorMsg = "TemplateMissing";
                                }
                            }

                            // SMS is only ever staged; with staging off this channel sends
                            // nothing. Recipients are the general To and Cc numbers with the
                            // country code, and the user's own number is never added.
                            if (!String.IsNullOrEmpty(notifAdv.Sms))
                            {
                                TrnNotifTemplateSetup notifTemplateSetupSMS = null;
                                if (!String.IsNullOrEmpty(company) && !String.IsNullOrEmpty(serviceCenter) && notifTemplSetup.Count() > 0)
                                {
                                    notifTemplateSetupSMS = notifTemplSetup.Where(a => a.IsDefault == notifSetup.IsDefault && a.Type.ToLower() == "sms" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.SmsisSum && a.Company == company && a.ServiceCenter == serviceCenter).FirstOrDefault();
                                }
                                if (notifTemplateSetupSMS == null && notifTemplSetup.Count() > 0)
                                {
                                    // SMS templates follow the same IsDefault-based matching as
                                    // email, with type sms and the row's SMS summarized flag.
                                    notifTemplateSetupSMS = notifTemplSetup.Where(a => a.IsDefault == notifSetup.IsDefault && a.Type.ToLower() == "sms" && a.SendToId == notifAdv.SendToId && a.IsSummarized == notifAdv.SmsisSum && a.Company.Trim().ToLower() == "all" && a.ServiceCenter.Trim().ToLower() == "all").FirstOrDefault();
                                }
                                if (notifTemplateSetupSMS != null)
                                {
                                    string smsSubject = FillSubjectBodyUser(notifTemplateSetupSMS.Subject.Trim().Replace('\r', ' ').Replace('\n', ' '), user.UserName, link, time, user.EmployeeName, password, user.EmployeeCode, user.DefaultCompany, user.DefaultServCenter);
                                    string smsBody = FillSubjectBodyUser(notifTemplateSetupSMS.Body, user.UserName, link, time, user.EmployeeName, password, user.EmployeeCode, user.DefaultCompany, user.DefaultServCenter);
                                    smsBody = smsBody.Trim();

                                    string notifFrom = "";
                                    bool isHTML = false;
                                    string persistScheduledTime = null;
                                    // time set through UI is already converted on UI as per timezone, only need to be converted on UTC for persist
                                    if (!String.IsNullOrEmpty(notifAdv.Smstime))
                                    {
                                        DateTime scheduleDateTimeModified = DateTime.Parse(notifAdv.Smstime);
                                        scheduleDateTimeModified = Convert.ToDateTime((scheduleDateTimeModified.ToString("yyyy-MM-dd HH:mm")));
                                        // The SMS schedule uses Smstime and the user's time zone.
                                        persistScheduledTime = TimeZones.GetUtcTime(scheduleDateTimeModified, user.TimeZone).ToString();
                                    }


                                    int priorityInt = Convert.ToInt32(mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SMSPriority")!.Value);

                                    string otherData = null; // "Other Data that needs to be inserted";
                                    string attachments = "";

                                    string appName = mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "ApplicationName")!.Value;
                                    if (mstAppConfig.SingleOrDefault(x => x.Key.Trim() == "SendDataByStagging")!.Value == "true")
                                    {
                                        string notifAppName = "sms";
                                        string notifVendor = appVendors.SingleOrDefault(x => x.DeviceType.Trim().ToLower() == "smsvendor".ToLower())!.Vendor;

                                        string notifDateQueued = null;

                                        string notifTo = "";
                                        // notifTo starts empty, so the first general number is
                                        // taken without a comma. For example, code "+44", To "700"
                                        // and Cc "800" give "+44700,+44800".
                                        if (!String.IsNullOrEmpty(notifSetup.SmsgenTo))
                                        {
                                            if (!String.IsNullOrEmpty(notifTo))
                                            {
                                                notifTo += "," + notifCountryCode + notifSetup.SmsgenTo;
                                            }
                                            else
                                            {
                                                notifTo = notifCountryCode + notifSetup.SmsgenTo;
                                            }
                                        }

                                        string notifCC = null;
                                        if (!String.IsNullOrEmpty(notifSetup.SmsgenCc))
                                        {
                                            if (!String.IsNullOrEmpty(notifTo))
                                            {
                                                notifTo += "," + notifCountryCode + notifSetup.SmsgenCc;
                                            }
                                            else
                                            {
                                                notifTo = notifCountryCode + notifSetup.SmsgenCc;
                                            }
                                        }


                                        // The SMS is staged without a transaction id, since no
                                        // transaction is involved.
                                        SaveNotifOnStagging(notifAppName, notifVendor, notifDateQueued, smsSubject, smsBody, notifTo, notifCC, notifFrom, attachments, isHTML, persistScheduledTime, priorityInt, otherData, appName, tenantCode, "", "");
                                    }
                                }
                                else
                                {
                                    user.ErrorMsg = "TemplateMissing";
                                }
                            }
                        }
                    }
                    else
                    {
                        // Set when the setup exists but has no advanced rows.
                        user.ErrorMsg = "AdvNotifMissing";
                    }
                }
                else
                {
                    user.ErrorMsg = "NotifSetupMissing";
                }
                // The returned object is the user argument itself. Its ErrorMsg is never cleared
                // here, so a value set earlier by the caller survives a successful run.
                return user;
            }
            catch (Exception ex)
            {
                throw;
            }
        }



        /// <summary>
        /// Fills user-account templates with the same raw-then-encoded placeholder rule as
        /// FillMailContent, for user name, link, time, employee name, password, employee code,
        /// company and service center. A null value simply removes its placeholder, except
        /// serviceCenter, which is trimmed and so must be non-null whenever the template contains
        /// that placeholder.
        /// </summary>
        public string FillSubjectBodyUser(string mailStructure, string username = "", string link = "", string time = "", string employeeName = "", string password = "", string employeeCode = "", string company="", string serviceCenter ="")
        {
            try
            {
                if (mailStructure.Contains("<%UserName%>"))
                {
                    mailStructure = mailStructure.Replace("<%UserName%>", username);
                }
                else if (mailStructure.Contains("&lt;%UserName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%UserName%&gt;", username);
                }
                if (mailStructure.Contains("<%Link%>"))
                {
                    mailStructure = mailStructure.Replace("<%Link%>", link);
                }
                else if (mailStructure.Contains("&lt;%Link%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Link%&gt;", link);
                }
                if (mailStructure.Contains("<%Time%>"))
                {
                    mailStructure = mailStructure.Replace("<%Time%>", time);
                }
                else if (mailStructure.Contains("&lt;%Time%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Time%&gt;", time);
                }
                if (mailStructure.Contains("<%EmployeeName%>"))
                {
                    mailStructure = mailStructure.Replace("<%EmployeeName%>", employeeName);
                }
                else if (mailStructure.Contains("&lt;%EmployeeName%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%EmployeeName%&gt;", employeeName);
                }
                // The password argument is inserted verbatim into the message text.
                if (mailStructure.Contains("<%Password%>"))
                {
                    mailStructure = mailStructure.Replace("<%Password%>", password);
                }
                else if (mailStructure.Contains("&lt;%Password%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Password%&gt;", password);
                }
                if (mailStructure.Contains("<%EmployeeCode%>"))
                {
                    mailStructure = mailStructure.Replace("<%EmployeeCode%>", employeeCode);
                }
                else if (mailStructure.Contains("&lt;%EmployeeCode%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%EmployeeCode%&gt;", employeeCode);
                }
                if (mailStructure.Contains("<%Company%>"))
                {
                    mailStructure = mailStructure.Replace("<%Company%>", company);
                }
                else if (mailStructure.Contains("&lt;%Company%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%Company%&gt;", company);
                }
                if (mailStructure.Contains("<%ServiceCenter%>"))
                {
                    mailStructure = mailStructure.Replace("<%ServiceCenter%>", serviceCenter.Trim());
                }
                else if (mailStructure.Contains("&lt;%ServiceCenter%&gt;"))
                {
                    mailStructure = mailStructure.Replace("&lt;%ServiceCenter%&gt;", serviceCenter.Trim());
                }
                return mailStructure;
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Turns the filled body into plain text, builds the notification JSON from the
        /// IOSPushTemplate setting, and hands it to ApnHttp2SenderByToken together with the
        /// token-authentication settings.
        /// </summary>
        public void SendiOSPushNotification(string unitNo, string body, string title, string url, List<MstApplicationConfiguration> mstAppConfig, string mobileDeviceToken)
        {

            // For example, "<p>A &amp; B</p>" loses "amp;" to become "<p>A & B</p>", then loses
            // its paragraph tags to give "A & B", and HtmlDecode leaves it unchanged. CR and LF
            // are removed outright, so separate lines join with no gap.
            body = body.Replace("&quot;", "\"");
            body = body.Replace("amp;", "");
            body = body.Replace("<p>", "");
            body = body.Replace("</p>", "");
            body = body.Replace("\r", "");
            body = body.Replace("\n", "");
            body = body.Replace("&nbsp;", " ");

            body = HttpUtility.HtmlDecode(body);

            // The template supplies badge, sound and the other aps defaults, while title and body
            // come from the filled template text.
            JObject payloadIos = GeneratePayload(unitNo, body, title, url, mstAppConfig.FirstOrDefault(x => x.Key == "IOSPushTemplate").Value);

            // The key, key id, team id, bundle id and host name must all be configured, because
            // .Value is read straight from FirstOrDefault.
            string appleP8Key = mstAppConfig.FirstOrDefault(x => x.Key == "APNp8key").Value;
            string apnp8keyid = mstAppConfig.FirstOrDefault(x => x.Key == "APNp8keyid").Value;
            string apnteamId = mstAppConfig.FirstOrDefault(x => x.Key == "APNTeamid").Value;
            string apnbundleId = mstAppConfig.FirstOrDefault(x => x.Key == "APNBundleid").Value;
            string apncertificatehostname = mstAppConfig.FirstOrDefault(x => x.Key == "APNCertificateHostname").Value;

            // The sender receives all five APN settings; the device token is supplied on the send
            // call.
            ApnHttp2SenderByToken sender = new ApnHttp2SenderByToken(appleP8Key, apnp8keyid, apnteamId, apnbundleId, apncertificatehostname);

            sender.SendAsync(mobileDeviceToken, payloadIos, null, "0", "10");


        }



        /// <summary>
        /// Posts the Android payload to PushNotifURL with HttpWebRequest, authenticating with an
        /// "Authorization: key=" header from androidGoogleAPIKey and a "Sender: id=" header from
        /// androidGoogleSenderId. Body cleanup and placeholder filling are the same as in
        /// SendAndroidPushNotification.
        /// </summary>
        public void SendAndroidPushNotification_old(string unitNo, string body, string title, string url, List<MstApplicationConfiguration> mstAppConfig, string mobileDeviceToken, string transactioId)
        {
            body = body.Replace("&quot;", "\"");
            body = body.Replace("amp;", "");
            body = body.Replace("<p>", "");
            body = body.Replace("</p>", "");
            body = body.Replace("\r", "");
            body = body.Replace("\n", "");
            body = body.Replace("&nbsp;", " ");

            body = HttpUtility.HtmlDecode(body);

            string AndroidPushPayload = mstAppConfig.FirstOrDefault(x => x.Key == "AndroidPushTemplate").Value;

            // The stored template may hold HTML entities, paragraph tags and escaped quotes. These
            // replacements turn it back into raw JSON text before the placeholders are filled.
            AndroidPushPayload = AndroidPushPayload.Replace("&quot;", "\"");
            AndroidPushPayload = AndroidPushPayload.Replace("amp;", "");
            AndroidPushPayload = AndroidPushPayload.Replace("<p>", "");
            AndroidPushPayload = AndroidPushPayload.Replace("</p>", "");
            AndroidPushPayload = AndroidPushPayload.Replace("\\\"", "\"");


            // Unlike FillMailContent, the raw and encoded forms are each checked and replaced
            // independently here.
            if (AndroidPushPayload.Contains("<%DeviceId%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%DeviceId%>", mobileDeviceToken);
            }
            if (AndroidPushPayload.Contains("&lt;%DeviceId%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%DeviceId%&gt;", mobileDeviceToken);
            }

            // currDate is the current UTC date in the short date format of the current culture,
            // and ACT is always "0".
            if (AndroidPushPayload.Contains("<%currDate%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%currDate%>", DateTime.UtcNow.ToShortDateString());
            }
            if (AndroidPushPayload.Contains("&lt;%currDate%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%currDate%&gt;", DateTime.UtcNow.ToShortDateString());
            }
            if (AndroidPushPayload.Contains("<%ACT%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%ACT%>", "0");
            }
            if (AndroidPushPayload.Contains("&lt;%ACT%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%ACT%&gt;", "0");
            }

            if (AndroidPushPayload.Contains("<%msg%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%msg%>", body);
            }
            if (AndroidPushPayload.Contains("&lt;%msg%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%msg%&gt;", body);
            }

            if (AndroidPushPayload.Contains("<%transactionid%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%transactionid%>", transactioId);
            }
            if (AndroidPushPayload.Contains("&lt;%transactionid%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%transactionid%&gt;", transactioId);
            }

            if (AndroidPushPayload.Contains("<%unitno%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%unitno%>", unitNo);
            }
            if (AndroidPushPayload.Contains("&lt;%unitno%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%unitno%&gt;", unitNo);
            }

            string androidGoogleSenderId = mstAppConfig.FirstOrDefault(x => x.Key == "androidGoogleSenderId").Value;
            string androidAuthURL = mstAppConfig.FirstOrDefault(x => x.Key == "PushNotifURL").Value;
            string androidAccessKey = mstAppConfig.FirstOrDefault(x => x.Key == "androidGoogleAPIKey").Value;



            DirectoryFileManager directoryFileManager = new DirectoryFileManager { _httpUrl = androidAuthURL };
            HttpWebRequest request = directoryFileManager.createWebRequest();
            request.Method = "post";
            request.ContentType = "application/json";

            request.Headers.Add(string.Format("Authorization: key={0}", androidAccessKey));
            request.Headers.Add(string.Format("Sender: id={0}", androidGoogleSenderId));

            Byte[] bytesToSend = System.Text.Encoding.UTF8.GetBytes(AndroidPushPayload);

            // ContentLength is the UTF-8 byte count of the payload, which differs from the string
            // length for non-ASCII text.
            request.ContentLength = bytesToSend.Length;

            // Write the payload to the request stream
            Stream postData = request.GetRequestStream();
            postData.Write(bytesToSend, 0, bytesToSend.Length);
            postData.Close();

           

            // Get the response
            System.Net.WebResponse response = request.GetResponse();

            // Read the response stream
            postData = response.GetResponseStream();
            using (StreamReader reader = new StreamReader(postData))
            {
                // The response text and status are read but not acted on. An error status surfaces
                // as a WebException thrown by GetResponse.
                string responseText = reader.ReadToEnd();
                string status = ((HttpWebResponse)response).StatusCode.ToString();
                reader.Close();
                postData.Close();
                response.Close();
            }


        }
        /// <summary>
        /// Fills the AndroidPushTemplate JSON with the device token, date, message, transaction id
        /// and unit number. It then obtains an OAuth2 access token from a service account file and
        /// posts the JSON through DirectoryFileManager with a Bearer header.
        /// </summary>
        public void SendAndroidPushNotification(string unitNo, string body, string title, string url, List<MstApplicationConfiguration> mstAppConfig, string mobileDeviceToken, string transactioId)
        {


            // One DirectoryFileManager serves for the credentials path, the target URL and the
            // HTTP post.
            DirectoryFileManager directoryFileManager = new DirectoryFileManager();



            body = body.Replace("&quot;", "\"");
            body = body.Replace("amp;", "");
            body = body.Replace("<p>", "");
            body = body.Replace("</p>", "");
            body = body.Replace("\r", "");
            body = body.Replace("\n", "");
            body = body.Replace("&nbsp;", " ");

            body = HttpUtility.HtmlDecode(body);

            string AndroidPushPayload = mstAppConfig.FirstOrDefault(x => x.Key == "AndroidPushTemplate").Value;

            // The template is cleaned the same way as in SendAndroidPushNotification_old, so both
            // methods accept the same stored template.
            AndroidPushPayload = AndroidPushPayload.Replace("&quot;", "\"");
            AndroidPushPayload = AndroidPushPayload.Replace("amp;", "");
            AndroidPushPayload = AndroidPushPayload.Replace("<p>", "");
            AndroidPushPayload = AndroidPushPayload.Replace("</p>", "");
            AndroidPushPayload = AndroidPushPayload.Replace("\\\"", "\"");


            if (AndroidPushPayload.Contains("<%DeviceId%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%DeviceId%>", mobileDeviceToken);
            }
            if (AndroidPushPayload.Contains("&lt;%DeviceId%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%DeviceId%&gt;", mobileDeviceToken);
            }

            if (AndroidPushPayload.Contains("<%currDate%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%currDate%>", DateTime.UtcNow.ToShortDateString());
            }
            if (AndroidPushPayload.Contains("&lt;%currDate%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%currDate%&gt;", DateTime.UtcNow.ToShortDateString());
            }
            if (AndroidPushPayload.Contains("<%ACT%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%ACT%>", "0");
            }
            if (AndroidPushPayload.Contains("&lt;%ACT%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%ACT%&gt;", "0");
            }

            if (AndroidPushPayload.Contains("<%msg%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%msg%>", body);
            }
            if (AndroidPushPayload.Contains("&lt;%msg%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%msg%&gt;", body);
            }

            if (AndroidPushPayload.Contains("<%transactionid%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%transactionid%>", transactioId);
            }
            if (AndroidPushPayload.Contains("&lt;%transactionid%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%transactionid%&gt;", transactioId);
            }

            if (AndroidPushPayload.Contains("<%unitno%>"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("<%unitno%>", unitNo);
            }
            if (AndroidPushPayload.Contains("&lt;%unitno%&gt;"))
            {
                AndroidPushPayload = AndroidPushPayload.Replace("&lt;%unitno%&gt;", unitNo);
            }

            string androidGoogleSenderId = mstAppConfig.FirstOrDefault(x => x.Key == "androidGoogleSenderId").Value;
            // The push target URL comes from PushNotifURL and is stored on the file manager, which
            // builds the client's base address from it.
            directoryFileManager._httpUrl = mstAppConfig.FirstOrDefault(x => x.Key == "PushNotifURL").Value;
            string androidAccessKey = mstAppConfig.FirstOrDefault(x => x.Key == "androidGoogleAPIKey").Value;
            // JSON file path
            string pushscopeurl = mstAppConfig.FirstOrDefault(x => x.Key == "PushScopeURL").Value;
            string rootPath = mstAppConfig.FirstOrDefault(x => x.Key == "RootPath").Value;
            // Credentials are read from FCMCredentials.json under RootPath on every call, so that
            // file must exist and be readable.
            directoryFileManager._filePath = rootPath + "\\FCMCredentials.json";

            string token = "";

            using (FileStream stream = new FileStream(directoryFileManager.getFilePath(), FileMode.Open, FileAccess.Read))
            {
                var scopes = new[] { pushscopeurl }; // FCM
                // The token is requested with the PushScopeURL scope and waited for with .Result,
                // so this call blocks until the token is issued.
                token = GoogleCredential.FromStream(stream)
                    .CreateScoped(scopes)
                    .UnderlyingCredential.GetAccessTokenForRequestAsync().Result;
            }

            // Create the HttpClient
            var httpClient = new HttpClient(new HttpClientHandler());
            // A new HttpClient is created for each push and set up to accept JSON and carry the
            // Bearer token.
            httpClient.BaseAddress = directoryFileManager.createUri();

            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            // Prepare the json content
            var stringContent = new StringContent(AndroidPushPayload, Encoding.UTF8, "application/json");
            stringContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
            

            // DirectoryFileManager performs the post with the prepared client and content; the
            // response body is read into resultContent and not examined further.
            directoryFileManager._httpClient = httpClient;
            directoryFileManager._stringContent = stringContent;

            var result = directoryFileManager.postAsync();

            var resultContent = result.Content.ReadAsStringAsync().Result;

        }
        /// <summary>
        /// Builds the APNs notification JSON from a template string. It reads badge, sound,
        /// content-available and mutable-content defaults from the template's aps section and ACT
        /// from its top level, then adds the supplied title and body plus the unit identifier.
        /// </summary>
        public JObject GeneratePayload(string unitNo, string body, string title, string url, string defaultPayload)
        {
            JObject payload = null;
            try
            {
                string sound = string.Empty;
                // Defaults apply to any value the template lacks: empty sound and zero for badge,
                // ACT and both availability flags.
                int badge = 0;
                int ACT = 0;
                int contentAvailable = 0;
                int mutableContent = 0;
                #region Get defaultPayloadValue
                // The template is parsed twice: once as a plain object, only to test for null, and
                // once into an ExpandoObject so the aps values can be read as dynamic members.
                dynamic parsedTemplate = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(defaultPayload);
                dynamic apsValues = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Dynamic.ExpandoObject>(defaultPayload, new ExpandoObjectConverter());


                // A template that parses to null, such as the JSON literal null, skips all of
                // this, so the method returns null.
                if (parsedTemplate != null)
                {
                    int typeName = 1;

                    try
                    {
                        // Keys are detected by substring tests on the raw JSON text, so the
                        // template must use unhyphenated names such as contentavailable, while the
                        // output uses the APNs names such as content-available. Example:
                        // {"aps":{"badge":3,"sound":"default"},"ACT":2} yields badge 3, sound
                        // "default", both flags 0 and ACT 2.
                        if (defaultPayload.Contains("aps") && defaultPayload.Contains("badge"))
                        {
                            badge = Convert.ToInt32(apsValues.aps.badge);
                        }
                        if (defaultPayload.Contains("aps") && defaultPayload.Contains("sound"))
                        {
                            sound = apsValues.aps.sound.Trim();
                        }
                        if (defaultPayload.Contains("aps") && defaultPayload.Contains("contentavailable"))
                        {
                            contentAvailable = Convert.ToInt32(apsValues.aps.contentavailable);
                        }
                        if (defaultPayload.Contains("aps") && defaultPayload.Contains("mutablecontent"))
                        {
                            mutableContent = Convert.ToInt32(apsValues.aps.mutablecontent);
                        }
                        // If reading any value throws, the empty catch below keeps the defaults
                        // for that value and for every value read after it.
                        if (defaultPayload.Contains("ACT"))
                        {
                            ACT = Convert.ToInt32(apsValues.ACT);
                        }
                    }
                    catch (Exception ex) { }


                    // The output carries the alert title and body, TYPE fixed at 1, UN set to the
                    // unit or serial number passed in, and ACT from the template.
                    payload = new JObject
                    {
                        ["aps"] = new JObject
                        {
                            ["alert"] = new JObject
                            {
                                ["title"] = title,
                                ["body"] = body,
                            },
                            ["content-available"] = contentAvailable,
                            ["mutable-content"] = mutableContent,
                            ["sound"] = sound,
                            ["badge"] = badge,



                        },
                        ["TYPE"] = typeName,
                        ["UN"] = unitNo,
                        ["ACT"] = ACT

                    };
                }
                #endregion

            }
            catch (Exception ex)
            {
                throw;
            }
            return payload;
        }
    }
}
