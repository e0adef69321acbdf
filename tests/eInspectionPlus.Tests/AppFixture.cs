using System.Diagnostics;
using System.Net.Http.Headers;
using System.Text;
using eInspectionPlus.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Newtonsoft.Json;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Starts MariaDB (db/start.sh loads the schema fresh) and the real program in-process.</summary>
    public class AppFixture : WebApplicationFactory<Startup>
    {
        public static readonly string Root = FindRoot();
        public static readonly string DbPort = Environment.GetEnvironmentVariable("EIP_DB_PORT") ?? "3306";
        public const string Tenant = "DEMO";

        public AppFixture()
        {
            var start = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "db", "start.sh")) { UseShellExecute = false });
            start.WaitForExit();
            if (start.ExitCode != 0) throw new InvalidOperationException("db/start.sh failed");
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.UseContentRoot(Path.Combine(Root, "010_eInspectionPlus", "src", "eInspectionPlus", "Web"));
            builder.UseSetting("DefaultSetting:DefaultConnectionString",
                $"Server=127.0.0.1;Port={DbPort};Database=eInspectionPlus;User ID=einspection;Password=einspection;");
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "eInspectionPlus.csproj"))) dir = dir.Parent;
            return dir.FullName;
        }

        public async Task<string> Post(string url, object body, string token = null)
        {
            var client = CreateClient();
            if (token != null) client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
            return await response.Content.ReadAsStringAsync();
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
