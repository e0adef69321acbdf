/*
 * Exercises the AppConfig API, and a few routes it works with, through the in-process app. Call
 * posts JSON under api/AppConfig with a fresh fixture token and parses whatever comes back.
 * Setting reads one value straight from MstApplicationConfiguration to check what a call stored.
 * Every class in the "App" collection shares one database and one cache, so tests that insert rows
 * remove them in finally. Within a test, later asserts often depend on changes made by its earlier
 * calls. The tests cover login settings and labels, app versions, edits that need a directory
 * check, cache clearing, the mail test, intro screens, job codes and their settings, the logo
 * upload and the company settings page.
 */
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>
    /// The collection attribute hands this class the shared AppFixture and keeps it from running at
    /// the same time as the other classes that use it.
    /// </summary>
    [Collection("App")]
    public class AppConfigTests
    {
        readonly AppFixture app;
        public AppConfigTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// The answer is parsed as a JToken, not a JObject, because these routes answer arrays,
        /// objects, strings, numbers or booleans.
        /// </summary>
        async Task<JToken> Call(string job, object body) => JToken.Parse(await app.Post("api/AppConfig/" + job, body, AppFixture.Token()));

        /// <summary>
        /// ExecuteScalar gives null when no row has the key, so Setting answers null for a missing
        /// setting. The test of deleted job code settings relies on this.
        /// </summary>
        static string Setting(string key) => (string)AppFixture.Scalar($"SELECT `Value` FROM MstApplicationConfiguration WHERE `Key` = '{key}'");

        /// <summary>
        /// Builds an Edit list that turns on directory sign-in against an LDAP address on loopback.
        /// Only the password and MessageDelay vary. MessageDelay serves as the marker that shows
        /// whether the whole list was stored.
        /// </summary>
        static object[] DirectoryCheck(string password, string messageDelay) => new object[]
        {
            new { Key = "EnableADAuthentication", Value = "true" }, new { Key = "ADLDAPPath", Value = "LDAP://127.0.0.1/DC=demo,DC=local" },
            new { Key = "ADUserName", Value = "svcreader" }, new { Key = "ADPassword", Value = password }, new { Key = "ADRoot", Value = "" },
            new { Key = "ADFilter", Value = "" }, new { Key = "ValidationType", Value = "SAMAccountName" }, new { Key = "MessageDelay", Value = messageDelay }
        };

        [Fact]
        public async Task GetConfigLocalizeValuesAnswersTheLoginSettingsAndLabels()
        {
            // With UserCulture de-DE, the labels come back in German. btnLogin, for example, reads
            // "Anmelden".
            var values = await Call("GetConfigLocalizeValues", new { TenantCode = AppFixture.Tenant, UserCulture = "de-DE" });
            var keys = values["listAppConfig"].Select(a => (string)a["Key"]).ToList();
            Assert.Contains("OTPUserDomains", keys);
            // SMTPAuthPwd is left out of this answer, while OTPUserDomains is included.
            Assert.DoesNotContain("SMTPAuthPwd", keys);
            Assert.Contains(values["listlocal"], l => (string)l["ResourceKey"] == "btnLogin" && (string)l["ResourceValue"] == "Anmelden");
        }

        [Fact]
        public async Task GetAppConfigOnLoginAnswersTheLoginSettingsWithoutAToken()
        {
            var settings = await Call("GetAppConfigOnLogin", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin" });
            // CacheTimeOut is answered with its value, and OTPExpireMins is not answered at all.
            Assert.Equal("30", (string)settings.Single(a => (string)a["Key"] == "CacheTimeOut")["Value"]);
            Assert.DoesNotContain(settings, a => (string)a["Key"] == "OTPExpireMins");
        }

        [Fact]
        public async Task GetAppVersionsAnswersThePlatformsActiveOrRetiredVersions()
        {
            // IsActive is passed as the string "true" or "false" and picks the platform's active
            // or retired versions. Here that is one active version with BuildNo 100 and one
            // retired version, 0.9.0.
            var active = await Call("GetAppVersions", new { TenantCode = AppFixture.Tenant, IsActive = "true", AppPlatform = "eInspectionPlusAndroid" });
            Assert.Equal(1, (int)active["TotalCount"]);
            Assert.Equal("100", (string)active["AppVersions"][0]["BuildNo"]);
            var retired = await Call("GetAppVersions", new { TenantCode = AppFixture.Tenant, IsActive = "false", AppPlatform = "eInspectionPlusAndroid" });
            Assert.Equal("0.9.0", (string)retired["AppVersions"].Single()["VersionId"]);
        }

        [Fact]
        public async Task GetAppConfigAnswersVisibleSettingsWithChoicesAndJobCodeActivities()
        {
            var all = await Call("GetAppConfig", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserID = "1" });
            var validation = all["ApplicationConfigurations"].Single(a => (string)a["Key"] == "ValidationType");
            // EnumData is a JSON array stored as a string inside the answer, so it is parsed a
            // second time. Its choices come in this order.
            Assert.Equal(new[] { "SAMAccountName", "UserPrincipalName" }, JArray.Parse((string)validation["EnumData"]).Select(e => (string)e["Value"]));
            Assert.DoesNotContain(all["ApplicationConfigurations"], a => (string)a["Key"] == "ShortDateFormat");
            // Each SOAuthorization entry pairs a company and an activity with an activity number.
            // For C01, checkin has number 1.
            Assert.Contains(all["SOAuthorization"], s => (string)s["Company"] == "C01" && (string)s["ActivityName"] == "checkin" && (int)s["ActivityNo"] == 1);
            // The functional points come back ordered 1, 2, 4.
            Assert.Equal(new[] { 1, 2, 4 }, all["FunctionalPoints"].Select(f => (int)f["FunctionalPointNo"]));

            // a job code setting whose activity has no functional point
            AppFixture.Scalar("INSERT INTO MstApplicationConfiguration (`Key`, `Value`, Company, ServiceCenter, GroupName, ValueType, ConfigurationType, IsVisible, IsEditable, CreatedBy) " +
                "VALUES ('C01_repair_ChargeableJobCodeId', '301', 'all', 'all', 'ServiceOrder', 'string', 1, 1, 1, 'test')");
            // The inserted key follows the Company_Activity_ChargeableJobCodeId pattern, for an
            // activity named repair. The test expects that activity to come back with ActivityNo
            // 0. The finally block deletes the row again, so other tests see only the seeded
            // settings.
            try
            {
                var unmatched = await Call("GetAppConfig", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserID = "1" });
                Assert.Equal(0, (int)unmatched["SOAuthorization"].Single(s => (string)s["ActivityName"] == "repair")["ActivityNo"]);
            }
            finally
            {
                AppFixture.Scalar("DELETE FROM MstApplicationConfiguration WHERE `Key` = 'C01_repair_ChargeableJobCodeId'");
            }
        }

        [Fact]
        public async Task EditStoresSettingsAndTheIosVersion()
        {
            // A PUT is sent by hand because the fixture's Post helper only posts. The body changes
            // ShowPassword and VersionCode.
            var client = app.CreateClient();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", AppFixture.Token());
            var body = new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", AppConfig = new[] { new { Key = "ShowPassword", Value = "false", ModifiedBy = "admin" }, new { Key = "VersionCode", Value = "1.2.3", ModifiedBy = "admin" } } };
            var response = await client.PutAsync("api/AppConfig/ShowPassword", new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            // The PUT answers the list of stored settings, and ShowPassword now reads false.
            Assert.Contains(JArray.Parse(await response.Content.ReadAsStringAsync()), a => (string)a["Key"] == "ShowPassword" && (string)a["Value"] == "false");
            // The cache is cleared with CallFrom keyvaultsetup before the settings are read back
            // below.
            await app.Post("api/AppConfig/ClearCache", new { TenantCode = AppFixture.Tenant, CallFrom = "keyvaultsetup" }, AppFixture.Token());

            var read = await Call("GetAppConfig", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001" });
            Assert.Equal("1.2.3", (string)read["ApplicationConfigurations"].Single(a => (string)a["Key"] == "VersionCode")["Value"]);
            // Storing VersionCode 1.2.3 also sets BuildNo on the active iOS version row. The
            // digits without dots give 123.
            Assert.Equal("123", AppFixture.Scalar("SELECT BuildNo FROM MstAppVersions WHERE AppPlatform = 'eInspectionPlusiOS' AND IsActive = 1"));
        }

        [Fact]
        public async Task EditWithDirectorySignInSavesOnlyWhenTheDirectoryAnswers()
        {
            // The first password is refused. Edit answers an empty list and stores none of the
            // settings, so MessageDelay keeps a value other than 7000.
            var refused = await Call("Edit", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", AppConfig = DirectoryCheck("CYFvGONQvHSUkN9l2+ayzoRysJwvuY3sWCfd0bDgym8=", "7000") });
            Assert.Empty(refused);
            Assert.NotEqual("7000", Setting("MessageDelay"));

            // The second password is accepted, and the same list is stored with MessageDelay 7000.
            await Call("Edit", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", AppConfig = DirectoryCheck("O+CZpx5N5fkqbWR/K1w7z7xTpKn84Lz2VopTK1881ME=", "7000") });
            Assert.Equal("7000", Setting("MessageDelay"));
        }

        [Fact]
        public async Task SettingsTheirChangesAndTheMailTestNeedAToken()
        {
            // Each of these POST routes answers 401 when no bearer token is sent.
            foreach (string job in new[] { "GetAppConfig", "UpdateAppSettings", "Edit", "TestMail" })
                Assert.Equal(HttpStatusCode.Unauthorized, await app.StatusWithoutToken("api/AppConfig/" + job, new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001" }));
            // The PUT route is checked separately because StatusWithoutToken only sends POSTs.
            var put = await app.CreateClient().PutAsync("api/AppConfig/ShowPassword", new StringContent(JsonConvert.SerializeObject(new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001" }), Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Unauthorized, put.StatusCode);
        }

        [Fact]
        public async Task ClearCacheRemovesTheLeaveAndHolidayCachesOfTheCompany()
        {
            // Takes the distributed cache from the app's own services, so values set here are the
            // ones ClearCache sees.
            var cache = app.Services.GetRequiredService<IDistributedCache>();
            // Cache keys are built as prefix, then tenant, then company. For example, EmpLeaves
            // with DEMO and C01 gives EmpLeavesDEMOC01.
            cache.SetString("EmpLeavesDEMOC01", "cached");
            cache.SetString("OrgHolidaysDEMOC02", "cached");
            // Clearing with CallFrom eetsettings for company C01 removes C01's leave cache. C02's
            // holiday cache stays.
            await app.Post("api/AppConfig/ClearCache", new { TenantCode = AppFixture.Tenant, CallFrom = "eetsettings", Company = "C01" }, AppFixture.Token());
            Assert.Null(cache.GetString("EmpLeavesDEMOC01"));
            Assert.Equal("cached", cache.GetString("OrgHolidaysDEMOC02"));
        }

        [Fact]
        public async Task TestMailReachesTheSmtpServerOrAnswersFalse()
        {
            // Mail builds a TestMail body for plain SMTP without authentication, sent to a host on
            // loopback. Only the port varies.
            object Mail(string port) => new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", isSSL = "false", From = "settings-test@demo.local", UserName = "mailer@demo.local",
                Password = "secret", EmailId = "admin@demo.local", Host = "127.0.0.1", Port = port, ISSMTPAuth = "false", ClientId = "", tenantId = "", ClientSecretKey = "" };
            Assert.True((bool)await Call("TestMail", Mail(Environment.GetEnvironmentVariable("EIP_SMTP_PORT") ?? "2525")));
            var messages = JArray.Parse(await new HttpClient().GetStringAsync($"http://127.0.0.1:{Environment.GetEnvironmentVariable("EIP_STUB_PORT") ?? "5100"}/smtp/messages"));
            Assert.Contains(messages, m => (string)m["from"] == "settings-test@demo.local" && ((string)m["data"]).Contains("Requests from settings-test@demo.local are now setup"));
            // With port 1, TestMail is expected to answer false rather than fail the call.
            Assert.False((bool)await Call("TestMail", Mail("1")));
        }

        [Fact]
        public async Task GetIntroScreensAnswersTheIntroTextsInTheUsersLanguage()
        {
            var german = await Call("GetIntroScreens", new { TenantCode = AppFixture.Tenant, LanguageCode = "de-DE" });
            // de-DE gives three introductions. The text checked is the second one, at index 1.
            Assert.Equal(3, (int)german["TotalCount"]);
            Assert.Equal("Geräte prüfen und ihren Zustand erfassen.", (string)german["Introductions"][1]["IntroText"]);
            // The image URL is built from the WebAPIBase setting plus the thumbnail route, so
            // images are fetched through the API.
            Assert.StartsWith(Setting("WebAPIBase") + "api/Equipment/GetThumbnailByLink?filePath=", (string)german["Introductions"][0]["ImageUrl"]);
            var english = await Call("GetIntroScreens", new { TenantCode = AppFixture.Tenant, LanguageCode = "en-US" });
            Assert.Equal("Inspect equipment and record its condition.", (string)english["Introductions"][1]["IntroText"]);
        }

        [Fact]
        public async Task GetJobCodeAnswersTheErpJobCodesOfACompanyByPrefix()
        {
            var codes = await Call("GetJobCode", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", Prefix = "RP", CompName = "C01" });
            // Prefix RP for C01 gives two codes, in this order, written here as JobID:JobCode. C02
            // has none with that prefix.
            Assert.Equal(new[] { "103:RP-CHG", "104:RP-NCH" }, codes.Select(c => $"{c["JobID"]}:{c["JobCode"]}"));
            Assert.Empty(await Call("GetJobCode", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", Prefix = "RP", CompName = "C02" }));
        }

        [Fact]
        public async Task UpdateSOKeysAddsUpdatesAndDeletesJobCodeSettings()
        {
            // soList holds plain settings to store. newSOList and updateSOList take keys of the
            // form Company/Activity, with values chargeable code/id/non-chargeable code/id.
            // deleteSOList takes keys of the same form. The answer counts added|updated|deleted.
            object Keys(object[] so, object[] add, object[] update, string[] delete) => new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserName = "admin", soList = so, newSOList = add, updateSOList = update, deleteSOList = delete };
            var none = new object[0];
            // Adding C02/Inspection with RR-CHG/201/RR-NCH/202 stores the non-chargeable id 202
            // with description RR-NCH. The answer is "1|0|0", and SOCreationInERP is stored as
            // false from soList.
            Assert.Equal("1|0|0", (string)await Call("UpdateSOKeys", Keys(new[] { new { Key = "SOCreationInERP", Value = "false" } }, new[] { new { Key = "C02/Inspection", Value = "RR-CHG/201/RR-NCH/202" } }, none, new string[0])));
            Assert.Equal("202:RR-NCH", AppFixture.Scalar("SELECT CONCAT(`Value`, ':', Description) FROM MstApplicationConfiguration WHERE `Key` = 'C02_Inspection_NonChargeableJobCodeId'"));
            Assert.Equal("false", Setting("SOCreationInERP"));

            // The update swaps the order, so the chargeable id becomes 202.
            Assert.Equal("0|1|0", (string)await Call("UpdateSOKeys", Keys(none, none, new[] { new { Key = "C02/Inspection", Value = "RR-NCH/202/RR-CHG/201" } }, new string[0])));
            Assert.Equal("202", Setting("C02_Inspection_ChargeableJobCodeId"));
            Assert.Equal("1|0|0", (string)await Call("UpdateSOKeys", Keys(none, new[] { new { Key = "2/Inspection", Value = "RR-CHG/201/RR-NCH/202" } }, none, new string[0])));
            // Deleting 2/Inspection removes its two rows, chargeable and non-chargeable, so the
            // answer is "0|0|2". C02's rows are not touched, as the next assert shows.
            Assert.Equal("0|0|2", (string)await Call("UpdateSOKeys", Keys(none, none, none, new[] { "2/Inspection" })));
            Assert.Equal("202", Setting("C02_Inspection_ChargeableJobCodeId"));

            // Deleting C02/Inspection also removes two rows. Setting then answers null because no
            // row is left.
            Assert.Equal("0|0|2", (string)await Call("UpdateSOKeys", Keys(new[] { new { Key = "SOCreationInERP", Value = "true" } }, none, none, new[] { "C02/Inspection" })));
            Assert.Null(Setting("C02_Inspection_ChargeableJobCodeId"));
        }

        [Fact]
        public async Task UploadAppImagesReplacesTheLogoOrAddsOneWhenNoneIsSet()
        {
            object Upload(string path, byte[] image) => new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", User = "admin", EmployeeImages = new[] { new { ImagePath = path, Image = image } } };
            // Empties the logo path first, so the first upload has to add a new image.
            AppFixture.Scalar("UPDATE MstApplicationConfiguration SET `Value` = '' WHERE `Key` = 'eInspectionLogoPath'");
            // The upload answers 1 and stores the new image's id as the logo path setting.
            Assert.Equal(1, (int)await Call("UploadAppImages", Upload("/ApplicationImages/new.png", new byte[] { 7 })));
            string added = Setting("eInspectionLogoPath");
            Assert.NotEqual("", added);

            // A second upload keeps the same id and replaces that image's path and bytes.
            Assert.Equal(1, (int)await Call("UploadAppImages", Upload("/ApplicationImages/replaced.png", new byte[] { 8, 9 })));
            Assert.Equal(added, Setting("eInspectionLogoPath"));
            var logo = JObject.Parse(await app.Post("api/ApplicationImage/GetImagebyAppId", new { TenantCode = AppFixture.Tenant, UserId = "1", AppImageId = added }, AppFixture.Token()));
            Assert.Equal("/ApplicationImages/replaced.png", (string)logo["ImagePath"]);
            // GetImagebyAppId answers the stored bytes as base64.
            Assert.Equal(Convert.ToBase64String(new byte[] { 8, 9 }), (string)logo["Image"]);
        }

        [Fact]
        public async Task UpdateAppSettingsStoresTheCompanySettingsPage()
        {
            // Reads the current company settings page so the post can send back the existing
            // values. Only ShortDate, OneIDM and ApplePushVendor then change.
            var page = await app.Post("api/ComServCentr/GetDefaultCompSerCenterUser", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001" }, AppFixture.Token());
            var settings = JObject.Parse(page)["listAppConfig"].ToDictionary(a => (string)a["Key"], a => (string)a["Value"]);
            var details = new JObject { ["ApplePushVendor"] = "fcm" };
            // Copies each of these properties from the setting with the same key.
            foreach (string property in new[] { "TimeFormat", "SendReportAs", "IsTradeIn", "BranchRestriction", "IsOpenMailBox", "PageSize", "ShowConfigurationLookup", "ShowExpiredUnit", "ShowRentReady",
                "IsPrintEnabled", "Printer", "PrinterPlatform", "RentalContract", "RentalContractUpdate", "MeterUpdate", "RentalReturnDateUpdate", "RestrictActivity", "ShowProductLine",
                "AutoUpdateRentReady", "RentReadyUpdateActivity", "DisableRentReadyOnActivity", "UpdateMeterWithOutSO" })
                details[property] = settings[property];
            details["ShortDate"] = "dd.MM.yyyy"; details["LongDate"] = settings["LongDateFormat"];
            details["OneIDM"] = "Invoice"; details["TwoIDM"] = settings["2_IDM"]; details["ThreeIDM"] = settings["3_IDM"];
            // Five company and service centre pairs, with SC02 as the default centre.
            var centres = new[] { ("C01", "SC01"), ("C01", "SC02"), ("C02", "SC03"), ("C02", "SC04"), ("C02", "SC07") }.Select(c => new { Company = c.Item1, ServiceCenter = c.Item2 }).ToList();
            object Body(object list, string defaultCentre) => new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", CreatedBy = "admin", DefaultCompany = "C01", DefaultServiceCenter = defaultCentre, CompaniesServiceCenters = list, Details = details };

            // The first post answers an object naming SC07. The later post, which leaves SC07 out,
            // answers an empty body.
            var added = JObject.Parse(await app.Post("api/AppConfig/UpdateAppSettings", Body(centres, "SC02"), AppFixture.Token()));
            Assert.Equal("SC07", (string)added["ServiceCenter"]);
            var stored = JObject.Parse(await app.Post("api/ComServCentr/GetDefaultCompSerCenterUser", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001" }, AppFixture.Token()));
            Assert.Equal("dd.MM.yyyy", (string)stored["listAppConfig"].Single(a => (string)a["Key"] == "ShortDateFormat")["Value"]);
            Assert.Equal("Invoice", Setting("1_IDM"));
            // The push vendor for the Apple device type is stored as fcm.
            Assert.Equal("fcm", (string)stored["listVendors"].Single(v => (string)v["DeviceType"] == "ApplePushVendor")["Vendor"]);

            // Puts the earlier short date, first IDM and push vendor back for the second post.
            details["ShortDate"] = settings["ShortDateFormat"]; details["OneIDM"] = settings["1_IDM"]; details["ApplePushVendor"] = "apns";
            Assert.Equal("", await app.Post("api/AppConfig/UpdateAppSettings", Body(centres.Take(4), "SC01"), AppFixture.Token()));
            // One scalar checks two rows at once. The UserId 0 row for SC07 is marked deleted (1),
            // and the UserId 0 row for SC01 now holds SC01 as the default centre.
            Assert.Equal("1|SC01", AppFixture.Scalar("SELECT CONCAT(IsDelete, '|', (SELECT DefaultServiceCenter FROM MstCompanyAndServiceCenterDetail WHERE UserId = 0 AND ServiceCenter = 'SC01')) FROM MstCompanyAndServiceCenterDetail WHERE UserId = 0 AND ServiceCenter = 'SC07'"));
        }
    }
}
