/*
 * Checks the lookup routes of api/Equipment that list categories, product lines, manufacturers,
 * models, lines of business and offices. It also checks the cycle-count routes that look units up
 * by barcode and save counts. Each call goes through EquipmentApi.Call, which adds tenant,
 * employee, company C01 and a token. Lists are compared in the order the route answers them, and a
 * search with no match must give TotalCount 0. Saves are checked afterwards by querying the
 * "eXtend" database directly.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class EquipmentLookupTests
    {
        readonly AppFixture app;
        public EquipmentLookupTests(AppFixture app) { this.app = app; }

        /// <summary>
        /// Every call posts to api/Equipment/{route}, and the returned token is the parsed JSON
        /// answer.
        /// </summary>
        Task<JToken> Call(string route, object extra) => EquipmentApi.Call(app, route, extra);

        /// <summary>
        /// Projects one field from each list element into an array, so Assert.Equal compares codes
        /// in answer order.
        /// </summary>
        static string[] Codes(JToken list, string field) => list.Select(e => (string)e[field]).ToArray();

        static object Barcodes(params string[] barcodes) => new { Barcode = barcodes };

        static object Counted(params string[] units) => new
        {
            BarcodeReq = units.Select(u => new { UnitNo = u, OwnerOffice = "EO01", CurrentOffice = "EO01", AppCurrentOffice = "EO02" })
        };

        [Fact]
        public async Task GetProductCategoriesFiltersByCodeOrDescription()
        {
            // An empty SearchCriteria lists all four categories. "gener" is no part of any code,
            // so GEN is found through its description.
            Assert.Equal(new[] { "ATT", "EXC", "GEN", "LFT" }, Codes((await Call("GetProductCategories", new { SearchCriteria = "" }))["ProductCategories"], "ProductCategoryCode"));
            Assert.Equal(new[] { "GEN" }, Codes((await Call("GetProductCategories", new { SearchCriteria = "gener" }))["ProductCategories"], "ProductCategoryCode"));
            Assert.Equal(0, (int)(await Call("GetProductCategories", new { SearchCriteria = "zzz" }))["TotalCount"]);
        }

        [Fact]
        public async Task GetProductLineFiltersByCodeOrDescription()
        {
            // "air" matches no product line code, so POWER is found through its description.
            Assert.Equal(new[] { "POWER" }, Codes((await Call("GetProductLine", new { SearchCriteria = "air" }))["ProductLines"], "ProductLineCode"));
            Assert.Equal(0, (int)(await Call("GetProductLine", new { SearchCriteria = "zzz" }))["TotalCount"]);
        }

        [Fact]
        public async Task GetManufacturerListsTheCompanysManufacturers()
        {
            Assert.Equal(new[] { "ATL", "CAT", "JLG" }, Codes((await Call("GetManufacturer", new { SearchCriteria = "" }))["Manufacturers"], "ManufacturerCode"));
            // A Company given in the request is kept, because EquipmentApi.Call only fills in C01
            // when Company is missing. C02 narrows the list to one manufacturer.
            Assert.Equal(new[] { "CAT" }, Codes((await Call("GetManufacturer", new { SearchCriteria = "", Company = "C02" }))["Manufacturers"], "ManufacturerCode"));
        }

        [Fact]
        public async Task GetModelListFiltersByCodeOrName()
        {
            Assert.Equal(new[] { "BKT600" }, Codes((await Call("GetModelList", new { SearchCriteria = "bucket" }))["Models"], "ModelCode"));
            Assert.Equal(0, (int)(await Call("GetModelList", new { SearchCriteria = "zzz" }))["TotalCount"]);
        }

        [Fact]
        public async Task FindModelsGivesTheModelsManufacturerAndLineOfBusiness()
        {
            // "GEN" matches exactly one model. Its answer joins in the manufacturer's description
            // and the line of business code and description.
            var model = (await Call("findModels", new { Model = "GEN" }))["models"].Single();
            Assert.Equal(("GEN050", "Atlas Copco", "EVT", "Events"), ((string)model["ModelName"], (string)model["ManufacturerDescription"], (string)model["LOBCode"], (string)model["LOBDescription"]));
            Assert.Equal(0, (int)(await Call("findModels", new { Model = "zzz" }))["TotalCount"]);
        }

        [Fact]
        public async Task PostingToEquipmentListsTheCompanysModels()
        {
            // An empty route posts to api/Equipment/ itself, which lists the company's models in
            // order of model name.
            var models = (await Call("", new { }))["models"];
            Assert.Equal(new[] { "BKT600", "EXC320", "GEN050", "HMR100", "LFT12" }, Codes(models, "ModelName"));
            // Index 1 is EXC320 in the order checked above.
            Assert.Equal("Excavator 20 t", (string)models[1]["ModelDesc"]);
        }

        [Fact]
        public async Task GetLineOfBusinessFiltersOnlyWhenSearchCriteriaIsGiven()
        {
            // Without SearchCriteria every line of business comes back. With it, the list is
            // filtered by the search text.
            Assert.Equal(new[] { "CON", "EVT", "IND" }, Codes((await Call("GetLineOfBusiness", new { }))["lobs"], "LOBCode"));
            Assert.Equal(new[] { "IND" }, Codes((await Call("GetLineOfBusiness", new { SearchCriteria = "indus" }))["lobs"], "LOBCode"));
        }

        [Fact]
        public async Task GetEquipmentOfficeListsTheOfficesOfTheUsersServiceCentres()
        {
            // This route answers a bare JSON array, not an object, so Codes reads the answer
            // itself.
            Assert.Equal(new[] { "EO01", "EO02", "EO03" }, Codes(await Call("GetEquipmentOffice", new { UserID = "1" }), "EquipmetOfficeCode"));
            // SCCode narrows the offices to those of one service centre, here only EO03.
            Assert.Equal(new[] { "EO03" }, Codes(await Call("GetEquipmentOffice", new { UserID = "1", SCCode = "SC02" }), "EquipmetOfficeCode"));
        }

        [Fact]
        public async Task GetDetailsForCycleCountFindsTheUnitByItsBarcode()
        {
            // The barcode BC1007 finds unit U1007, whose owner and current offices differ.
            var unit = (await Call("getDetailsForCycleCount", new { Barcode = "BC1007" }))["EquipmentsList"].Single();
            Assert.Equal(("U1007", "EO01", "EO02"), ((string)unit["UnitNo"], (string)unit["OwnerOffice"], (string)unit["CurrentOffice"]));
            // A serial number given as a barcode finds nothing, so only the Barcode field is
            // searched.
            Assert.Equal(0, (int)(await Call("getDetailsForCycleCount", new { Barcode = "SN-HM-1007" }))["TotalCount"]);
        }

        [Fact]
        public async Task GetMultipleDetailsForCycleCountAnswersEachBarcode()
        {
            // The answer holds one key/value pair for each requested barcode in request order. An
            // unknown barcode is still listed, with TotalCount 0 in its value.
            var found = await Call("getMultipleDetailsForCycleCount", Barcodes("BC1001", "NOPE"));
            Assert.Equal(new[] { "BC1001", "NOPE" }, Codes(found, "key"));
            Assert.EndsWith("/EquipmentImages/Thumbnail/U1001.png", (string)found[0]["value"]["EquipmentsList"].Single()["Thumbnail"]);
            Assert.Equal(0, (int)found[1]["value"]["TotalCount"]);
            // An empty barcode list gives an empty array rather than null or an error.
            Assert.Empty(await Call("getMultipleDetailsForCycleCount", Barcodes()));
        }

        [Fact]
        public async Task SaveCycleCountDataRecordsTheCountOfAKnownUnit()
        {
            // A known unit answers true, and the office reported by the app is written to
            // CycleCount in the ERP database.
            Assert.True((bool)await Call("SaveCycleCountData", new { UnitNo = "U1006", OwnerOffice = "EO01", CurrentOffice = "EO01", AppCurrentOffice = "EO02" }));
            Assert.Equal("EO02", AppFixture.Scalar("SELECT AppCurrentOffice FROM CycleCount WHERE UnitNo = 'U1006'", "eXtend"));
            // An unknown unit answers false instead of throwing.
            Assert.False((bool)await Call("SaveCycleCountData", new { UnitNo = "NOPE", OwnerOffice = "EO01", CurrentOffice = "EO01", AppCurrentOffice = "EO02" }));
        }

        [Fact]
        public async Task SaveMultipleCycleCountDataOldRecordsEachCount()
        {
            // The old variant answers one IsSubmitted flag per unit, in request order.
            var saved = await Call("SaveMultipleCycleCountData_old", Counted("U1005", "NOPE"));
            Assert.Equal(new[] { true, false }, saved.Select(s => (bool)s["IsSubmitted"]));
            // Exactly one CycleCount row exists for U1005, because only this test saves a count
            // for it.
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT COUNT(*) FROM CycleCount WHERE UnitNo = 'U1005'", "eXtend")));
        }

        [Fact]
        public async Task SaveMultipleCycleCountDataSendsTheCountToTheErp()
        {
            // This variant keys each answer by unit number, again in request order.
            var saved = await Call("SaveMultipleCycleCountData", Counted("U1002", "NOPE"));
            Assert.Equal(new[] { "U1002", "NOPE" }, Codes(saved, "key"));
            Assert.Equal(new[] { true, false }, saved.Select(s => (bool)s["IsSubmitted"]));
            // A successful save moves the unit's current office to the app's office and marks its
            // cycle-count order line as Counted.
            Assert.Equal("EO02", AppFixture.Scalar("SELECT CurrentOffice FROM Equipment WHERE UnitNo = 'U1002'", "eXtend"));
            Assert.Equal("Counted", AppFixture.Scalar("SELECT LineStatus FROM CycleCountOrder WHERE UnitNo = 'U1002'", "eXtend"));
        }
    }
}
