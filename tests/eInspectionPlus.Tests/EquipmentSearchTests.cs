/*
 * Provides EquipmentApi, which the equipment test classes use to call the routes and change
 * settings, and tests the search routes. These cover units, serials, barcodes, parts and
 * customers, their paging, the visibility of expired units and where thumbnail links point.
 * Setting and RenameSetting write MstApplicationConfiguration directly and then clear
 * LocalRepository.Appconfigs. Tests that change ThumbSource, ThumbLocalUrl or ShowExpiredUnit
 * restore them in finally blocks, because the database and cache are shared by every test in the
 * "App" collection.
 */
using eInspectionPlus.Data.Local;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Calls of api/Equipment as the mobile app makes them, for company C01 of the demo tenant.</summary>
    static class EquipmentApi
    {
        /// <summary>
        /// Turns the anonymous request into a JObject and always sets the demo tenant. ??= fills
        /// EmployeeCode E001 and Company C01 only when the caller left them out, so a request with
        /// Company C02 keeps it. The body is posted with a token.
        /// </summary>
        public static async Task<JToken> Call(AppFixture app, string route, object extra)
        {
            var body = JObject.FromObject(extra);
            body["TenantCode"] = AppFixture.Tenant;
            body["EmployeeCode"] ??= "E001";
            body["Company"] ??= "C01";
            string result = await app.Post("api/Equipment/" + route, body, AppFixture.Token());
            // An empty answer gives null instead of letting JToken.Parse throw. Routes that answer
            // true or false come back as a JValue the tests cast to bool.
            return result == "" ? null : JToken.Parse(result);
        }

        /// <summary>Changes a setting and drops the program's cached copy of the settings.</summary>
        public static void Setting(string key, string value)
        {
            AppFixture.Scalar($"UPDATE MstApplicationConfiguration SET `Value` = '{value}' WHERE `Key` = '{key}'");
            // Without the clear, the next request would still see the previously cached value.
            LocalRepository.Appconfigs.Clear();
        }

        /// <summary>Renames a setting's key (so the tenant has no such setting) and drops the program's cached copy of the settings.</summary>
        public static void RenameSetting(string from, string to)
        {
            AppFixture.Scalar($"UPDATE MstApplicationConfiguration SET `Key` = '{to}' WHERE `Key` = '{from}'");
            LocalRepository.Appconfigs.Clear();
        }

        /// <summary>
        /// Reads UnitNo from each element in answer order, so tests also check the ordering.
        /// </summary>
        public static string[] Units(JToken list) => list.Select(e => (string)e["UnitNo"]).ToArray();
    }

    [Collection("App")]
    public class EquipmentSearchTests
    {
        readonly AppFixture app;
        public EquipmentSearchTests(AppFixture app) { this.app = app; }

        Task<JToken> Call(string route, object extra) => EquipmentApi.Call(app, route, extra);

        [Fact]
        public async Task FindSerialNumbersMatchesTheSerialPrefix()
        {
            var found = await Call("findSerialNumbers", new { SerialNo = "SN-EX" });
            // The prefix SN-EX matches the serials of two units.
            Assert.Equal(new[] { "U1001", "U1005" }, EquipmentApi.Units(found["EquipmentsList"]));
            Assert.Equal(0, (int)(await Call("findSerialNumbers", new { SerialNo = "XX" }))["TotalCount"]);
        }

        [Fact]
        public async Task FindUnitByBarcodeMatchesTheWholeBarcode()
        {
            var found = await Call("findUnitByBarcode", new { BarcodeNo = "BC1002" });
            Assert.Equal("U1002", (string)found["EquipmentsList"].Single()["UnitNo"]);
            // U1002 has no image of its own, so its link falls back to default.png.
            Assert.EndsWith("/thumbnails/EquipmentImages/Thumbnail/default.png", (string)found["EquipmentsList"][0]["Thumbnail"]);
            // The partial barcode BC10 finds nothing, because the whole barcode must match.
            Assert.Equal(0, (int)(await Call("findUnitByBarcode", new { BarcodeNo = "BC10" }))["TotalCount"]);
        }

        [Fact]
        public async Task FindUnitNumbersGivesEachUnitItsLocalThumbnail()
        {
            var found = (await Call("findUnitNumbers", new { UnitNo = "U100" }))["EquipmentsList"];
            Assert.Equal(new[] { "U1001", "U1002", "U1003", "U1005", "U1006" }, EquipmentApi.Units(found));
            // U1001 has its own thumbnail file. U1002 falls back to default.png.
            Assert.EndsWith("/thumbnails/EquipmentImages/Thumbnail/U1001.png", (string)found[0]["Thumbnail"]);
            Assert.EndsWith("/thumbnails/EquipmentImages/Thumbnail/default.png", (string)found[1]["Thumbnail"]);
            Assert.Equal(0, (int)(await Call("findUnitNumbers", new { UnitNo = "Z" }))["TotalCount"]);
        }

        [Fact]
        public async Task NewSearchesPageByFetchRecordsCount()
        {
            // Page 1 holds five units and page 2 the remaining two. The serial search pages the
            // same units in a different order.
            Assert.Equal(new[] { "U1001", "U1002", "U1003", "U1005", "U1006" },
                EquipmentApi.Units((await Call("findUnitNumbersNew", new { UnitNo = "U10", PageIndex = "1" }))["EquipmentsList"]));
            Assert.Equal(new[] { "U1007", "U1008" }, EquipmentApi.Units((await Call("findUnitNumbersNew", new { UnitNo = "U10", PageIndex = "2" }))["EquipmentsList"]));
            Assert.Equal(new[] { "U1002", "U1001", "U1005", "U1003", "U1006" },
                EquipmentApi.Units((await Call("findSerialNumbersNew", new { SerialNo = "SN", PageIndex = "1" }))["EquipmentsList"]));
            Assert.Equal(new[] { "U1007", "U1008" }, EquipmentApi.Units((await Call("findSerialNumbersNew", new { SerialNo = "SN", PageIndex = "2" }))["EquipmentsList"]));
            Assert.Equal(0, (int)(await Call("findUnitNumbersNew", new { UnitNo = "Z", PageIndex = "1" }))["TotalCount"]);
            Assert.Equal(0, (int)(await Call("findSerialNumbersNew", new { SerialNo = "Z", PageIndex = "1" }))["TotalCount"]);
        }

        [Fact]
        public async Task ExpiredUnitsAndPartsShowOnlyWhenShowExpiredUnitIsOn()
        {
            // With ShowExpiredUnit off, the expired unit U1004 is not found and only two filter
            // parts are listed.
            Assert.Equal(0, (int)(await Call("findUnitNumbers", new { UnitNo = "U1004" }))["TotalCount"]);
            Assert.Equal(2, (int)(await Call("findPartNumbers", new { PartNo = "P-FLT" }))["TotalCount"]);
            try
            {
                // Turning the setting on makes U1004 visible and adds a third part to the filter
                // parts.
                EquipmentApi.Setting("ShowExpiredUnit", "true");
                Assert.Equal("Scissor lift 12 m", (string)(await Call("findUnitNumbers", new { UnitNo = "U1004" }))["EquipmentsList"][0]["ModelDesc"]);
                Assert.Equal(3, (int)(await Call("findPartNumbers", new { PartNo = "P-FLT" }))["TotalCount"]);
            }
            finally
            {
                // Put back in finally so later searches hide expired units again.
                EquipmentApi.Setting("ShowExpiredUnit", "false");
            }
        }

        [Fact]
        public async Task FindPartNumbersMatchesThePartPrefix()
        {
            var found = (await Call("findPartNumbers", new { PartNo = "P-BLT" }))["PartsList"].Single();
            Assert.Equal("10010", (string)found["Item"]);
            Assert.Equal(0, (int)(await Call("findPartNumbers", new { PartNo = "Q" }))["TotalCount"]);
        }

        [Fact]
        public async Task FindCustomerNumbersMatchesCodeOrName()
        {
            // "Baker" matches no customer code, so CUST02 is found by name.
            var found = (await Call("findCustomerNumbers", new { CustomerNo = "Baker" }))["CustomersList"].Single();
            Assert.Equal("CUST02", (string)found["CustomerId"]);
            Assert.Equal(0, (int)(await Call("findCustomerNumbers", new { CustomerNo = "NOPE" }))["TotalCount"]);
        }

        [Fact]
        public async Task FindCustomerNumbersNewGivesCustomerThumbnailsByPage()
        {
            var found = (await Call("findCustomerNumbersNew", new { CustomerNo = "CUST", PageIndex = "1" }))["CustomersList"];
            Assert.Equal(new[] { "CUST01", "CUST02", "CUST03" }, found.Select(c => (string)c["CustomerId"]));
            Assert.EndsWith("/CustomerImages/Thumbnail/CUST01.png", (string)found[0]["Thumbnail"]);
            // All three customers fit on page 1, so page 2 is empty with TotalCount 0.
            Assert.Equal(0, (int)(await Call("findCustomerNumbersNew", new { CustomerNo = "CUST", PageIndex = "2" }))["TotalCount"]);
            try
            {
                // With ThumbSource "none" and a folder holding no images, the thumbnail is an
                // empty string rather than a default link.
                EquipmentApi.Setting("ThumbSource", "none");
                EquipmentApi.Setting("ThumbLocalUrl", AppFixture.Root + "/no-thumbnails");
                Assert.Equal("", (string)(await Call("findCustomerNumbersNew", new { CustomerNo = "CUST", PageIndex = "1" }))["CustomersList"][0]["Thumbnail"]);
            }
            finally
            {
                // Restores both settings so later tests find the local thumbnail folder.
                EquipmentApi.Setting("ThumbSource", "local");
                EquipmentApi.Setting("ThumbLocalUrl", AppFixture.Root + "/thumbnails");
            }
        }

        [Fact]
        public async Task GetEquipmentByUnitGivesTheUnitsDetails()
        {
            var found = await Call("getEquipmentByUnit", new { UnitNo = "U1003" });
            Assert.Equal(1, (int)found["TotalCount"]);
            Assert.Equal("On rent", (string)found["EquipmentDetailedList"][0]["PhysicalStatus"]);
            Assert.Equal("Generators", (string)found["EquipmentDetailedList"][0]["ProductCategoryDesc"]);
            // "U100" is not a full unit number, so the details route finds nothing; it only
            // answers exact matches.
            Assert.Empty((await Call("getEquipmentByUnit", new { UnitNo = "U100" }))["EquipmentDetailedList"]);
        }

        [Fact]
        public async Task GetPartDetailsByPartGivesThePartsDetails()
        {
            var found = (await Call("getPartDetailsByPart", new { PartNo = "P-FLT-002" }))["PartDetailedList"].Single();
            Assert.Equal("Air filter", (string)found["PartDesc"]);
            Assert.Equal("Caterpillar", (string)found["ManufacturerDesc"]);
            // The parts details route likewise needs the whole part number.
            Assert.Empty((await Call("getPartDetailsByPart", new { PartNo = "P-FLT" }))["PartDetailedList"]);
        }

        [Fact]
        public async Task GetEquipmentsByCustomerGivesItsUnitsWithTheirContract()
        {
            var found = await Call("getEquipmentsByCustomer", new { CustomerNo = "CUST02", PageNo = "1", Prefix = "" });
            var unit = found["EquipmentDetailedList"].Single();
            Assert.Equal(("U1008", "RC5002"), ((string)unit["UnitNo"], (string)unit["RentalNo"]));
            Assert.Equal(1, (int)found["TotalCount"]);
            // CUST03 has no units, so the list is empty.
            Assert.Empty((await Call("getEquipmentsByCustomer", new { CustomerNo = "CUST03", PageNo = "1", Prefix = "" }))["EquipmentDetailedList"]);
        }

        [Fact]
        public async Task GetThumbnailByLinkServesTheImageFile()
        {
            string link = (string)(await Call("findUnitNumbers", new { UnitNo = "U1001" }))["EquipmentsList"][0]["Thumbnail"];
            // The thumbnail link is absolute, so only its path and query are sent to the test
            // client.
            var response = await app.CreateClient().GetAsync(new Uri(link).PathAndQuery);
            Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
            // The first four bytes match the PNG file signature, so the file itself is served.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, (await response.Content.ReadAsByteArrayAsync()).Take(4));
            // A missing file escapes to the test client as FileNotFoundException rather than
            // coming back as an error status.
            await Assert.ThrowsAsync<FileNotFoundException>(() => app.CreateClient().GetAsync("api/Equipment/GetThumbnailByLink?filePath=" + AppFixture.Root + "/thumbnails/none.png"));
        }

        [Fact]
        public async Task ThumbnailsComeFromTheDocumentServiceOrTheShareWhenSetSo()
        {
            try
            {
                // With ThumbSource "idm", a unit with a document gets a link under
                // AppFixture.StubUrl. Units without one, and parts, get default.png.
                EquipmentApi.Setting("ThumbSource", "idm");
                var idm = (await Call("findUnitNumbers", new { UnitNo = "U100" }))["EquipmentsList"];
                Assert.StartsWith(AppFixture.StubUrl + "idm/documents/", (string)idm.Single(e => (string)e["UnitNo"] == "U1005")["Thumbnail"]);
                Assert.EndsWith("default.png", (string)idm.Single(e => (string)e["UnitNo"] == "U1001")["Thumbnail"]);
                Assert.EndsWith("default.png", (string)(await Call("findPartNumbers", new { PartNo = "P-BLT" }))["PartsList"][0]["Thumbnail"]);

                // With ThumbSource "bhl", the link points at a company/unit/unit.png path with
                // callFrom and tenantCode appended, and that link serves a PNG.
                EquipmentApi.Setting("ThumbSource", "bhl");
                string share = (string)(await Call("findUnitByBarcode", new { BarcodeNo = "BC1003" }))["EquipmentsList"][0]["Thumbnail"];
                Assert.EndsWith("/thumbnails/bhl/C01/U1003/U1003.png&callFrom=bhl&tenantCode=DEMO", share);
                var response = await app.CreateClient().GetAsync(new Uri(share).PathAndQuery);
                Assert.Equal("image/png", response.Content.Headers.ContentType.MediaType);
                Assert.EndsWith("default.png", (string)(await Call("findPartNumbers", new { PartNo = "P-BLT" }))["PartsList"][0]["Thumbnail"]);
            }
            finally
            {
                // Restores the local thumbnail source for later tests.
                EquipmentApi.Setting("ThumbSource", "local");
            }
        }
    }
}
