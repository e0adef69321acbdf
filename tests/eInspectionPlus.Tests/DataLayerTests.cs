/*
 * Runs the hosted app from AppFixture against its data layer. It checks tenant lookup through the
 * route and through TenantHelper, and it checks how api/ErrorHandling/addError stores an error and
 * maps a system error code to a custom one. It also checks that addError refuses a call without a
 * token, and that DBHelper runs a stored procedure given an empty parameter list. All tests share
 * one database, so the test that empties MstCustomError copies the rows aside first and puts them
 * back in a finally block.
 */
using System.Data;
using System.Data.Common;
using System.Net;
using eInspectionPlus.Data.Common;
using eInspectionPlus.Data.Local;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>
    /// The "App" collection makes xUnit inject the one shared AppFixture and run these tests one at
    /// a time with the other classes of the collection. This matters because they all change the
    /// same database and settings.
    /// </summary>
    [Collection("App")]
    public class DataLayerTests
    {
        readonly AppFixture app;
        public DataLayerTests(AppFixture app) { this.app = app; }

        [Fact]
        public async Task TenantRouteKnowsTheSeedTenantOnly()
        {
            var client = app.CreateClient();
            // The route answers the plain strings "true" and "false", not JSON objects, so the raw
            // text is compared.
            Assert.Equal("true", await client.GetStringAsync("api/Tenant/DEMO"));
            Assert.Equal("false", await client.GetStringAsync("api/Tenant/NOSUCH"));
        }

        [Fact]
        public async Task AddErrorStoresTheErrorAndAnswersTheCustomText()
        {
            var body = new { TenantCode = AppFixture.Tenant, EmployeeCode = "E001", SystemErrorCode = "NETWORK_ERROR", Message = "socket closed", CreatedBy = "admin", CreatedOn = DateTime.UtcNow };
            // NETWORK_ERROR has a custom row and maps to code 101. The stored error row carries
            // ErrorId 1.
            var known = JObject.Parse(await app.Post("api/ErrorHandling/addError", body, AppFixture.Token()));
            Assert.Equal(101, (int)known["ErrorCode"]);
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM TrnExceptionHandling WHERE Message = 'socket closed' AND ErrorId = 1")));

            // A system code with no custom row falls back to 999. EmployeeCode and CreatedOn are
            // left out here, and the call must still work.
            var unknown = JObject.Parse(await app.Post("api/ErrorHandling/addError", new { TenantCode = AppFixture.Tenant, SystemErrorCode = "NOT_LISTED", Message = "odd", CreatedBy = "admin" }, AppFixture.Token()));
            Assert.Equal(999, (int)unknown["ErrorCode"]);

            // CREATE TABLE … AS SELECT keeps a copy of every custom error, and DELETE then empties
            // the table, so even a listed code finds no custom row.
            AppFixture.Scalar("CREATE TABLE CustomErrorKept AS SELECT * FROM MstCustomError; DELETE FROM MstCustomError");
            try
            {
                var noRows = JObject.Parse(await app.Post("api/ErrorHandling/addError", new { TenantCode = AppFixture.Tenant, SystemErrorCode = "NETWORK_ERROR", Message = "no custom rows", CreatedBy = "admin" }, AppFixture.Token()));
                Assert.Equal(999, (int)noRows["ErrorCode"]);
                Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM TrnExceptionHandling WHERE Message = 'no custom rows'")));
            }
            finally
            {
                // Restoring in finally keeps the custom errors for later tests even when an assert
                // above fails.
                AppFixture.Scalar("INSERT INTO MstCustomError SELECT * FROM CustomErrorKept; DROP TABLE CustomErrorKept");
            }
        }

        [Fact]
        public async Task AddErrorNeedsAToken()
        {
            // No Authorization header is sent, so the route answers 401 before it reads the empty
            // body.
            var response = await app.CreateClient().PostAsync("api/ErrorHandling/addError", new StringContent("{}", System.Text.Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public void DBHelperPassesNullForLeftOutParameters()
        {
            // The client is discarded. The call is made only so that the app is started before
            // TenantHelper.Instance is read.
            app.CreateClient();
            // The stored procedure gets no parameters at all. The test expects it to run and
            // answer an empty result instead of failing.
            var helper = new DBHelper(TenantHelper.Instance.GetTenantData(AppFixture.Tenant), DBHelper.DatabaseType.Local);
            using DbDataReader reader = helper.GetDataReader(DBPropertyLocal.GetTenantData, new List<DbParameter>(), CommandType.StoredProcedure);
            Assert.False(reader.HasRows);
        }

        [Fact]
        public void TenantHelperAnswersNullForAnUnknownTenant()
        {
            app.CreateClient();
            // An unknown tenant yields null rather than an exception. The seed tenant carries
            // "eXtend" as the owner of its ERP database.
            Assert.Null(TenantHelper.Instance.GetTenantData("NOSUCH"));
            Assert.Equal("eXtend", TenantHelper.Instance.GetTenantData(AppFixture.Tenant).ExtendDbOwner);
        }
    }
}
