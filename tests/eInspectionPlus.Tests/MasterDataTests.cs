/*
 * Exercises the role, menu, client app, image and ERP lookup endpoints through the shared app
 * fixture, posting each call with a token from AppFixture.Token() and parsing the reply as JSON.
 * Roles are created through SaveRole, which packs a name and a list of rights into one Role/Save
 * request and returns the new role id, so later steps can edit, read, assign and delete that role.
 * Several tests change rows directly with AppFixture.Scalar to set up a case and put them back in
 * finally blocks, because the other tests in the "App" collection share the same database.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Roles and rights, menus, client apps, the application logo, employee photos and the ERP lookups.</summary>
    [Collection("App")]
    public class MasterDataTests
    {
        readonly AppFixture app;
        public MasterDataTests(AppFixture app) { this.app = app; }

        const string Tenant = AppFixture.Tenant;

        /// <summary>
        /// Parsing into JToken lets each test cast the reply to int, bool, array or object,
        /// whichever the route answers.
        /// </summary>
        async Task<JToken> Call(string route, object body) => JToken.Parse(await app.Post("api/" + route, body, AppFixture.Token()));

        /// <summary>
        /// With no rights given, params makes LstRoleAuthVal an empty array, so the role is saved
        /// with no rights; the reply is cast to int as the new RoleId.
        /// </summary>
        async Task<int> SaveRole(string name, params object[] rights) => (int)await Call("Role/Save", new
        {
            TenantCode = Tenant, EmployeeCode = "E001",
            RoleData = new { RoleName = name, RoleDescription = name + " role", CreatedBy = "admin", CreatedOn = DateTime.UtcNow },
            LstRoleAuthVal = rights
        });

        [Fact]
        public async Task RoleIsSavedEditedUpdatedAndItsRightsRead()
        {
            // Role/Add answers the blank rights grid, and the Edit grid below must have the same
            // number of rows.
            var form = (JArray)await Call("Role/Add", new { TenantCode = Tenant, EmployeeCode = "E001" });
            Assert.Equal("Administration", (string)form[0]["RoleMenuCode"]);

            int roleId = await SaveRole("Inspector", new { RoleMenuId = 5, View = true }, new { RoleMenuId = 6, View = true, New = true });
            var edit = (JArray)await Call("Role/Edit", new { TenantCode = Tenant, EmployeeCode = "E001", RoleId = roleId });
            // Edit answers a row for every menu, including menus the role got no rights on, as the
            // false View on menu 2 shows.
            Assert.Equal(form.Count, edit.Count);
            Assert.True((bool)edit.Single(r => (int)r["RoleMenuId"] == 6)["New"]);
            Assert.False((bool)edit.Single(r => (int)r["RoleMenuId"] == 2)["View"]);

            // Update changes the description and the rights of menu 6 and answers the same role
            // id.
            Assert.Equal(roleId, (int)await Call("Role/Update", new
            {
                TenantCode = Tenant, EmployeeCode = "E001",
                RoleData = new { RoleId = roleId, RoleDescription = "Checks equipment", ModifiedBy = "admin" },
                LstRoleAuthVal = new[] { new { RoleMenuId = 6, View = true, New = false, Authorize = true } }
            }));
            // Each right returned carries the role's description, and menu 6 shows up under its
            // code AddEquipment with the updated flags.
            var rights = (JArray)await Call("Role/RoleAuthorization", new { TenantCode = Tenant, EmployeeCode = "E001", RoleId = roleId });
            // The same route called without a token answers 401.
            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, await app.StatusWithoutToken("api/Role/RoleAuthorization", new { TenantCode = Tenant, EmployeeCode = "E001", RoleId = roleId }));
            var addEquipment = rights.Single(r => (string)r["RoleMenuCode"] == "AddEquipment");
            Assert.Equal("Checks equipment", (string)addEquipment["RoleDescription"]);
            Assert.True((bool)addEquipment["Authorize"]);
            Assert.False((bool)addEquipment["New"]);
        }

        [Fact]
        public async Task RolesArePagedSortedAndCheckedForDuplicates()
        {
            await SaveRole("Auditor");
            // Page 1 with page size 1, sorted by name ascending, must hold only Administrator,
            // while TotalCount still counts every role, at least Administrator and Auditor.
            var page = (JArray)await Call("Role/GetRoles", new { TenantCode = Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 1, Sorting = "rolename", SortOrder = "asc", IsSuperAdmin = "true" });
            Assert.Single(page);
            Assert.Equal("Administrator", (string)page[0]["RoleName"]);
            Assert.True((int)page[0]["TotalCount"] >= 2);

            // The duplicate check ignores case: AUDITOR matches the saved Auditor.
            Assert.True((bool)await Call("Role/CheckDuplicateRole", new { TenantCode = Tenant, EmployeeCode = "E001", Role = "AUDITOR" }));
            Assert.False((bool)await Call("Role/CheckDuplicateRole", new { TenantCode = Tenant, EmployeeCode = "E001", Role = "Nobody" }));
        }

        [Fact]
        public async Task RoleDeleteIsRefusedWhileAUserHoldsItAndKeepsTheRightsOwnValues()
        {
            int roleId = await SaveRole("Temporary", new { RoleMenuId = 5, View = true });
            // Putting user 2 on the new role directly in the database makes the role in use, so
            // the delete must answer false.
            AppFixture.Scalar($"UPDATE MstUser SET RoleId = {roleId} WHERE UserId = 2");
            try
            {
                Assert.False((bool)await Call("Role/Delete", new { TenantCode = Tenant, EmployeeCode = "E001", RoleId = roleId }));
            }
            finally
            {
                // User 2 goes back to role 1 even when the assertion fails, so the delete below
                // succeeds and other tests see the usual user.
                AppFixture.Scalar("UPDATE MstUser SET RoleId = 1 WHERE UserId = 2");
            }
            Assert.True((bool)await Call("Role/Delete", new { TenantCode = Tenant, EmployeeCode = "E001", RoleId = roleId }));
            // The delete is soft: the role row stays, with IsDelete set to 1.
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar($"SELECT IsDelete FROM MstRole WHERE RoleId = {roleId}")));
            // The role's rights are marked deleted too, while their CreatedBy stays as it was
            // saved.
            Assert.Equal("1|admin", AppFixture.Scalar($"SELECT CONCAT(IsDelete, '|', CreatedBy) FROM MstRoleAuthorization WHERE RoleId = {roleId}"));
            // With both paging values 0 the list is read again, and the soft-deleted role must not
            // appear in it.
            var roles = (JArray)await Call("Role/GetRoles", new { TenantCode = Tenant, EmployeeCode = "E001", PageIndex = 0, PageSize = 0, IsSuperAdmin = "true" });
            Assert.DoesNotContain(roles, r => (int)r["RoleId"] == roleId);
        }

        [Fact]
        public async Task DependantRightsFollowTheMenuTree()
        {
            // Checking Edit on menu 7 must also check View on menu 7 and View on menu 5, in that
            // order.
            var onEdit = (JArray)await Call("Role/GetDependantValues", new { TenantCode = Tenant, EmployeeCode = "E001", Action = "Edit", RoleMenuId = "7", Chk = "true" });
            Assert.Equal(new[] { "7|View|true", "5|View|true" }, onEdit.Select(d => $"{d["DependentRoleMenuId"]}|{d["DependentActionId"]}|{d["DependentSetValue"]}"));

            var offView = (JArray)await Call("Role/GetDependantValues", new { TenantCode = Tenant, EmployeeCode = "E001", Action = "View", RoleMenuId = "1", Chk = "false" });
            // Unchecking View on menu 1 affects a fixed number of rights and sets every one of
            // them to false.
            Assert.Equal(4 + 3 * 5, offView.Count);
            Assert.All(offView, d => Assert.Equal("false", (string)d["DependentSetValue"]));
            // DependentEnable differs by action: Delete on menu 2 stays enabled while Authorize on
            // menu 2 is disabled.
            Assert.True((bool)offView.Single(d => (string)d["DependentRoleMenuId"] == "2" && (string)d["DependentActionId"] == "Delete")["DependentEnable"]);
            Assert.False((bool)offView.Single(d => (string)d["DependentRoleMenuId"] == "2" && (string)d["DependentActionId"] == "Authorize")["DependentEnable"]);
        }

        [Fact]
        public async Task MenusFollowTheRightsOfTheSignedInUsersRole()
        {
            var body = new { TenantCode = Tenant, EmployeeCode = "E001" };
            Assert.Contains(await Call("Menu/getMenus", body), m => (string)m["MenuCode"] == "AddEquipment");
            // Clearing Authorize on role 1's right for menu 6 must hide AddEquipment from the
            // menus while Search stays.
            AppFixture.Scalar("UPDATE MstRoleAuthorization SET `Authorize` = 0 WHERE RoleId = 1 AND RoleMenuId = 6");
            try
            {
                var menus = await Call("Menu/getMenus", body);
                Assert.DoesNotContain(menus, m => (string)m["MenuCode"] == "AddEquipment");
                Assert.Contains(menus, m => (string)m["MenuCode"] == "Search");
            }
            finally
            {
                // The right is restored whatever the outcome, because other tests read the same
                // menus.
                AppFixture.Scalar("UPDATE MstRoleAuthorization SET `Authorize` = 1 WHERE RoleId = 1 AND RoleMenuId = 6");
            }
        }

        [Fact]
        public async Task ClientAppsAreAddedListedEditedUpdatedAndDeleted()
        {
            // Add generates a client id and a secret key for the new app form.
            var form = await Call("AuthorizedApps/Add", new { TenantCode = Tenant, EmployeeCode = "E001" });
            Assert.False(string.IsNullOrEmpty((string)form["ClientId"]));
            Assert.False(string.IsNullOrEmpty((string)form["ClientSecretKey"]));

            // App builds a Save or Update body whose only field is the app serialized to JSON,
            // reusing the generated credentials; Save with Id 0 creates a new app.
            object App(int id, string name) => new { AuthorizedApps = JsonConvert.SerializeObject(new { Id = id, ClientName = name, ModuleId = 2, ClientId = (string)form["ClientId"], ClientSecretKey = (string)form["ClientSecretKey"], UserId = 3, CreatedBy = "admin", ModifiedBy = "admin", TenantCode = Tenant, EmployeeCode = "E001" }) };
            var saved = await Call("AuthorizedApps/Save", App(0, "Yard gate"));
            int id = (int)saved["Id"];
            Assert.True(id > 0);
            // The duplicate check on the client name ignores case, so "yard GATE" clashes with
            // "Yard gate".
            Assert.True((bool)(await Call("AuthorizedApps/Save", App(0, "yard GATE")))["ChkDuplicateRecord"]);
            // Renaming the app to a name another app already uses is flagged as a duplicate too.
            Assert.True((bool)(await Call("AuthorizedApps/Update", App(id, "Demo integration")))["ChkDuplicateRecord"]);

            await Call("AuthorizedApps/Update", App(id, "Yard gate 2"));
            Assert.Equal("Yard gate 2", (string)(await Call("AuthorizedApps/Edit", new { TenantCode = Tenant, EmployeeCode = "E001", Id = id }))["ClientName"]);
            // Searching "Yard" must find only the renamed app.
            var list = await Call("AuthorizedApps/GetAuthorizedAppsList", new { TenantCode = Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 10, SearchCriteria = "Yard" });
            Assert.Equal(new[] { id }, list.Select(a => (int)a["Id"]));

            // The reply of Delete is not parsed; the empty search after it shows the effect.
            await app.Post("api/AuthorizedApps/Delete", new { TenantCode = Tenant, EmployeeCode = "E001", Id = id }, AppFixture.Token());
            Assert.Empty(await Call("AuthorizedApps/GetAuthorizedAppsList", new { TenantCode = Tenant, EmployeeCode = "E001", PageIndex = 1, PageSize = 10, SearchCriteria = "Yard" }));
        }

        [Fact]
        public async Task ApplicationLogoIsUploadedReplacedAndReadBack()
        {
            object Upload(string path, byte[] image) => new { TenantCode = Tenant, EmployeeCode = "E001", User = "admin", ApplicationImage = new[] { new { ImagePath = path, Image = image } } };
            // The first upload answers 1, and the eInspectionLogoPath configuration row then
            // holds, as its Value, the id used to read the logo.
            Assert.Equal(1, (int)await Call("ApplicationImage/UploadAppImages", Upload("ApplicationImages/logo.png", new byte[] { 1, 2 })));
            string logoId = (string)AppFixture.Scalar("SELECT `Value` FROM MstApplicationConfiguration WHERE `Key` = 'eInspectionLogoPath'");
            // A second upload replaces the logo under the same id, as the read below returns the
            // new path and bytes.
            Assert.Equal(1, (int)await Call("ApplicationImage/UploadAppImages", Upload("ApplicationImages/logo2.png", new byte[] { 3 })));

            var logo = await Call("ApplicationImage/GetImagebyAppId", new { TenantCode = Tenant, UserId = "1", AppImageId = logoId });
            Assert.Equal("ApplicationImages/logo2.png", (string)logo["ImagePath"]);
            Assert.Equal(new byte[] { 3 }, (byte[])logo["Image"]);
            // An unknown id answers an empty object with AppImageId 0 rather than an error.
            Assert.Equal(0, (int)(await Call("ApplicationImage/GetImagebyAppId", new { TenantCode = Tenant, UserId = "1", AppImageId = "999" }))["AppImageId"]);
        }

        [Fact]
        public async Task EmployeePhotosAreUploadedListedAndReadBack()
        {
            object Upload(byte[] image) => new { TenantCode = Tenant, EmployeeCode = "E001", User = "admin", EmployeeImages = new[] { new { EmployeeCode = "E002", Company = "C01", ServiceCenter = "SC02", ImagePath = "employeeImages/E002.png", Image = image } } };
            // Uploading for E002 twice keeps only the second image, which the read below returns.
            Assert.Equal(1, (int)await Call("EmployeeImage/UploadImages", Upload(new byte[] { 7 })));
            Assert.Equal(1, (int)await Call("EmployeeImage/UploadImages", Upload(new byte[] { 8, 9 })));

            var list = await Call("EmployeeImage/GetEmployeeImages", new { TenantCode = Tenant, EmployeeCode = "E001", PageIndex = "1", PageSize = "10", SearchCriteria = "", Sorting = "EmployeeName", SortOrder = "desc", Company = "C01", ServiceCenter = "SC01','SC02" });
            // Sorted by name in descending order, E002 comes before E001, and E001 has no photo,
            // so its Image is JSON null.
            Assert.Equal(new[] { "E002", "E001" }, list.Select(e => (string)e["EmployeeCode"]));
            Assert.Equal("admin", (string)list[0]["ModifiedBy"]);
            Assert.Equal(JTokenType.Null, list[1]["Image"].Type);

            var photo = await Call("EmployeeImage/GetImageByEmployeeCode", new { TenantCode = Tenant, LoggedEmployeeCode = "E001", UserId = "1", EmployeeCode = "E002" });
            Assert.Equal(new byte[] { 8, 9 }, (byte[])photo["Image"]);
            // An unknown employee answers an object with a null EmployeeCode rather than an error.
            Assert.Null((string)(await Call("EmployeeImage/GetImageByEmployeeCode", new { TenantCode = Tenant, LoggedEmployeeCode = "E001", UserId = "1", EmployeeCode = "E003" }))["EmployeeCode"]);
        }

        [Fact]
        public async Task ShiftsAndEmployeeCodesComeFromTheErp()
        {
            var shifts = await Call("Employee/GetShifts", new { TenantCode = Tenant, EmployeeCode = "E001", DefCompany = "C01", DefServiceCen = "SC01" });
            // Without EmpCode every shift of the service centre is listed; with EmpCode only that
            // employee's shift is listed.
            Assert.Equal(new[] { 1, 2 }, shifts.Select(s => (int)s["ShiftID"]));
            var ownShift = await Call("Employee/GetShifts", new { TenantCode = Tenant, EmployeeCode = "E001", DefCompany = "C01", DefServiceCen = "SC01", EmpCode = "E001" });
            Assert.Equal(new[] { 1 }, ownShift.Select(s => (int)s["ShiftID"]));

            // Codes match by prefix: E00 finds both employees of C01 and X finds none.
            var codes = await Call("Employee/GetEmpCode", new { TenantCode = Tenant, EmployeeCode = "E001", CompName = "C01", Prefix = "E00" });
            Assert.Equal(new[] { "E001", "E002" }, codes.Select(e => (string)e["EmployeeCode"]));
            Assert.Empty(await Call("Employee/GetEmpCode", new { TenantCode = Tenant, EmployeeCode = "E001", CompName = "C01", Prefix = "X" }));
        }

        [Fact]
        public async Task CompaniesAndServiceCentresComeFromTheErp()
        {
            var companies = await Call("Common/getCompanyList", new { TenantCode = Tenant, EmployeeCode = "E001" });
            Assert.Equal(new[] { "C01", "C02" }, companies.Select(c => (string)c["CompanyId"]));
            // ServiceCenterList narrows the answer to the single quoted centre.
            var centres = await Call("Common/getServiceCenterList", new { TenantCode = Tenant, EmployeeCode = "E001", Company = "C01", ServiceCenterList = "'SC02'" });
            Assert.Equal("East Yard", (string)centres.Single()["ServCntrDesc"]);
        }
    }
}
