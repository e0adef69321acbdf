/*
 * Stores each tenant's Azure Key Vault settings in the local database and reads the vault's
 * secrets into a per-tenant dictionary. Configuration reads and writes go through a fresh
 * LocalDbContext from ConnectionSetting and always use the newest MstKeyVaultConfiguration row.
 * The first GetKeyVaultAppConfig for a tenant fetches a token, lists every secret and reads each
 * value; later calls are served from the static cache. Saving the configuration, or calling
 * ClearDictionary, drops that cache entry so the next read fetches again with the current
 * settings.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using eInspectionPlus.Data.Local.Models;
using eInspectionPlus.Model.Master;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace eInspectionPlus.Data.Common
{
    /// <summary>
    /// The tenant's Azure Key Vault: its configuration (table MstKeyVaultConfiguration) and the secrets that replace the
    /// values of the settings marked IsKeyVault. The vault is read over its REST API with a client-credentials token from
    /// the Azure AD instance named by the setting AzureADInstance.
    /// </summary>
    public class KeyVaultSetup
    {
        /// <summary>
        /// Static, so every instance shares a tenant's secrets, which stay until ClearDictionary
        /// removes them.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Dictionary<string, string>> Secrets = new ConcurrentDictionary<string, Dictionary<string, string>>();
        private static readonly HttpClient Client = new HttpClient();

        public bool EnableKeyVault(string tenantCode, string currentUser = "")
        {
            MstKeyVaultConfiguration config = GetConfiguration(new ConnectionSetting().SetContext(tenantCode));
            // Returns false both when the tenant has no configuration row and when the newest row
            // has EnableKeyVault off.
            return config != null && config.EnableKeyVault;
        }

        public Dictionary<string, string> GetKeyVaultAppConfig(string tenantCode, string currentUser)
        {
            // If ReadSecrets throws, nothing is cached and the next call tries again; under a race
            // two reads may run, but only one dictionary is kept.
            return Secrets.GetOrAdd(tenantCode, ReadSecrets);
        }

        public string GetKeyVaultAppConfigByKey(string key, string tenantCode, string currentUser)
        {
            // An absent key leaves value null, so the method returns null instead of throwing.
            GetKeyVaultAppConfig(tenantCode, currentUser).TryGetValue(key, out string value);
            return value;
        }

        public void ClearDictionary(string tenantCode)
        {
            Secrets.TryRemove(tenantCode, out _);
        }

        public KeyVaultInfo GetKeyVaultConfig(string tenantCode, string currentUser)
        {
            MstKeyVaultConfiguration config = GetConfiguration(new ConnectionSetting().SetContext(tenantCode));
            if (config == null)
            {
                // With no row, an empty KeyVaultInfo with default values is returned instead of
                // null.
                return new KeyVaultInfo();
            }
            return new KeyVaultInfo
            {
                EnableKeyVault = config.EnableKeyVault,
                KeyVaultURL = config.KeyVaultURL,
                ClientID = config.ClientID,
                TenantID = config.TenantID,
                ClientSecret = config.ClientSecret
            };
        }

        public int SaveKeyVaultConfig(Dictionary<string, string> keyVaultConfig, string tenantCode, string currentUser)
        {
            LocalDbContext context = new ConnectionSetting().SetContext(tenantCode);
            MstKeyVaultConfiguration config = GetConfiguration(context);
            // Save inserts a row only when none exists; otherwise it overwrites the newest row,
            // just as Update does.
            if (config == null)
            {
                config = new MstKeyVaultConfiguration { CreatedBy = currentUser, CreatedOn = DateTime.UtcNow };
                context.MstKeyVaultConfiguration.Add(config);
            }
            return Store(context, config, keyVaultConfig, tenantCode, currentUser);
        }

        public int UpdateKeyVaultConfig(Dictionary<string, string> keyVaultConfig, string tenantCode, string currentUser)
        {
            LocalDbContext context = new ConnectionSetting().SetContext(tenantCode);
            MstKeyVaultConfiguration config = GetConfiguration(context);
            if (config == null)
            {
                // Update writes nothing and returns 0 when there is no row, where Save would
                // insert one.
                return 0;
            }
            return Store(context, config, keyVaultConfig, tenantCode, currentUser);
        }

        private int Store(LocalDbContext context, MstKeyVaultConfiguration config, Dictionary<string, string> keyVaultConfig, string tenantCode, string currentUser)
        {
            // keyVaultConfig must hold a "KeyVaultInfo" entry containing the JSON of a
            // KeyVaultInfo. A missing entry makes the dictionary indexer throw
            // KeyNotFoundException before anything is saved.
            KeyVaultInfo info = JsonConvert.DeserializeObject<KeyVaultInfo>(keyVaultConfig["KeyVaultInfo"]);
            config.EnableKeyVault = info.EnableKeyVault;
            config.KeyVaultURL = info.KeyVaultURL;
            config.ClientID = info.ClientID;
            config.TenantID = info.TenantID;
            config.ClientSecret = info.ClientSecret;
            config.ModifiedBy = currentUser;
            config.ModifiedOn = DateTime.UtcNow;
            context.SaveChanges();
            // The cached secrets were read with the old URL and credentials, so they are dropped
            // after the save and the next GetKeyVaultAppConfig reads the vault again.
            ClearDictionary(tenantCode);
            // Returns 1 once SaveChanges completes, whatever row count it reports.
            return 1;
        }

        private static MstKeyVaultConfiguration GetConfiguration(LocalDbContext context)
        {
            // When several rows exist, the one with the highest key wins; returns null when the
            // table is empty.
            return context.MstKeyVaultConfiguration.OrderByDescending(x => x.KeyVaultConfigurationId).FirstOrDefault();
        }

        private static Dictionary<string, string> ReadSecrets(string tenantCode)
        {
            LocalDbContext context = new ConnectionSetting().SetContext(tenantCode);
            MstKeyVaultConfiguration config = GetConfiguration(context);
            // The Azure AD host comes from the AzureADInstance setting; without that row the
            // public login host is used.
            string instance = context.MstApplicationConfiguration.Where(x => x.Key == "AzureADInstance").Select(x => x.Value).FirstOrDefault()
                ?? "https://login.microsoftonline.com/";

            Dictionary<string, string> form = new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" },
                { "client_id", config.ClientID },
                { "client_secret", config.ClientSecret },
                { "scope", "https://vault.azure.net/.default" }
            };
            HttpResponseMessage tokenResponse = Client.PostAsync(instance.TrimEnd('/') + "/" + config.TenantID + "/oauth2/v2.0/token", new FormUrlEncodedContent(form)).Result;
            // A refused token request throws HttpRequestException here, so no secrets are cached
            // for the tenant.
            tokenResponse.EnsureSuccessStatusCode();
            string token = JObject.Parse(tokenResponse.Content.ReadAsStringAsync().Result)["access_token"].ToString();

            Dictionary<string, string> secrets = new Dictionary<string, string>();
            string vault = config.KeyVaultURL.TrimEnd('/');
            string next = vault + "/secrets?api-version=7.4";
            // The secret list is paged, and each page's nextLink is followed until it is missing
            // or empty.
            while (!string.IsNullOrEmpty(next))
            {
                JObject page = Get(next, token);
                foreach (JToken item in page["value"])
                {
                    // The secret name is the last segment of its id, so an id ending in
                    // "/secrets/DbPassword" gives DbPassword. Each value is then fetched with its
                    // own request, and a name seen twice keeps the last value read.
                    string name = item["id"].ToString().Split('/').Last();
                    secrets[name] = Get(vault + "/secrets/" + name + "?api-version=7.4", token)["value"].ToString();
                }
                next = page["nextLink"]?.ToString();
            }
            return secrets;
        }

        /// <summary>
        /// Sends a GET with the bearer token and blocks until the response arrives; any non-success
        /// status throws, and otherwise the body is parsed as one JSON object.
        /// </summary>
        private static JObject Get(string url, string token)
        {
            using HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            HttpResponseMessage response = Client.SendAsync(request).Result;
            response.EnsureSuccessStatusCode();
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }
    }
}
