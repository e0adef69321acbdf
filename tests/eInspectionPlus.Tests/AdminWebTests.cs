using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using eInspectionPlus.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>The admin pages in a browser's place: they call the API over HTTP at WebAPIBase, so the program listens on a port here.</summary>
    [Collection("App")]
    public class AdminWebTests
    {
        /// <summary>
        /// Both fields are static, so one listening server is started and shared by every test in
        /// this class. Both stay null until the first Browser call.
        /// </summary>
        static WebApplicationFactory<Startup> web;
        static Uri address;
        readonly AppFixture app;
        public AdminWebTests(AppFixture app) { this.app = app; }

        HttpClient Browser()
        {
            // The null check has no lock. It relies on xUnit not running tests of the "App"
            // collection in parallel.
            if (web == null)
            {
                // Binding to port 0 lets the operating system choose a free port. The listener is
                // stopped at once so that Kestrel can bind the same number below.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                address = new Uri($"http://127.0.0.1:{port}/");
                // WebAPIBase is set to this server's own address, so the API calls the pages make
                // reach the program that served them.
                web = app.WithWebHostBuilder(builder => builder.ConfigureAppConfiguration(config =>
                    config.AddInMemoryCollection(new Dictionary<string, string> { ["MyConfiguration:WebAPIBase"] = address.ToString() })));
                // Kestrel makes the factory listen on a real socket instead of only the in-memory
                // test server. The pages' own HTTP calls to WebAPIBase need that socket.
                web.UseKestrel(port);
                web.StartServer();
            }
            // Redirects are not followed, so tests can assert the 302 and its Location header. A
            // new CookieContainer on each call makes every Browser() a separate, signed-out
            // browser.
            return new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = address };
        }

        /// <summary>
        /// Builds a url-encoded body from name/value pairs, keeping their order.
        /// </summary>
        static FormUrlEncodedContent Form(params (string Name, string Value)[] fields) => new FormUrlEncodedContent(fields.Select(f => KeyValuePair.Create(f.Name, f.Value)));

        /// <summary>
        /// Posts the sign-in form as admin in the fixture's tenant. Callers pass another password
        /// to test a refusal, or a returnUrl to test where the redirect goes.
        /// </summary>
        static Task<HttpResponseMessage> SignIn(HttpClient browser, string password = "Admin@123", string returnUrl = "") =>
            browser.PostAsync("Admin/Login/Index", Form(("TenantCode", AppFixture.Tenant), ("UserName", "admin"), ("Password", password), ("returnUrl", returnUrl)));

        [Fact]
        public async Task ReportPageSendsToSignInAndThenShowsTheUploadStatus()
        {
            var browser = Browser();
            var page = await browser.GetAsync("Reports/FileUploadStatusReport/Index");
            Assert.Equal(HttpStatusCode.Redirect, page.StatusCode);
            // In the Location header the return path is escaped, so each '/' appears as %2F.
            Assert.StartsWith("/Admin/Login?returnUrl=%2FReports%2FFileUploadStatusReport%2FIndex", page.Headers.Location.OriginalString);
            // A wrong password gets no sign-in. The body of the answer contains "incorrect".
            Assert.Contains("incorrect", await (await SignIn(browser, "wrong")).Content.ReadAsStringAsync());
            // A correct sign-in redirects straight to the returnUrl. The cookie it sets authorizes
            // the later GETs made on this same client.
            Assert.Equal("/Reports/FileUploadStatusReport/Index", (await SignIn(browser, returnUrl: "/Reports/FileUploadStatusReport/Index")).Headers.Location.OriginalString);

            Assert.Contains("<option value=\"C02\">C02</option>", await browser.GetStringAsync("Reports/FileUploadStatusReport/Index"));
            // Day gives the date a number of days from today in invariant MM/dd/yyyy. Day(-15) and
            // Day(0) therefore span the last fifteen days up to today.
            string Day(int days) => DateTime.UtcNow.AddDays(days).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string report = await browser.GetStringAsync($"Reports/FileUploadStatusReport/LoadReportData?Company=C01&fromDate={Day(-15)}&toDate={Day(0)}");
            Assert.Contains("<td>U1003</td>", report);
            Assert.Contains("<td>Check out</td>", report);
            // A range long in the past matches no uploads, so the report answers its empty text
            // instead of table rows.
            Assert.Contains("No transactions", await browser.GetStringAsync("Reports/FileUploadStatusReport/LoadReportData?Company=C01&fromDate=01/01/2020&toDate=01/31/2020"));
        }

        [Fact]
        public async Task KeyVaultPageSavesTheVaultAndMarkedSettingsComeFromIt()
        {
            var browser = Browser();
            await SignIn(browser);
            string page = await browser.GetStringAsync("Admin/KeyVaultSetup/Index");
            // Before anything is saved, the setup page shows the prompt for the vault URL.
            Assert.Contains("Enter the Key Vault URL.", page);
            try
            {
                var vault = new[] { ("EnableKeyVault", "true"), ("KeyVaultURL", AppFixture.StubUrl + "keyvault/demo-vault/"),
                    ("ClientID", "11111111-2222-3333-4444-555555555555"), ("TenantID", "demo-tenant"), ("ClientSecret", "demo-azure-secret") };
                // The same fields sent as a GET query string are refused with 405. Save therefore
                // takes its values only from a POST.
                Assert.Equal(HttpStatusCode.MethodNotAllowed, (await browser.GetAsync("Admin/KeyVaultSetup/Save?" + await Form(vault).ReadAsStringAsync())).StatusCode);
                // The token is taken from the hidden input of the page loaded above. The regex
                // expects the name, type and value attributes in exactly that order.
                string antiForgery = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
                var saved = await browser.PostAsync("Admin/KeyVaultSetup/Save", Form(vault.Append(("__RequestVerificationToken", antiForgery)).ToArray()));
                Assert.Equal(HttpStatusCode.Redirect, saved.StatusCode);
                // Following the redirect by hand, the setup page now shows the saved message.
                Assert.Contains("The data is saved.", await browser.GetStringAsync("Admin/KeyVaultSetup/Index"));
                // Update posted without the anti-forgery token is refused with 400.
                Assert.Equal(HttpStatusCode.BadRequest, (await browser.PostAsync("Admin/KeyVaultSetup/Update", Form(vault))).StatusCode);

                // SMTPAuthPwd is marked IsKeyVault: its value now comes from the stand-in vault
                string vaultValue = (string)JObject.Parse(File.ReadAllText(Path.Combine(AppFixture.Root, "stubs", "StandIns", "azure-directory.json")))["vaults"]["demo-vault"]["SMTPAuthPwd"];
                var settings = JObject.Parse(await app.Post("api/AppConfig/GetAppConfig", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserID = "1" }, AppFixture.Token()));
                Assert.Equal(vaultValue, (string)settings["ApplicationConfigurations"].Single(c => (string)c["Key"] == "SMTPAuthPwd")["Value"]);
            }
            finally
            {
                // Switches the vault off directly in the database, even if an assert failed. Later
                // tests in the shared database then read SMTPAuthPwd with the vault off.
                AppFixture.Scalar("UPDATE MstKeyVaultConfiguration SET EnableKeyVault = 0");
                // GetAppConfig runs once more with the vault off. Its answer is not checked.
                await app.Post("api/AppConfig/GetAppConfig", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", UserID = "1" }, AppFixture.Token());
            }
        }
    }
}
