/*
 * Checks the ComServCentr routes that list a user's companies and service centres together with
 * their ERP descriptions. It also covers the picker's paging and search, and the
 * DeactivateServiceCenter routes. Every call goes through Call with a fresh token. Centres
 * flattens a list into "code:description:selected" strings, so a whole list can be compared as one
 * value. Rows the tests insert or deactivate are left in the shared database.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Companies and service centres of a user (with their ERP descriptions), and deactivating a service centre.</summary>
    [Collection("App")]
    public class CompanyServiceCenterTests
    {
        readonly AppFixture app;
        public CompanyServiceCenterTests(AppFixture app) { this.app = app; }

        async Task<JToken> Call(string route, object body) => JToken.Parse(await app.Post("api/" + route, body, AppFixture.Token()));

        /// <summary>
        /// SC01 with description North Depot, selected, gives "SC01:North Depot:True". A centre
        /// with no description gives an empty middle part, as in "SC05::False".
        /// </summary>
        static IEnumerable<string> Centres(JToken list) => list.Select(s => $"{s["ServCntr"]}:{s["ServCntrDesc"]}:{s["Selected"]}");

        [Fact]
        public async Task CompaniesOfAUserAndOfTheEditingAdministrator()
        {
            var own = await Call("ComServCentr/GetCompanyByUser", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "1" });
            Assert.Equal(new[] { "C01", "C02" }, own.Select(c => (string)c["CompanyId"]));
            // User 3 on its own has no companies.
            Assert.Empty(await Call("ComServCentr/GetCompanyByUser", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "3" }));

            // With CallFrom editUser and administrator 1 logged in, user 3 is answered both of the
            // administrator's companies.
            var editing = await Call("ComServCentr/GetCompanyByUser", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "3", CallFrom = "editUser", RoleId = "1", IsSuperAdmin = "false", LoggedInUserId = "1" });
            Assert.Equal(new[] { "C01", "C02" }, editing.Select(c => (string)c["CompanyId"]));
        }

        [Fact]
        public async Task ServiceCentresOfAUserCarryTheErpDescriptions()
        {
            var all = await Call("ComServCentr/GetServiceCenterList", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "1" });
            // The list starts with SC02, not SC01, so the answer is not sorted by code.
            Assert.Equal("SC02:East Yard:False", Centres(all).First());
            Assert.Contains("SC01:North Depot:True", Centres(all));
            Assert.Contains("SC03:South Workshop:False", Centres(all));

            var ofCompany = await Call("ComServCentr/GetServiceCentersByUser", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "1", Company = "C01" });
            // Sorted locally before comparing, so only the contents are checked.
            Assert.Equal(new[] { "SC01:North Depot:True", "SC02:East Yard:False" }, Centres(ofCompany).OrderBy(s => s));
        }

        [Fact]
        public async Task ServiceCentrePickerPagesAndSearchesByPrefix()
        {
            // Gives user 40 three C01 centres with SC02 as the default. SC05 has no ERP
            // description.
            foreach (string sc in new[] { "SC01", "SC02", "SC05" })
                AppFixture.Scalar($"INSERT INTO MstCompanyAndServiceCenterDetail (UserId, Company, ServiceCenter, DefaultCompany, DefaultServiceCenter, IsDelete) VALUES (40, 'C01', '{sc}', 'C01', 'SC02', 0)");
            object Page(string pageNo, string prefix) => new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "40", Company = "C01", Prefix = prefix, PageNo = pageNo };

            var first = await Call("ComServCentr/GetSCByUser", Page("1", ""));
            Assert.Equal(new[] { "SC01:North Depot:False", "SC02:East Yard:True" }, Centres(first["ServiceCenters"]));
            // With a page size of 2 and 3 centres, page 1 holds two centres and page 2 the third.
            Assert.Equal(3, (int)first["TotalCount"]);
            Assert.Equal(2, (int)first["PageSize"]);
            Assert.Equal(new[] { "SC05::False" }, Centres((await Call("ComServCentr/GetSCByUser", Page("2", "")))["ServiceCenters"]));
            // Page 0 answers all three centres, without paging.
            Assert.Equal(3, (await Call("ComServCentr/GetSCByUser", Page("0", "")))["ServiceCenters"].Count());

            // The search text 02 finds SC02 only.
            Assert.Equal(new[] { "SC02:East Yard:True" }, Centres((await Call("ComServCentr/GetSCByUser", Page("1", "02")))["ServiceCenters"]));
            var none = await Call("ComServCentr/GetSCByUser", Page("1", "ZZ"));
            Assert.Empty(none["ServiceCenters"]);
            // A search that matches nothing answers an empty list with TotalCount 0.
            Assert.Equal(0, (int)none["TotalCount"]);
        }

        [Fact]
        public async Task TenantCompaniesJoinTheErpCompanies()
        {
            var settings = await Call("ComServCentr/GetDefaultCompSerCenterUser", new { TenantCode = "DEMO", EmployeeCode = "E001" });
            // The tenant's companies come back as C01 and C02, in that order.
            Assert.Equal(new[] { "C01", "C02" }, settings["listCompServiceCenters"].Select(c => (string)c["Company"]));
        }

        [Fact]
        public async Task DeactivatedServiceCentreLeavesItsEmployeesAndTheLists()
        {
            var body = new { TenantCode = "DEMO", EmployeeCode = "E001", Company = "C02", ServiceCenter = "SC04", FailedServiceCenters = "", SuccessServiceCenters = "" };
            var mapped = await Call("DeactivateServiceCenter/GetMappedEmployees", body);
            // Before deactivation, E001 is the only employee mapped to SC04, and it is not that
            // employee's selected centre.
            Assert.Equal("E001", (string)mapped.Single()["EmployeeCode"]);
            Assert.Equal(new[] { "SC04:Old Quarry Yard:False" }, Centres(mapped.Single()["MappedDetails"]));

            // Deactivation answers 4. After that, no employee is mapped to SC04.
            Assert.Equal(4, (int)await Call("DeactivateServiceCenter/DeactivateServiceCenter", body));
            Assert.Empty(await Call("DeactivateServiceCenter/GetMappedEmployees", body));
            var left = await Call("ComServCentr/GetServiceCentersByUser", new { TenantCode = "DEMO", EmployeeCode = "E001", UserId = "1", Company = "C02" });
            // User 1's C02 list keeps only SC03.
            Assert.Equal(new[] { "SC03" }, left.Select(s => (string)s["ServCntr"]));
            // Two SC04 rows are now marked deleted.
            Assert.Equal(2L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM MstCompanyAndServiceCenterDetail WHERE ServiceCenter = 'SC04' AND IsDelete = 1")));
        }
    }
}
