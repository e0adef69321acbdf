using eInspectionPlus.Data.Local;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class SignInTests
    {
        readonly AppFixture app;
        public SignInTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// A fresh client per request keeps a bearer header set for one call from reaching the
        /// next.
        /// </summary>
        async Task<HttpResponseMessage> Send(string url, object body, string token = null)
        {
            var client = app.CreateClient();
            if (token != null) client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
        }

        async Task<string> Login(string route, string user, string password)
        {
            var response = await Send("api/User/" + route, new { UserName = user, Password = password, TenantCode = AppFixture.Tenant });
            var body = await response.Content.ReadAsStringAsync();
            // A refused login answers an empty body rather than an error object, so an empty body
            // is read as no token.
            return body == "" ? null : (string)JObject.Parse(body)["JwtToken"];
        }

        [Fact]
        public async Task WebLoginGivesATokenThatOpensAuthorizedRoutes()
        {
            string token = await Login("ValidateUser", "admin", "Admin@123");
            Assert.False(string.IsNullOrEmpty(token));
            var response = await Send("api/ErrorHandling/addError", new { TenantCode = AppFixture.Tenant, SystemErrorCode = "SESSION_EXPIRED", CreatedBy = "admin" }, token);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        }

        [Fact]
        public async Task WebLoginRefusesAWrongPassword()
        {
            Assert.Null(await Login("ValidateUser", "admin", "wrong"));
        }

        [Fact]
        public async Task DirectoryUserSignsInThroughTheDirectory()
        {
            Assert.False(string.IsNullOrEmpty(await Login("ValidateUser", "ddirectory", "Directory@123")));
            Assert.Null(await Login("ValidateUser", "ddirectory", "Admin@123"));
        }

        [Fact]
        public async Task MobileLoginGivesAnAppUserToken()
        {
            Assert.False(string.IsNullOrEmpty(await Login("ValidateAppUser", "ddirectory", "Directory@123")));
            Assert.Null(await Login("ValidateAppUser", "ddirectory", "wrong"));
        }

        [Fact]
        public async Task MobileLoginTellsWhetherLabelsChangedSinceTheLastSync()
        {
            // The 2099 date lies after any label change, so that call must answer false.
            async Task<bool> Sync(string since, string configSince = null) => (bool)JObject.Parse(await (await Send("api/User/ValidateAppUser",
                new { UserName = "ddirectory", Password = "Directory@123", TenantCode = AppFixture.Tenant, LastLocalizeSyncDate = since, LastConfigSyncDate = configSince })).Content.ReadAsStringAsync())["IsLocalizationSync"];
            Assert.True(await Sync("2026-02-01"));
            Assert.False(await Sync("2099-01-01"));

            // settings the app does not show still lead the label sync when the settings are sent too
            AppFixture.Scalar("UPDATE MstApplicationConfiguration SET IsVisible = 0 WHERE `Key` = 'eFormsBaseUrl'");
            try
            {
                LocalRepository.Appconfigs.Clear();
                Assert.True(await Sync("2026-02-01", "2020-01-01"));
            }
            finally
            {
                AppFixture.Scalar("UPDATE MstApplicationConfiguration SET IsVisible = 1 WHERE `Key` = 'eFormsBaseUrl'");
                LocalRepository.Appconfigs.Clear();
            }
        }

        [Fact]
        public async Task WebLoginAsksForASettingsSyncOnlyAfterASettingChanged()
        {
            async Task<bool> Sync(DateTime since) => (bool)JObject.Parse(await (await Send("api/User/ValidateUser",
                new { UserName = "admin", Password = "Admin@123", TenantCode = AppFixture.Tenant, LastConfigSyncDate = since })).Content.ReadAsStringAsync())["SyncConfigSettings"];
            // The date is taken before the edit. The first call is false because no setting
            // changed after it, and the Edit call is what must flip the answer.
            DateTime since = DateTime.UtcNow;
            Assert.False(await Sync(since));
            await Send("api/AppConfig/Edit", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", AppConfig = new[] { new { Key = "SMSPriority", Value = "2", ModifiedBy = "sync-test" } } }, AppFixture.Token());
            Assert.True(await Sync(since));
        }

        [Fact]
        public async Task ClientAppAuthenticatesWithItsSecretOnly()
        {
            var right = await Send("api/User/Authenticate", new { ClientId = "demo-client", ClientSecretKey = "demo-secret", TenantCode = AppFixture.Tenant });
            var user = JObject.Parse(await right.Content.ReadAsStringAsync());
            Assert.Equal("apiclient", (string)user["UserName"]);
            Assert.False(string.IsNullOrEmpty((string)user["JwtToken"]));

            var wrong = await Send("api/User/Authenticate", new { ClientId = "demo-client", ClientSecretKey = "guess", TenantCode = AppFixture.Tenant });
            // A wrong secret answers an empty body, not a 401.
            Assert.Equal("", await wrong.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task AzureADUserSignsInByPrincipalNameWithTheDirectorysToken()
        {
            // The user signs in by PrincipalName, which differs in case from Email, and the answer
            // names the local UserName.
            AppFixture.Scalar("INSERT INTO MstUser (UserName, EmployeeCode, EmployeeName, PrincipalName, Email, RoleId, Culture, TimeZone, EmpCompany, EditionID, IsAzureADUser, IsActive, CreatedBy) " +
                "VALUES ('ssite', 'E004', 'Sam Site', 'Sam.Site@demo.local', 'sam.site@demo.local', 1, 'en-US', 'W. Europe Standard Time', 'C01', 1, 1, 1, 'test')");
            // Directory sign-in is switched on only for this test. The finally block switches it
            // off so other tests keep password login.
            EquipmentApi.Setting("EnableAzureADAuthentication", "true");
            try
            {
                // The directory token comes from the stub at StubUrl, so a plain HttpClient is
                // used rather than the app's client.
                var issued = await new HttpClient().PostAsync(AppFixture.StubUrl + "azure/demo-tenant/oauth2/v2.0/token", new FormUrlEncodedContent(new Dictionary<string, string>
                    { ["grant_type"] = "password", ["client_id"] = "11111111-2222-3333-4444-555555555555", ["username"] = "Sam.Site@demo.local", ["password"] = "Azure@123" }));
                string azureToken = (string)JObject.Parse(await issued.Content.ReadAsStringAsync())["access_token"];
                var response = await Send("api/User/ValidateUser", new { UserName = "Sam.Site@demo.local", TenantCode = AppFixture.Tenant, azureAdToken = azureToken });
                Assert.Equal("ssite", (string)JObject.Parse(await response.Content.ReadAsStringAsync())["UserName"]);
            }
            finally
            {
                EquipmentApi.Setting("EnableAzureADAuthentication", "false");
            }
        }

        [Fact]
        public async Task ADEnvironmentTellsThePreLoginSettings()
        {
            // The request is sent without a token because these settings are read before sign-in.
            var login = JObject.Parse(await app.CreateClient().GetStringAsync("api/User/GetADEnvironment/DEMO"));
            Assert.True((bool)login["ADEnabled"]);
            Assert.Equal("SAMAccountName", (string)login["ValidationType"]);
            Assert.False((bool)login["IsAzureAD"]);
        }

        [Fact]
        public async Task TokensOfAnotherTenantKeyOrPastTheirExpiryAreRefused()
        {
            var body = new { TenantCode = AppFixture.Tenant, SystemErrorCode = "SESSION_EXPIRED", CreatedBy = "admin" };
            Assert.Equal(HttpStatusCode.OK, (await Send("api/ErrorHandling/addError", body, AppFixture.Token())).StatusCode);
            // The claims are the same, but a key of another tenant or a past expiry must each give
            // 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await Send("api/ErrorHandling/addError", body, AppFixture.Token(signingTenant: "OTHER"))).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await Send("api/ErrorHandling/addError", body, AppFixture.Token(expireHours: -1))).StatusCode);
        }
    }
}
