/*
 * Tests notification rules, each tying a module, an action, a company and a service centre to
 * recipients with their email and push timing. Rule builds the request; Saved posts it as a JSON
 * string and then takes the highest NotifSetupId stored for that action, company and centre, which
 * is the rule just saved. List and Edit read rules back through the list and edit endpoints. Each
 * test saves a different action, company and centre combination, so no save trips the duplicate
 * check because of another test. One test hides a functional point in the database and restores it
 * in a finally block.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class NotificationSetUpTests
    {
        readonly AppFixture app;
        public NotificationSetUpTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Each ListNotifAdv entry is one recipient type: SendToId 1 gets immediate email and push,
        /// and SendToId 3 gets a delayed summary email and no push; Edit reads them back under the
        /// names User and Admin.
        /// </summary>
        static object Rule(short module, int action, string company, string serviceCenter) => new
        {
            TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserId = 1, ModuleId = module, ActionId = action, IsDefault = false,
            Company = company, ServiceCenter = serviceCenter, CountryCode = "1", EmailGenTo = "fleet@demo.local", CreatedBy = "admin", CreatedOn = DateTime.UtcNow,
            ListNotifAdv = new[] { new { SendToId = 1, Email = "Immediate", EmailIsSum = false, Push = "Immediate" }, new { SendToId = 3, Email = "Delayed", EmailIsSum = true, Push = "" } }
        };

        async Task<JObject> Call(string job, object body) => JObject.Parse(await app.Post("api/NotificationSetUp/" + job, body, AppFixture.Token()));

        async Task<int> Saved(short module, int action, string company, string serviceCenter)
        {
            await Call("Save", new { NotificationSetUp = JsonConvert.SerializeObject(Rule(module, action, company, serviceCenter)) });
            // MAX picks the newest rule of that action, company and centre, which is the one just
            // saved.
            return Convert.ToInt32(AppFixture.Scalar($"SELECT MAX(NotifSetupId) FROM TrnNotifSetup WHERE FunctionalPointId = {action} AND Company = '{company}' AND ServiceCenter = '{serviceCenter}'"));
        }

        /// <summary>
        /// MasterRequest is a nested JSON string that carries paging and sorting, while ActionId
        /// "0" and an empty ServiceCenter let the C02 rule on SC03 show up.
        /// </summary>
        async Task<JArray> List(string module, string company) => JArray.Parse(await app.Post("api/NotificationSetUp/GetNotifList", new
        {
            EmployeeCode = "E001", TenantCode = AppFixture.Tenant, UserId = "1", ModuleId = module, ActionId = "0", Company = company, ServiceCenter = "",
            MasterRequest = JsonConvert.SerializeObject(new { TenantCode = AppFixture.Tenant, Sorting = "action", SortOrder = "asc", PageIndex = 1, PageSize = 10 })
        }, AppFixture.Token()));

        async Task<JObject> Edit(int id) => await Call("Edit", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, NotifSetUpId = id.ToString(), UserId = "1" });

        [Fact]
        public async Task GetNotifListShowsTheRentalRulesWhenNoModuleIsChosen()
        {
            int id = await Saved(3, 1, "C02", "SC03");
            // With module "0" the list still holds the rule saved for module 3, which comes back
            // named Rental.
            var rule = (await List("0", "C02")).Single(r => (int)r["NotifSetUpId"] == id);
            Assert.Equal("Rental", (string)rule["ModuleName"]);
            Assert.Equal("CheckIn", (string)rule["ActionName"]);
            Assert.Equal("SC03", (string)rule["ServiceCenter"]);

            // Hiding functional point 1 leaves the rule on the list but without an action name.
            AppFixture.Scalar("UPDATE MstNotifFunctionalPoint SET IsVisible = 0 WHERE FunctionalPointNo = 1");
            try
            {
                Assert.Null((string)(await List("0", "C02")).Single(r => (int)r["NotifSetUpId"] == id)["ActionName"]);
            }
            finally
            {
                // Visibility is restored even when the assertion fails.
                AppFixture.Scalar("UPDATE MstNotifFunctionalPoint SET IsVisible = 1 WHERE FunctionalPointNo = 1");
            }
        }

        [Fact]
        public async Task GetNotifListAnswersOneEmptyFormWhenNothingMatches()
        {
            // Module 5 has no rule for C02, yet the reply is one row with TotalCount 0 that
            // carries the dropdowns for an empty form.
            var only = Assert.Single(await List("5", "C02"));
            Assert.Equal(0, (int)only["TotalCount"]);
            Assert.Equal(new[] { "CheckIn", "Inspection", "CheckOut" }, only["Actions"].Select(a => (string)a["Text"]));
            // The company list starts with an All entry before the real codes.
            Assert.Equal(new[] { "All", "C01", "C02" }, only["Companies"].Select(c => (string)c["Value"]));
        }

        [Fact]
        public async Task AddAnswersTheDropdownsOfAModule()
        {
            var form = await Call("Add", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, ModuleId = "2", UserId = "1" });
            Assert.Equal(new[] { "RentReady", "Repair", "ErrorMessage", "CheckIn", "Inspection", "CheckOut" }, form["Actions"].Select(a => (string)a["Text"]));
            Assert.Equal(new[] { "User", "Customer", "Admin", "Administrator" }, form["SendToList"].Select(a => (string)a["Text"]));
            Assert.Contains(form["CountryCodes"], c => (string)c["Text"] == "Germany - (49)");
            // FunctionalPointSendToMapping is itself a JSON string inside the reply, so it is
            // parsed a second time; here recipient 2 is disabled for action 21.
            Assert.Contains(JArray.Parse((string)form["FunctionalPointSendToMapping"]), m => (int)m["FunctionalPointNo"] == 21 && (int)m["SendToId"] == 2 && !(bool)m["IsEnable"]);
        }

        [Fact]
        public async Task GetActionAnswersTheActionsOfAModule()
        {
            var actions = await Call("GetAction", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, ModuleId = "5" });
            // The values are action ids as strings, and module 5 offers three of them.
            Assert.Equal(new[] { "1", "2", "4" }, actions["Actions"].Select(a => (string)a["Value"]));
        }

        [Fact]
        public async Task GetServiceCenterAnswersTheUsersServiceCentersOfACompany()
        {
            var centers = await Call("GetServiceCenter", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, Company = "C02", UserId = "1" });
            // Text joins the centre name and code, while Value holds the code alone.
            Assert.Contains(centers["ServiceCenters"], s => (string)s["Text"] == "South Workshop - (SC03)" && (string)s["Value"] == "SC03");
        }

        [Fact]
        public async Task SaveStoresARuleOnceAndFlagsTheDuplicate()
        {
            var rule = JsonConvert.SerializeObject(Rule(2, 22, "C01", "SC02"));
            // The first save is not a duplicate; repeating the same rule is flagged and answered
            // with the form, with the rule's action preselected.
            Assert.False((bool)(await Call("Save", new { NotificationSetUp = rule }))["ChkDuplicateRecord"]);
            var again = await Call("Save", new { NotificationSetUp = rule });
            Assert.True((bool)again["ChkDuplicateRecord"]);
            Assert.Contains(again["Actions"], a => (string)a["Value"] == "22" && (bool)a["Selected"]);
            // The repeat wrote nothing: one rule row remains, with two recipient rows matching the
            // two ListNotifAdv entries.
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM TrnNotifSetup WHERE FunctionalPointId = 22 AND Company = 'C01' AND ServiceCenter = 'SC02'")));
            Assert.Equal(2L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM TrnNotifSetupAdvanced a JOIN TrnNotifSetup n ON n.NotifSetupId = a.NotifSetupId WHERE n.FunctionalPointId = 22")));
        }

        [Fact]
        public async Task EditReadsASavedRuleBack()
        {
            var rule = await Edit(await Saved(2, 21, "C01", "SC01"));
            Assert.Equal("fleet@demo.local", (string)rule["EmailGenTo"]);
            // Exactly one action is selected, the saved action 21, shown as RentReady.
            Assert.Equal("RentReady", (string)rule["Actions"].Single(a => (bool)a["Selected"])["Text"]);
            // Recipients come back in the saved order, with their type names filled in.
            Assert.Equal(new[] { "User:Immediate", "Admin:Delayed" }, rule["ListNotifAdv"].Select(a => (string)a["SendToName"] + ":" + (string)a["Email"]));
        }

        [Fact]
        public async Task UpdateChangesTheRecipientsAndTheirTimes()
        {
            int id = await Saved(2, 29, "C01", "SC01");
            // The edit reply becomes the update body once the tenant and ModifiedBy are set on it.
            var rule = await Edit(id);
            rule["TenantCode"] = AppFixture.Tenant;
            rule["EmailGenTo"] = "ops@demo.local";
            rule["ModifiedBy"] = "admin";
            rule["ListNotifAdv"][0]["Email"] = "Delayed";
            // Update takes the rule as a JSON string, as Save does.
            await Call("Update", new { NotificationSetUp = rule.ToString() });

            var updated = await Edit(id);
            Assert.Equal("ops@demo.local", (string)updated["EmailGenTo"]);
            Assert.Equal("Delayed", (string)updated["ListNotifAdv"][0]["Email"]);
        }

        [Fact]
        public async Task DeleteTakesTheRuleOffTheList()
        {
            int id = await Saved(3, 4, "C01", "SC01");
            // The delete carries a DeleteDate in the sortable format, and its reply is not read.
            await app.Post("api/NotificationSetUp/Delete", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, NotifSetUpId = id.ToString(), DeleteDate = DateTime.UtcNow.ToString("s") }, AppFixture.Token());
            Assert.DoesNotContain(await List("3", "C01"), r => (int)r["NotifSetUpId"] == id);
            // The rule's two recipient rows are kept and marked IsDelete = 1.
            Assert.Equal(2L, Convert.ToInt64(AppFixture.Scalar($"SELECT COUNT(*) FROM TrnNotifSetupAdvanced WHERE NotifSetupId = {id} AND IsDelete = 1")));
        }
    }
}
