/*
 * Checks the transaction upload status report. Report posts a company and a date range and indexes
 * the returned rows by TransactionId. Id turns a seeded eForms transaction id such as WEB-TX-1
 * into the numeric eInspectionId, which the report returns as TransactionId, so rows can be looked
 * up by the seeded names.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class ReportsTests
    {
        readonly AppFixture app;
        public ReportsTests(AppFixture app) { this.app = app; }

        async Task<Dictionary<int, JToken>> Report(string company, DateTime from, DateTime to)
        {
            var rows = JArray.Parse(await app.Post("api/Reports/GetTransactionUploadStatus",
                new { Company = company, FromDate = from, ToDate = to, TenantCode = AppFixture.Tenant, CurrentUser = "admin" }, AppFixture.Token()));
            // ToDictionary throws on a repeated TransactionId, so a report that lists a
            // transaction twice fails the test.
            return rows.ToDictionary(r => (int)r["TransactionId"], r => r);
        }

        static int Id(string transaction) => Convert.ToInt32(AppFixture.Scalar($"SELECT eInspectionId FROM TrnFormsTransaction WHERE eFormsTransactionId = '{transaction}'"));

        [Fact]
        public async Task ReportListsTheCompanysTransactionsOfThePeriodWithTheirUploadStatus()
        {
            var rows = await Report("C01", DateTime.UtcNow.AddDays(-15), DateTime.UtcNow);

            var uploaded = rows[Id("WEB-TX-1")];
            Assert.Equal(("admin", "U1001", "Inspection"), ((string)uploaded["UserName"], (string)uploaded["UnitNo"], (string)uploaded["Activity"]));
            Assert.Equal(("Uploaded", "Yes", "Yes"), ((string)uploaded["Status"], (string)uploaded["APP"], (string)uploaded["IDM"]));
            var submitted = rows[Id("WEB-TX-2")];
            Assert.Equal(("ddirectory", "Check in", "Submitted", "Yes", "No"),
                ((string)submitted["UserName"], (string)submitted["Activity"], (string)submitted["Status"], (string)submitted["APP"], (string)submitted["IDM"]));
            Assert.Equal(("Pending", "No"), ((string)rows[Id("WEB-TX-3")]["Status"], (string)rows[Id("WEB-TX-3")]["APP"]));
            Assert.DoesNotContain(Id("WEB-TX-4"), rows.Keys); // another company
            Assert.DoesNotContain(Id("WEB-TX-5"), rows.Keys); // before the period
        }

        [Fact]
        public async Task ThePeriodBoundsTheTransactions()
        {
            var old = await Report("C01", DateTime.UtcNow.AddDays(-41), DateTime.UtcNow.AddDays(-39));
            // Keys are narrowed to the range from WEB-TX-1 to WEB-TX-5, which leaves out
            // transactions other tests may add in the same window. Only WEB-TX-5 falls in the
            // window around forty days back.
            Assert.Equal(new[] { Id("WEB-TX-5") }, old.Keys.Where(k => k >= Id("WEB-TX-1") && k <= Id("WEB-TX-5")));
            // A period long before any seeded data gives an empty report.
            Assert.Empty(await Report("C01", new DateTime(2020, 1, 1), new DateTime(2020, 1, 31)));
        }
    }
}
