/*
 * Saves and reads a tenant's Azure AD setup through a LocalRepository built from that tenant's
 * context on each call. Save writes the setup, then copies its IsAzureAuthentication flag into the
 * IsSMTPModernAuth application setting. GetAzureConfguration looks the setup up by service ID when
 * one is given.
 */
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using eInspectionPlus.Model.Master;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace fentaZo.Master
{
    public class AzureADConfigurationManager
    {
        /// <summary>
        /// Both methods use this to build the tenant-specific context for each repository.
        /// </summary>
        ConnectionSetting cs = new ConnectionSetting();
        string methodInput = string.Empty;
        string source = "BAL";

        public AzureADConfigurationManager()
        {

        }

        #region Public Methods

        /// <summary>
        /// reqDictionary must hold TenantCode, AzureAdConfig (JSON) and CurrentUser, or indexing
        /// throws KeyNotFoundException. Returns the repository's insert/update result.
        /// </summary>
        public int Save(Dictionary<string, string> reqDictionary)
        {
            int returnValue = 0;
            try
            {
                dynamic tenantCode = reqDictionary["TenantCode"].ToString();
                LocalRepository localrepos = new LocalRepository(cs.SetContext(tenantCode));
                returnValue = localrepos.InsertUpdateAzureADSetup(reqDictionary);
                AzureConfiguration azureConfig = JsonConvert.DeserializeObject<AzureConfiguration>(reqDictionary["AzureAdConfig"].ToString());

                ApplicationConfiguration appConfig = new ApplicationConfiguration();
                appConfig.Key = "IsSMTPModernAuth";
                // Lowercased so that, for example, True is stored as "true".
                appConfig.Value = azureConfig.IsAzureAuthentication.ToString().ToLower();
                appConfig.ModifiedBy = reqDictionary["CurrentUser"];
                appConfig.ModifiedOn = DateTime.UtcNow;
                localrepos.UpdateAppConfig(appConfig, tenantCode);
            }
            catch (Exception ex)
            {
                // Rethrows unchanged, keeping the original stack trace for the caller.
                throw;
            }
            return returnValue;
        }
        public AzureConfiguration GetAzureConfguration(string tenantCode, string currentUser, string serviceID=null)
        {
            AzureConfiguration azureConfiguration = new AzureConfiguration();
            try
            {
                LocalRepository localrepos = new LocalRepository(cs.SetContext(tenantCode));
                // The default null uses the tenant-wide lookup; an empty string still takes the
                // service-ID path.
                if (serviceID != null)
                {
                    azureConfiguration = localrepos.GetAzureADSetupByServiceID(tenantCode, currentUser, serviceID);
                }
                else
                {
                    azureConfiguration = localrepos.GetAzureADSetup(tenantCode, currentUser);
                }                
                return azureConfiguration;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        #endregion
    }
}
