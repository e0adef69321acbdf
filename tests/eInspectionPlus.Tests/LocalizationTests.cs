/*
 * Tests the localization endpoints, which keep one label value per resource key and culture and
 * answer them by culture, by change time, or as grids with one column per language. Labels fetches
 * a culture's label rows and Label picks one value by key, yielding null when the key is absent,
 * so a null result proves a label is missing. Most tests write their own probe keys; the Save test
 * also overwrites lblSearch. The GetLocalizationData calls go out without a token, while the other
 * calls carry one.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class LocalizationTests
    {
        readonly AppFixture app;
        public LocalizationTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Posts the culture and tenant and parses the reply as an array of rows that each carry a
        /// ResourceKey and a ResourceValue.
        /// </summary>
        async Task<JArray> Labels(string culture) =>
            JArray.Parse(await app.Post("api/Localization/GetLocalization", new { UserCulture = culture, TenantCode = AppFixture.Tenant }, AppFixture.Token()));

        /// <summary>
        /// Casting a missing token to string gives null, so this answers null both when no row has
        /// the key and when the row has no value.
        /// </summary>
        static string Label(JArray labels, string key) => (string)labels.FirstOrDefault(l => (string)l["ResourceKey"] == key)?["ResourceValue"];

        [Fact]
        public async Task GetLocalizationAnswersTheLabelsOfEachCulture()
        {
            Assert.Equal("User name", Label(await Labels("en-US"), "lblUserName"));
            Assert.Equal("Benutzername", Label(await Labels("de-DE"), "lblUserName"));
            // An unknown culture answers an empty array rather than falling back to another
            // language.
            Assert.Empty(await Labels("xx-XX"));
        }

        [Fact]
        public async Task GetLocalizationDataAnswersTheLabelsChangedSinceTheLastSync()
        {
            // The sync time lies one minute in the past and is written in the sortable "s" form
            // (yyyy-MM-ddTHH:mm:ss), so the label saved next counts as changed after it.
            string before = DateTime.UtcNow.AddMinutes(-1).ToString("s");
            // ResourceValueList is positional: the first value belongs to the first language
            // column, en-US, and the second to de-DE, the column order GetLocalMasterData reports.
            await app.Post("api/Localization/Save", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, InsertedBy = "admin",
                LanguageData = new[] { new { ResourceKey = "lblSyncProbe", ResourceValueList = new[] { "Probe", "Probe DE" }, IsForMobileWeb = 1 } }  }, AppFixture.Token());

            var since = JArray.Parse(await app.Post("api/Localization/GetLocalizationData", new { LanguageCode = "de-DE", TenantCode = AppFixture.Tenant, LastSyncDate = before }));
            Assert.Equal("Probe DE", Label(since, "lblSyncProbe"));
            // A label that was not touched since the sync time must be absent, so the reply holds
            // changes only, not the full set.
            Assert.Null(Label(since, "lblPassword"));

            // A sync time one minute ahead lies after the save, so even the probe label must be
            // left out.
            string after = DateTime.UtcNow.AddMinutes(1).ToString("s");
            var none = JArray.Parse(await app.Post("api/Localization/GetLocalizationData", new { LanguageCode = "de-DE", TenantCode = AppFixture.Tenant, LastSyncDate = after }));
            Assert.Null(Label(none, "lblSyncProbe"));
        }

        [Fact]
        public async Task GetLocalMasterDataAnswersERPLanguagesColumnsAndLabels()
        {
            var data = JObject.Parse(await app.Post("api/Localization/GetLocalMasterData", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, Company = "C01" }, AppFixture.Token()));
            Assert.Contains(data["ERPLanguageList"], l => (string)l["Text"] == "German (DE)" && (string)l["Value"] == "DE");
            // Only the first two columns are fixed here, because other tests can add languages
            // such as it-IT.
            Assert.Equal(new[] { "en-US", "de-DE" }, data["LangColumns"].Select(c => (string)c["Value"]).Take(2));
            var login = data["Locals"].First(l => (string)l["ResourceKey"] == "btnLogin");
            // The values of a key follow the LangColumns order.
            Assert.Equal(new[] { "Sign in", "Anmelden" }, login["ResourceValueList"].Select(v => (string)v).Take(2));
        }

        [Fact]
        public async Task GetAllLocalDataAnswersEveryKeyWithItsValuesInColumnOrder()
        {
            var data = JObject.Parse(await app.Post("api/Localization/GetAllLocalData", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant }, AppFixture.Token()));
            var company = data["Locals"].First(l => (string)l["ResourceKey"] == "lblCompany");
            Assert.Equal(new[] { "Company", "Firma" }, company["ResourceValueList"].Select(v => (string)v).Take(2));
            // The list length must equal the column count, so every key has one slot per language.
            Assert.Equal(data["LangColumns"].Count(), company["ResourceValueList"].Count());
        }

        [Fact]
        public async Task AddNewLangaugeAddsItsColumnOnce()
        {
            var body = new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, ERPLanguageCode = "IT", GMAPLanguageCode = "it", LanguageCode = "it-IT", Description = "Italiano", UserName = "admin" };
            // The reply code tells a new language (1) from one already present (2); the language
            // must then appear as a column, and its description must be stored in MstCulture.
            Assert.Equal("1", await app.Post("api/Localization/AddNewLangauge", body, AppFixture.Token()));
            Assert.Equal("2", await app.Post("api/Localization/AddNewLangauge", body, AppFixture.Token()));

            var columns = JArray.Parse(await app.Post("api/Localization/GetLocalizationColumns", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant }, AppFixture.Token()));
            Assert.Contains(columns, c => (string)c["Value"] == "it-IT");
            Assert.Equal("Italiano", AppFixture.Scalar("SELECT CultureDesc FROM MstCulture WHERE CultureCode = 'it-IT'"));
        }

        [Fact]
        public async Task UpdateLangaugeKeysInsertsUpdatesAndDeletesKeys()
        {
            await app.Post("api/Localization/Save", new { EmployeeCode = "E001", TenantCode = AppFixture.Tenant, InsertedBy = "admin",
                LanguageData = new[] { new { ResourceKey = "lblKeysOld", ResourceValueList = new[] { "Old", "Alt" }, IsForMobileWeb = 0 },
                                       new { ResourceKey = "lblKeysGone", ResourceValueList = new[] { "Gone", "Weg" }, IsForMobileWeb = 0 } }  }, AppFixture.Token());
            // One request inserts a new key, changes an existing one and removes a third, all
            // three set up by the Save call above.
            var body = new
            {
                EmployeeCode = "E001", TenantCode = AppFixture.Tenant, UserName = "admin",
                NewLangList = new[] { new { ResourceKey = "lblKeysNew", ResourceValueList = new[] { "New, fresh", "Neu|frisch" } } },
                UpdateLangList = new[] { new { ResourceKey = "lblKeysOld", ResourceValueList = new[] { "Older", "Älter" } } },
                DeleteLangList = new[] { "lblKeysGone" }
            };
            // The reply is a JSON-quoted string of three pipe-joined results, each 1 here because
            // all three lists were applied.
            Assert.Equal("\"1|1|1\"", await app.Post("api/Localization/UpdateLangaugeKeys", body, AppFixture.Token()));

            var german = await Labels("de-DE");
            // The pipe in "Neu|frisch" is dropped on save, so the value reads back as "Neufrisch".
            Assert.Equal("Neufrisch", Label(german, "lblKeysNew"));
            Assert.Equal("Älter", Label(german, "lblKeysOld"));
            Assert.Null(Label(german, "lblKeysGone"));
        }

        [Fact]
        public async Task SaveUpdatesAndInsertsLabelsOfEveryLanguage()
        {
            var body = new
            {
                EmployeeCode = "E001", TenantCode = AppFixture.Tenant, InsertedBy = "admin",
                LanguageData = new[] { new { ResourceKey = "lblSearch", ResourceValueList = new[] { "Find", "Finden" }, IsForMobileWeb = 1 },
                                       new { ResourceKey = "lblSaveProbe", ResourceValueList = new[] { "Saved, done", "Gespeichert" }, IsForMobileWeb = 0 } }
            };
            // Without a bearer token the same body is refused with 401.
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, await app.StatusWithoutToken("api/Localization/Save", body));
            Assert.Equal("\"1|1|0\"", await app.Post("api/Localization/Save", body, AppFixture.Token()));
            Assert.Equal("Finden", Label(await Labels("de-DE"), "lblSearch"));
            // The comma in "Saved, done" is dropped on save, while the German value, which has no
            // comma, is stored as sent.
            Assert.Equal("Saved done", Label(await Labels("en-US"), "lblSaveProbe"));
            Assert.Equal("Gespeichert", Label(await Labels("de-DE"), "lblSaveProbe"));
            // The request's InsertedBy ends up in the ModifiedBy column of the lblSearch row, read
            // straight from MstLocalization.
            Assert.Equal("admin", AppFixture.Scalar("SELECT ModifiedBy FROM MstLocalization WHERE ResourceKey = 'lblSearch'"));
        }
    }
}
