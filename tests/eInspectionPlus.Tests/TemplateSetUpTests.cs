/*
 * Drives the notification template setup endpoints. Template builds a template request and Saved
 * posts it to Save as a serialized string, then reads the new row's id back from
 * TrnNotifTemplateSetup. List and Edit read templates through GetTemplatesList and Edit, and the
 * remaining tests call the dropdown lookups for modules, actions, placeholders and service
 * centres. Each test uses its own mix of action, company, culture and type so the rows it adds to
 * the shared database stay apart, and master table changes are undone in finally blocks.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class TemplateSetUpTests
    {
        readonly AppFixture app;
        public TemplateSetUpTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Subject and body carry the &lt;%UnitNo%&gt; and &lt;%ServiceCenter%&gt; placeholders,
        /// which Edit later returns as written. Type defaults to email.
        /// </summary>
        static object Template(int action, string company, string culture, string type = "email") => new
        {
            TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserId = 1, ModuleId = 2, ActionId = action, IsDefault = false, Company = company,
            ServiceCenter = "SC01", Type = type, LanguageCode = culture, SendToId = 1, IsSummarized = false, Subject = "Unit <%UnitNo%> is ready",
            TemplateBody = "<p>Unit <%UnitNo%> at <%ServiceCenter%></p>", IsActive = true, DeviceId = 1, CreatedBy = "admin", CreatedOn = DateTime.UtcNow
        };

        async Task<JObject> Call(string job, object body) => JObject.Parse(await app.Post("api/TemplateSetUp/" + job, body, AppFixture.Token()));

        async Task<int> Saved(int action, string company, string culture)
        {
            // Save expects the template as a JSON string in the TemplateSetUp field. MAX picks the
            // highest id, meaning the latest row for that action, company and culture.
            await Call("Save", new { TemplateSetUp = JsonConvert.SerializeObject(Template(action, company, culture)) });
            return Convert.ToInt32(AppFixture.Scalar($"SELECT MAX(TemplateSetupId) FROM TrnNotifTemplateSetup WHERE FunctionalPointNo = {action} AND Company = '{company}' AND Culture = '{culture}'"));
        }

        /// <summary>
        /// ModuleId "0" asks for no particular module. Paging and sorting go in MasterRequest,
        /// serialized to a string, here asking for the first ten rows sorted by language.
        /// </summary>
        async Task<JArray> List(string module, string company) => JArray.Parse(await app.Post("api/TemplateSetUp/GetTemplatesList", new
        {
            EmployeeCode = "E001", TenantCode = AppFixture.Tenant, UserId = "1", ModuleId = module, ActionId = "0", Type = "", Company = company, ServiceCenter = "",
            MasterRequest = JsonConvert.SerializeObject(new { TenantCode = AppFixture.Tenant, Sorting = "lang", SortOrder = "asc", PageIndex = 1, PageSize = 10 })
        }, AppFixture.Token()));

        async Task<JObject> Edit(int id) => await Call("Edit", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, TemplateSetUpId = id.ToString(), UserId = "1" });

        [Fact]
        public async Task GetTemplatesListShowsTheEquipmentTemplatesWhenNoModuleIsChosen()
        {
            int id = await Saved(22, "C02", "en-US");
            var template = (await List("0", "C02")).Single(t => (int)t["TemplateSetUpId"] == id);
            Assert.Equal("Repair", (string)template["ActionName"]);
            Assert.Equal("User", (string)template["SendToName"]);
            Assert.Equal("en-US", (string)template["LanguageCode"]);

            // Hiding functional point 22 keeps the template in the list but leaves its ActionName
            // null. The finally block makes the point visible again for other tests.
            AppFixture.Scalar("UPDATE MstNotifFunctionalPoint SET IsVisible = 0 WHERE FunctionalPointNo = 22");
            try
            {
                Assert.Null((string)(await List("0", "C02")).Single(t => (int)t["TemplateSetUpId"] == id)["ActionName"]);
            }
            finally
            {
                AppFixture.Scalar("UPDATE MstNotifFunctionalPoint SET IsVisible = 1 WHERE FunctionalPointNo = 22");
            }
        }

        [Fact]
        public async Task GetTemplatesListAnswersOneEmptyFormWhenNothingMatches()
        {
            // Module 5 has no templates, yet the list still answers one row with TotalCount 0,
            // which carries the type options email, sms and push.
            var only = Assert.Single(await List("5", "C02"));
            Assert.Equal(0, (int)only["TotalCount"]);
            Assert.Equal(new[] { "email", "sms", "push" }, only["Types"].Select(t => (string)t["Value"]));
        }

        [Fact]
        public async Task AddAnswersTheDropdownsWithoutTheAdminRecipients()
        {
            var form = await Call("Add", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, ModuleId = "2", UserId = "1" });
            // Only User and Customer are offered as recipients.
            Assert.Equal(new[] { "User", "Customer" }, form["SendToList"].Select(s => (string)s["Text"]));
            Assert.Contains(form["Languages"], l => (string)l["Value"] == "de-DE");
            Assert.Equal(new[] { "iOS", "Android" }, form["DeviceTypes"].Select(d => (string)d["Text"]));
        }

        [Fact]
        public async Task GetActionAnswersTheActionsOfAModule()
        {
            var actions = await Call("GetAction", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, ModuleId = "2" });
            Assert.Equal(new[] { "RentReady", "Repair", "ErrorMessage", "CheckIn", "Inspection", "CheckOut" }, actions["Actions"].Select(a => (string)a["Text"]));
        }

        [Fact]
        public async Task GetTemplateAttributesAnswersThePlaceholdersOfAnActionAndType()
        {
            var attributes = await Call("GetTemplateAttributes", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, FunctId = "21", Type = "Email", IsSummarized = "false" });
            Assert.Equal(new[] { "<%UnitNo%>", "<%ServiceCenter%>", "<%EmployeeName%>", "<%currDate%>" }, attributes["TempAttrib"].Select(a => (string)a["AttributeValue"]));
        }

        [Fact]
        public async Task GetServiceCenterAnswersTheUsersServiceCentersOfACompany()
        {
            var centers = await Call("GetServiceCenter", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, Company = "C01", UserId = "1" });
            // The centres come back in the order SC02, SC01.
            Assert.Equal(new[] { "SC02", "SC01" }, centers["ServiceCenters"].Select(s => (string)s["Value"]));
        }

        [Fact]
        public async Task SaveStoresATemplateOnceAndFlagsTheDuplicate()
        {
            var template = JsonConvert.SerializeObject(Template(21, "C02", "de-DE", "sms"));
            // The same serialized template is saved twice. Only the second save reports
            // ChkDuplicateRecord, and just one row exists afterwards. That row holds DeviceId 0
            // even though Template sends 1 for this sms template.
            Assert.False((bool)(await Call("Save", new { TemplateSetUp = template }))["ChkDuplicateRecord"]);
            Assert.True((bool)(await Call("Save", new { TemplateSetUp = template }))["ChkDuplicateRecord"]);
            Assert.Equal(0, Convert.ToInt32(AppFixture.Scalar("SELECT MAX(DeviceId) FROM TrnNotifTemplateSetup WHERE Company = 'C02' AND Type = 'sms'")));
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM TrnNotifTemplateSetup WHERE Company = 'C02' AND Type = 'sms'")));
        }

        [Fact]
        public async Task EditReadsASavedTemplateBackWithItsPlaceholders()
        {
            // Edit marks the saved culture as the selected language and lists the four
            // placeholders of action 21, the same ones GetTemplateAttributes answers.
            var template = await Edit(await Saved(21, "C01", "de-DE"));
            Assert.Equal("Unit <%UnitNo%> is ready", (string)template["Subject"]);
            Assert.Equal("de-DE", (string)template["Languages"].Single(l => (bool)l["Selected"])["Value"]);
            Assert.Equal(4, template["TempAttrib"].Count());
        }

        [Fact]
        public async Task UpdateChangesSubjectAndBody()
        {
            int id = await Saved(29, "C02", "en-US");
            var template = await Edit(id);
            // The Edit answer, with TenantCode added, is sent back as the Update payload, so all
            // other fields keep their saved values.
            template["TenantCode"] = AppFixture.Tenant;
            template["Subject"] = "Error on <%transactionid%>";
            template["TemplateBody"] = "<p><%ErrorMessage%></p>";
            await Call("Update", new { TemplateSetUp = template.ToString() });

            var updated = await Edit(id);
            Assert.Equal("Error on <%transactionid%>", (string)updated["Subject"]);
            Assert.Equal("<p><%ErrorMessage%></p>", (string)updated["TemplateBody"]);
        }

        [Fact]
        public async Task DeleteTakesTheTemplateOffTheList()
        {
            int id = await Saved(22, "C01", "de-DE");
            // DeleteDate is sent in the sortable "s" format.
            await app.Post("api/TemplateSetUp/Delete", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, TemplateSetUpId = id.ToString(), DeleteDate = DateTime.UtcNow.ToString("s") }, AppFixture.Token());
            Assert.DoesNotContain(await List("2", "C01"), t => (int)t["TemplateSetUpId"] == id);
        }
    }
}
