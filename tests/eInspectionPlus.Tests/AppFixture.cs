using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Text;
using eInspectionPlus.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Starts MariaDB (db/start.sh loads the schema fresh) and the real program in-process.</summary>
    public class AppFixture : WebApplicationFactory<Startup>
    {
        /// <summary>
        /// Resolved once per run, by walking up from the build output to the folder that holds
        /// eInspectionPlus.csproj.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string DbPort = Environment.GetEnvironmentVariable("EIP_DB_PORT") ?? "3306";
        /// <summary>
        /// The trailing slash lets routes such as "smtp/messages" be appended directly.
        /// </summary>
        public static readonly string StubUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("EIP_STUB_PORT") ?? "5100") + "/";
        public const string Tenant = "DEMO";

        /// <summary>
        /// Scalar swaps the Database part of this string to reach another schema on the same
        /// server.
        /// </summary>
        public static readonly string ConnectionString =
            $"Server=127.0.0.1;Port={DbPort};Database=eInspectionPlus;User ID=einspection;Password=einspection;";

        public AppFixture()
        {
            // Waits for the script to finish. A non-zero exit code stops the fixture, so no test
            // runs against a half-loaded database.
            var start = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "db", "start.sh")) { UseShellExecute = false });
            start.WaitForExit();
            if (start.ExitCode != 0) throw new InvalidOperationException("db/start.sh failed");
            // As run.sh: Azure.Identity (SMTP modern auth) asks the Azure AD stand-in's https listener for its tokens.
            string stubPort = Environment.GetEnvironmentVariable("EIP_STUB_PORT") ?? "5100";
            // The https port is EIP_STUB_TLS_PORT, or else the stub port plus 1000, so 5100 gives
            // 6100. The variable is set in the constructor, before the host is built.
            Environment.SetEnvironmentVariable("AZURE_AUTHORITY_HOST", "https://127.0.0.1:" + (Environment.GetEnvironmentVariable("EIP_STUB_TLS_PORT") ?? (int.Parse(stubPort) + 1000).ToString()) + "/");
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Uses the Web source folder as content root so the program finds its appsettings.json
            // and views there.
            builder.UseContentRoot(Path.Combine(Root, "src", "eInspectionPlus", "Web"));
            // After appsettings.json, which would otherwise win over a host setting and point the tests at port 3306.
            builder.ConfigureAppConfiguration(config => config.AddInMemoryCollection(new Dictionary<string, string> { ["DefaultSetting:DefaultConnectionString"] = ConnectionString }));
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "eInspectionPlus.csproj"))) dir = dir.Parent;
            return dir.FullName;
        }

        /// <summary>A token signed the way UserManager.GenerateJwtToken signs it, with the JwtKey of appsettings.json.</summary>
        public static string Token(string kid = Tenant, int expireHours = 1, string signingTenant = null)
        {
            // Reads the same JwtKey and JwtIssuer that the program loads from appsettings.json.
            var setting = JObject.Parse(File.ReadAllText(Path.Combine(Root, "src", "eInspectionPlus", "Web", "appsettings.json")))["DefaultSetting"];
            // The signing key is the tenant followed by JwtKey. signingTenant lets a token claim
            // one tenant in kid while being signed with another tenant's key.
            var key = new SymmetricSecurityKey(Encoding.UTF8.GetBytes((signingTenant ?? kid) + setting["JwtKey"]));
            // The token is valid from expireHours-2 to expireHours hours from now. The default of
            // 1 covers one hour back to one hour ahead, while 0 or less gives a token that has
            // already expired.
            var jwt = new JwtSecurityToken((string)setting["JwtIssuer"], (string)setting["JwtIssuer"], new[] { new Claim(ClaimTypes.NameIdentifier, "admin") },
                DateTime.Now.AddHours(expireHours - 2), DateTime.Now.AddHours(expireHours), new SigningCredentials(key, SecurityAlgorithms.HmacSha256));
            // The kid header carries the tenant code.
            jwt.Header.Add("kid", kid);
            return new JwtSecurityTokenHandler().WriteToken(jwt);
        }

        public static object Scalar(string sql, string database = "eInspectionPlus")
        {
            using var connection = new MySqlConnection(ConnectionString.Replace("Database=eInspectionPlus", "Database=" + database));
            connection.Open();
            // ExecuteScalar returns the first column of the first row, or null when there are no
            // rows. Tests also use it for INSERT, UPDATE and DELETE and ignore the result.
            return new MySqlCommand(sql, connection).ExecuteScalar();
        }

        /// <summary>The mails the SMTP sink stand-in holds for one recipient, newest last.</summary>
        public static async Task<List<JObject>> Mails(string to)
        {
            using var client = new HttpClient();
            var all = JArray.Parse(await client.GetStringAsync(StubUrl + "smtp/messages"));
            // A mail's "to" is an array, so a mail counts if any of its recipients matches.
            return all.Cast<JObject>().Where(m => m["to"].Any(t => (string)t == to)).ToList();
        }

        public async Task<string> Post(string url, object body, string token = null)
        {
            // Uses a new client for each call. The bearer header is added only when a token is
            // given.
            var client = CreateClient();
            if (token != null) client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            // The body is returned whatever the status, so callers check the content rather than
            // the code.
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>The status a call without a token gets.</summary>
        public async Task<System.Net.HttpStatusCode> StatusWithoutToken(string url, object body) =>
            (await CreateClient().PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))).StatusCode;
    }

    /// <summary>
    /// Ties the "App" collection name to this fixture, so all classes using the collection share
    /// one database and one app.
    /// </summary>
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
