/*
 * Drives the key vault, Azure AD configuration and directory lookup endpoints through the shared
 * app fixture, posting each call with one bearer token taken when the test instance is built. The
 * vault test saves settings through the API and flips flags straight in the database with
 * AppFixture.Scalar, so it puts those flags back in a finally block. The directory test checks
 * user search, group membership, group listing and the Windows directory list against fixed
 * expected names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>
    /// Joining the "App" collection makes xUnit share one AppFixture with the other classes in it
    /// and run them one after another, so the direct database edits here don't overlap with other
    /// tests' requests.
    /// </summary>
    [Collection("App")]
    public class KeyVaultAndDirectoryTests
    {
        readonly AppFixture app;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own token.
        /// </summary>
        readonly string token = AppFixture.Token();
        public KeyVaultAndDirectoryTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Prefixes the route with api/, posts with the token and parses whatever JSON comes back,
        /// so callers can cast a bare number, an object or an array.
        /// </summary>
        async Task<JToken> Call(string route, object body) => JToken.Parse(await app.Post("api/" + route, body, token));

        [Fact]
        public async Task ASettingMarkedForTheVaultThatTheVaultLacksFails()
        {
            // The vault URL points under the fixture's stub base address, and the test expects
            // that vault to hold no SMTPAuthUser secret.
            var vault = new { EnableKeyVault = true, KeyVaultURL = AppFixture.StubUrl + "keyvault/demo-vault/", ClientID = "11111111-2222-3333-4444-555555555555", TenantID = "demo-tenant", ClientSecret = "demo-azure-secret" };
            // The vault settings travel as a JSON string inside the body, and the save answers 1.
            Assert.Equal(1, (int)await Call("KeyVaultConfig/SaveKeyVaultConfig", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", KeyVaultInfo = JsonConvert.SerializeObject(vault) }));
            // Marks one setting as held in the vault directly in the database, so reading the app
            // configuration has to look it up there.
            AppFixture.Scalar("UPDATE MstApplicationConfiguration SET IsKeyVault = 1 WHERE `Key` = 'SMTPAuthUser'");
            var settings = new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserID = "1" };
            try
            {
                // The failure comes out as an exception from the fixture's Post, whose text must
                // carry the KeyVaultError-prefixed message naming the missing secret.
                var error = await Assert.ThrowsAnyAsync<Exception>(() => app.Post("api/AppConfig/GetAppConfig", settings, token));
                Assert.Contains("KeyVaultError|Secret SMTPAuthUser is missing on Azure key vault.", error.ToString());
            }
            finally
            {
                // Both database changes are undone even when an assertion fails, because the other
                // tests in the collection read the same configuration rows.
                AppFixture.Scalar("UPDATE MstApplicationConfiguration SET IsKeyVault = 0 WHERE `Key` = 'SMTPAuthUser'");
                AppFixture.Scalar("UPDATE MstKeyVaultConfiguration SET EnableKeyVault = 0");
                await app.Post("api/AppConfig/GetAppConfig", settings, token);
            }
        }

        [Fact]
        public async Task AzureADSetupIsSavedAndReadBack()
        {
            var who = new { TenantCode = AppFixture.Tenant, CurrentUser = "admin" };
            // Only the domain name is changed, and the whole object is sent back as a JSON string,
            // so every other field is saved as it was read.
            var config = await Call("AzureADConfiguration/GetAzureConfguration", who);
            config["DomainName"] = "fleet.demo.local";
            Assert.Equal(1, (int)await Call("AzureADConfiguration/Save", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", AzureAdConfig = config.ToString() }));
            // Reading back by the ServiceID shows both the new domain and that ModifiedBy took the
            // CurrentUser of the save.
            var saved = await Call("AzureADConfiguration/GetAzureConfguration", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", ServiceID = (string)config["ServiceID"] });
            Assert.Equal(("fleet.demo.local", "admin"), ((string)saved["DomainName"], (string)saved["ModifiedBy"]));
        }

        [Fact]
        public async Task DirectoryPickersListUsersAndGroups()
        {
            // Single throws unless the search for "pet" matches exactly one user.
            var users = await Call("User/GetAzureADUserList", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", FilterByType = "user", SearchUser = "pet" });
            Assert.Equal("pplanner@demo.local", (string)users.Single()["userName"]);
            // the members of a group and of its nested groups, users only
            var members = await Call("User/GetAzureADUserList", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", FilterByType = "group", FilterByGroup = "b1b2c3d4-0000-0000-0000-000000000002" });
            // The members are sorted before comparing, so the order the endpoint returns them in
            // does not matter.
            Assert.Equal(new[] { "admin@demo.local", "pplanner@demo.local" }, members.Select(u => (string)u["userName"]).OrderBy(u => u));
            var groups = await Call("User/GetAzureAdGroups", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin", SearchGroup = "" });
            // Unlike the members, the groups are compared in the order they come back.
            Assert.Equal(new[] { "Fleet staff", "Inspectors" }, groups.Select(g => (string)g["groupName"]));
            // the Windows directory leaves the disabled account out
            var adUsers = await Call("User/GetADUserList", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", SearchUser = "", FilterByRoot = "false" });
            Assert.Equal(new[] { "ddirectory", "svcreader" }, adUsers.Select(u => (string)u["userName"]));
        }
    }
}
