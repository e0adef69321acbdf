/*
 * Covers the user administration, password, one-time code and session endpoints. AddUser inserts a
 * user with an encrypted password straight into MstUser, so each test changes a user of its own.
 * Call posts to any api route, with or without the token, and parses the answer, turning an empty
 * answer into null. Ask adds the tenant and employee E001 to a body. Mails read through
 * AppFixture.Mails supply reset links and one-time codes, and GeneratePassword both stores
 * passwords and checks what the endpoints wrote.
 */
using System.Text.RegularExpressions;
using System.Web;
using eInspectionPlus.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class UserAdministrationTests
    {
        readonly AppFixture app;
        /// <summary>
        /// xUnit builds one instance per test, so a token is fetched for every test.
        /// </summary>
        readonly string token = AppFixture.Token();
        public UserAdministrationTests(AppFixture app) { this.app = app; }

        /// <summary>A user of this test's own, with a password and e-mail address, so that other tests keep theirs.</summary>
        static int AddUser(string name, string password = "Start@123")
        {
            // The password is stored in the form GeneratePassword.Encrypt produces, so the login
            // and password endpoints can compare against it. The user belongs to company C02 with
            // edition 1.
            AppFixture.Scalar($"INSERT INTO MstUser (UserName, Password, EmployeeCode, EmployeeName, Email, RoleId, Culture, TimeZone, EmpCompany, EditionID, IsSuperAdmin, IsActive, CreatedBy) " +
                $"VALUES ('{name}', '{new GeneratePassword().Encrypt(password)}', 'E003', '{name}', '{name}@demo.local', 1, 'en-US', 'W. Europe Standard Time', 'C02', 1, 0, 1, 'test')");
            return Convert.ToInt32(AppFixture.Scalar($"SELECT UserId FROM MstUser WHERE UserName = '{name}'"));
        }

        async Task<JToken> Call(string route, object body, bool signedIn = true)
        {
            // Sending a null token reaches the endpoints that are used before sign-in, such as
            // forgotten password and one-time codes.
            string result = await app.Post("api/" + route, body, signedIn ? token : null);
            return result == "" ? null : JToken.Parse(result);
        }

        static JObject Ask(object extra)
        {
            var body = JObject.FromObject(extra);
            body["TenantCode"] = AppFixture.Tenant;
            body["EmployeeCode"] = "E001";
            return body;
        }

        [Fact]
        public async Task UserListShowsTheTenantsUsersButNotTheSuperAdmin()
        {
            var users = await Call("User/GetAllUsers", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 50, IsSuperAdmin = false });
            var names = users.Select(u => (string)u["UserName"]).ToList();
            Assert.Contains("ddirectory", names);
            Assert.DoesNotContain("admin", names);
            // Every row carries TotalCount, and with a page size of 50 all users fit on one page,
            // so it equals the number of rows.
            Assert.All(users, u => Assert.Equal(names.Count, (int)u["TotalCount"]));

            var filtered = await Call("User/GetAllUsers", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 50, SearchCriteria = "ddirect" });
            Assert.Equal("ddirectory", (string)filtered.Single()["UserName"]);
        }

        [Fact]
        public async Task EditSavesTheUserAndItsServiceCentres()
        {
            int id = AddUser("edited");
            var user = await Call("User/GetUserById", Ask(new { UserId = id.ToString() }));
            user["Culture"] = "de-DE";
            user["TenantCode"] = AppFixture.Tenant;
            user["DefaultCompany"] = "C02";
            user["DefaultServCenter"] = "SC03";
            // The user goes as a JSON string in UserData, and its company and service centre pairs
            // go as a JSON string in LstObject. Shift is sent next to them.
            await Call("User/Edit", Ask(new { Shift = "4", UserData = user.ToString(), LstObject = "[{\"Company\":\"C02\",\"ServiceCenter\":\"SC03\"}]" }));

            var saved = await Call("User/GetUserById", Ask(new { UserId = id.ToString() }));
            Assert.Equal("de-DE", (string)saved["Culture"]);
            Assert.Equal("4", (string)saved["Shift"]);
            Assert.Equal("SC03", (string)saved["listComServCentr"].Single()["ServiceCenter"]);

            // A null EmployeeName is saved as an empty string.
            user["EmployeeName"] = null;
            await Call("User/Edit", Ask(new { Shift = "4", UserData = user.ToString(), LstObject = "[{\"Company\":\"C02\",\"ServiceCenter\":\"SC03\"}]" }));
            Assert.Equal("", (string)AppFixture.Scalar($"SELECT EmployeeName FROM MstUser WHERE UserId = {id}"));
        }

        [Fact]
        public async Task DeletedUserLeavesTheList()
        {
            int id = AddUser("leaver");
            // Deleting only sets IsDelete, and that alone takes the user off the list.
            await Call("User/DeleteUser", Ask(new { UserId = id.ToString(), DeleteDate = "2026-12-01" }));
            var users = await Call("User/GetAllUsers", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 50 });
            Assert.DoesNotContain(users, u => (string)u["UserName"] == "leaver");
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar($"SELECT IsDelete FROM MstUser WHERE UserId = {id}")));
        }

        [Fact]
        public async Task DuplicateChecksFindTakenNamesCodesAndAddresses()
        {
            Assert.True((bool)await Call("User/CheckDuplicateUser", Ask(new { UserName = "ddirectory" })));
            Assert.False((bool)await Call("User/CheckDuplicateUser", Ask(new { UserName = "nobody" })));
            Assert.True((bool)await Call("User/CheckDuplicateEmp", Ask(new { EmpCode = "E002", Company = "C01", UserId = "" })));
            // Passing the owner's UserId leaves that user out of the check. E002 in C01 and the
            // address checked below both belong to user 2, so excluding user 2 answers false.
            Assert.False((bool)await Call("User/CheckDuplicateEmp", Ask(new { EmpCode = "E002", Company = "C01", UserId = "2" })));
            Assert.True((bool)await Call("User/CheckDuplicateEmail", Ask(new { Email = "ddirectory@demo.local", UserId = "0" })));
            Assert.False((bool)await Call("User/CheckDuplicateEmail", Ask(new { Email = "ddirectory@demo.local", UserId = "2" })));
        }

        [Fact]
        public async Task UserFormLookupsAnswerFromTheDatabases()
        {
            Assert.Contains(await Call("User/GetCulture", Ask(new { })), c => (string)c["CultureCode"] == "de-DE");
            Assert.Equal(new[] { "STD", "PRO" }, (await Call("User/GetEditions", Ask(new { }))).Select(e => (string)e["EditionCode"]));
            Assert.Equal("Demo distributor", (string)(await Call("User/GetIxberiaDistributors", Ask(new { })))[0]["Distributor"]);
            Assert.Equal("ddirectory", (string)(await Call("User/GetUserNames", Ask(new { Prefix = "ddir" }))).Single()["UserName"]);
            // The time zone comes back in lower case.
            Assert.Equal("w. europe standard time", (string)(await Call("User/GetTimeZoneByCompany", Ask(new { Company = "C01" })))[0]);
            Assert.Equal("ben@demo.example", (string)(await Call("User/GetEmployeeDetails", Ask(new { EmpCode = "E002", Company = "C01" })))[0]["EmployeeEmail"]);
        }

        [Fact]
        public async Task LicenceCheckReportsTheRefusal()
        {
            // Changing to edition 2 is refused with Result 0 and a message that names the PRO
            // edition.
            var answer = await Call("User/ValidateLic", Ask(new { LoggedUser = "admin", Request = "AddUser", UserName = "ddirectory", EditionId = "1", NewEditionId = "2" }));
            Assert.Equal(0, (int)answer["Result"]);
            Assert.Contains("PRO", (string)answer["ErrorMessage"]);
        }

        [Fact]
        public async Task ForgotPasswordMailsALinkThatResetsThePassword()
        {
            int id = AddUser("forgetful");
            var sent = await Call("User/GenerateLinkForgotPassword", new { TenantCode = AppFixture.Tenant, UserName = "forgetful", Email = "forgetful@demo.local" }, false);
            Assert.Equal("", (string)sent["ErrorMsg"]);

            // The mail's userId query value is URL-decoded and then decrypted, and it must give
            // back the new user's numeric id. The regex stops at '&' or a quote.
            string mail = (string)(await AppFixture.Mails("forgetful@demo.local")).Last()["data"];
            string userId = new GeneratePassword().Decrypt(HttpUtility.UrlDecode(Regex.Match(mail, "userId=([^&\"]+)").Groups[1].Value));
            Assert.Equal(id.ToString(), userId);

            var culture = await Call("User/GetCultureForUser", new { TenantCode = AppFixture.Tenant, UserId = userId }, false);
            // A freshly mailed link answers ValidateLnk false, and an id with no user answers
            // UserId 0.
            Assert.False((bool)culture["ValidateLnk"]);
            Assert.Equal(0, (int)(await Call("User/GetCultureForUser", new { TenantCode = AppFixture.Tenant, UserId = "9999" }, false))["UserId"]);
            // UpdateNewPassword takes the encrypted id from the link unchanged. Encrypting the new
            // password gives the stored value, so the same input always encrypts the same way.
            await Call("User/UpdateNewPassword", new { TenantCode = AppFixture.Tenant, UserId = userId, NewPassword = "Fresh@789" }, false);
            Assert.Equal(new GeneratePassword().Encrypt("Fresh@789"), (string)AppFixture.Scalar($"SELECT Password FROM MstUser WHERE UserId = {id}"));

            var unknown = await Call("User/GenerateLinkForgotPassword", new { TenantCode = AppFixture.Tenant, UserName = "nobody", Email = "x@demo.local" }, false);
            Assert.Equal("UserNotExist", (string)unknown["ErrorMsg"]);
        }

        [Fact]
        public async Task ChangePasswordStoresTheNewPassword()
        {
            int id = AddUser("changer");
            await Call("User/ChangePassword", Ask(new { UserId = id.ToString(), NewPassword = "Other@321" }));
            Assert.Equal(new GeneratePassword().Encrypt("Other@321"), (string)AppFixture.Scalar($"SELECT Password FROM MstUser WHERE UserId = {id}"));
        }

        [Fact]
        public async Task MailedOneTimeCodeSignsTheSuperUserIn()
        {
            Assert.True((bool)await Call("User/ValidateSuperUser", new { TenantCode = AppFixture.Tenant, UserName = "admin" }, false));
            Assert.False((bool)await Call("User/ValidateSuperUser", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory" }, false));

            Assert.True((bool)await Call("User/GenerateOTP", new { TenantCode = AppFixture.Tenant, UserName = "admin", Email = "admin@demo.local", BrowserCulture = "en-US" }, false));
            // The code is the six digits after "code is" in the latest mail to the super user.
            string otp = Regex.Match((string)(await AppFixture.Mails("admin@demo.local")).Last()["data"], @"code is (\d{6})").Groups[1].Value;
            var user = await Call("User/ValidateUser", new { TenantCode = AppFixture.Tenant, UserName = "admin", Email = "admin@demo.local", OTP = otp }, false);
            Assert.False(string.IsNullOrEmpty((string)user["JwtToken"]));

            // The wrong code is chosen so it never equals the real one: a real 111111 gives
            // 222222, and any other code gives 111111.
            string wrong = otp == "111111" ? "222222" : "111111";
            // A wrong code or an address that does not match gives an empty answer. Generating a
            // code for a user who is not a super user answers false.
            Assert.Null(await Call("User/ValidateUser", new { TenantCode = AppFixture.Tenant, UserName = "admin", Email = "admin@demo.local", OTP = wrong }, false));
            Assert.Null(await Call("User/ValidateUser", new { TenantCode = AppFixture.Tenant, UserName = "admin", Email = "nobody@demo.local", OTP = otp }, false));
            Assert.False((bool)await Call("User/GenerateOTP", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory", Email = "ddirectory@demo.local", BrowserCulture = "en-US" }, false));
        }

        [Fact]
        public async Task OTPUsersAreListedAndAdded()
        {
            // New, updated and deleted OTP users go as three JSON string lists; only the new list
            // is filled here. The answer starts with "1|".
            var added = await Call("OTPUsers/UpdateOTPUsers", new { TenantCode = AppFixture.Tenant, UserName = "admin",
                newOTPUserList = JsonConvert.SerializeObject(new[] { new { Email = "deputy@demo.local", Phone = "555", UserName = "admin", IsActive = true } }),
                updateOTPUserList = "[]", deleteOTPUserList = "[]" });
            Assert.StartsWith("1|", (string)added);
            var users = await Call("OTPUsers/GetOTPUsers", new { TenantCode = AppFixture.Tenant, CurrentUser = "admin" });
            Assert.Contains(users, u => (string)u["Email"] == "deputy@demo.local" && (string)u["Phone"] == "555");
        }

        [Fact]
        public async Task SessionIsOpenFromLoginUntilLogout()
        {
            // An empty Reason opens a session and Reason "logout" closes it, so CheckLoginExist
            // answers 1 in between and 0 afterwards.
            await Call("User/InsertSessionData", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory", Reason = "", LoginIPAddr = "10.0.0.1", LoginHostName = "tablet", CookieHash = 7, BrowserDetails = "test" });
            Assert.Equal(1, (int)await Call("User/CheckLoginExist", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory" }, false));
            await Call("User/InsertSessionData", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory", Reason = "logout", LogoutIPAddr = "10.0.0.1", LogoutHostName = "tablet" });
            Assert.Equal(0, (int)await Call("User/CheckLoginExist", new { TenantCode = AppFixture.Tenant, UserName = "ddirectory" }, false));
        }

        [Fact]
        public async Task DeviceIntroAndNameSettingsAreStored()
        {
            int id = AddUser("device");
            // Pointing the user at employee E002 of C01 lets SyncEmpName replace "old name" with
            // the name held for that employee.
            AppFixture.Scalar($"UPDATE MstUser SET EmployeeCode = 'E002', EmpCompany = 'C01', EmployeeName = 'old name' WHERE UserId = {id}");
            Assert.True((bool)await Call("User/SetDeviceToken", Ask(new { UserId = id.ToString(), Token = "fcm-123", DeviceType = "Android" })));
            Assert.True((bool)await Call("User/SkipIntro", new { TenantCode = AppFixture.Tenant, UserName = "device", ShowIntro = "0" }));
            Assert.True((bool)await Call("User/SyncEmpName", Ask(new { })));
            Assert.True((bool)await Call("User/TestConnection", new { TenantCode = AppFixture.Tenant }, false));
            // One CONCAT checks the stored device token, the ShowIntro flag and the synced name at
            // once.
            Assert.Equal("fcm-123|0|Ben Fitter", (string)AppFixture.Scalar($"SELECT CONCAT(MobileDeviceToken, '|', ShowIntro, '|', EmployeeName) FROM MstUser WHERE UserId = {id}"));
        }
    }
}
