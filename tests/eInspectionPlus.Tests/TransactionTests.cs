/*
 * Tests the endpoints that create forms transactions and pass inspections and service orders to
 * the ERP. Call adds the tenant and employee E001 to any body, posts it, and parses the answer,
 * turning an empty answer into null. SetTransaction creates or updates a forms transaction, and
 * InErp queries the eXtend database to show what reached the ERP. Each test uses its own
 * transaction ids in the 81000 range, and settings changed through EquipmentApi are restored in
 * finally blocks because other tests share these databases.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class TransactionTests
    {
        readonly AppFixture app;
        public TransactionTests(AppFixture app) { this.app = app; }

        async Task<JToken> Call(string route, object body)
        {
            // Any TenantCode or EmployeeCode already in the body is overwritten.
            var o = JObject.FromObject(body);
            o["TenantCode"] = AppFixture.Tenant;
            o["EmployeeCode"] = "E001";
            string result = await app.Post("api/Transaction/" + route, o, AppFixture.Token());
            // CheckServiceOrderHistory answers an empty body when there is no history, which comes
            // back here as null.
            return result == "" ? null : JToken.Parse(result);
        }

        /// <summary>
        /// A rental contract brings position "10" with it: "RC5001" gives "10", and no contract
        /// gives "".
        /// </summary>
        Task<JToken> SetTransaction(string id, string unit, int activity, string rentalContract = "") => Call("SetFormsTransaction", new
        {
            TransactionId = id, Company = "C01", ServiceCenter = "SC01", ActivityTypeId = "1", ActivityNo = activity.ToString(), CustomerId = "",
            UnitNo = unit, SerialNo = "", ServiceOrderNo = "", RentalContractNo = rentalContract, RentalPositionNo = rentalContract == "" ? "" : "10",
            OldUnitNo = "", UserId = "1"
        });

        static object InErp(string sql) => AppFixture.Scalar(sql, "eXtend");

        [Fact]
        public async Task FormsTransactionIsCreatedThenUpdatedWithItsActivityFunctions()
        {
            var created = await SetTransaction("81001", "U1001", 2);
            Assert.Equal("EnabledWOA", (string)created["Functions"].Single()["FeatureKey"]);
            // Posting the same id again updates the row and keeps its InspectionId. Activity 1
            // brings three functions where activity 2 brought one, and the unit is replaced.
            var updated = await SetTransaction("81001", "U1006", 1);
            Assert.Equal((int)created["InspectionId"], (int)updated["InspectionId"]);
            Assert.Equal(3, updated["Functions"].Count());
            Assert.Equal("U1006", (string)AppFixture.Scalar("SELECT UnitNo FROM TrnFormsTransaction WHERE eFormsTransactionId = '81001'"));
        }

        [Fact]
        public async Task SubmitCreatesTheInspectionInTheErpOnce()
        {
            await SetTransaction("81002", "U1001", 2);
            var submit = new { UnitNo = "U1001", Company = "C01", ActivityNo = "2", TransactionID = "81002", AppCurrentOffice = "EO01", MeterReading = "1300", MeterSequence = "1" };
            // The first submit queues one ERP inspection with Origin 6 and Type 2. The second
            // submit still answers Result true, but it carries a message and adds no row.
            Assert.True((bool)(await Call("SubmitActivityInERP", submit))["Result"]);
            Assert.Equal("6|2", (string)InErp("SELECT CONCAT(Origin, '|', Type) FROM InspectionQueue WHERE TransactionNumber = '81002'"));
            var again = await Call("SubmitActivityInERP", submit);
            Assert.True((bool)again["Result"]);
            Assert.Equal("The inspection was submitted already", (string)again["Message"]);
            Assert.Equal(1L, Convert.ToInt64(InErp("SELECT COUNT(*) FROM InspectionQueue WHERE TransactionNumber = '81002'")));
        }

        [Fact]
        public async Task SubmitWithoutTheDisableRentReadySettingStillCreatesTheInspection()
        {
            // Renaming the setting makes it absent for the duration of the test. Both the new and
            // the _old submit must still queue their inspection.
            EquipmentApi.RenameSetting("DisableRentReadyOnActivity", "DisableRentReadyOnActivityOff");
            try
            {
                await SetTransaction("81011", "U1001", 2);
                Assert.True((bool)(await Call("SubmitActivityInERP", new { UnitNo = "U1001", Company = "C01", ActivityNo = "2", TransactionID = "81011", AppCurrentOffice = "EO01", MeterReading = "1350", MeterSequence = "1" }))["Result"]);
                // SubmitActivityInERP_old answers a bare boolean instead of an object with Result.
                Assert.True((bool)await Call("SubmitActivityInERP_old", new { UnitNo = "U1006", Company = "C01", ActivityNo = "4", TransactionID = "81012", AppCurrentOffice = "EO01", MeterReading = "15", MeterSequence = "1" }));
                Assert.Equal(2L, Convert.ToInt64(InErp("SELECT COUNT(*) FROM InspectionQueue WHERE TransactionNumber IN ('81011', '81012')")));
            }
            finally
            {
                EquipmentApi.RenameSetting("DisableRentReadyOnActivityOff", "DisableRentReadyOnActivity");
            }
        }

        [Fact]
        public async Task SubmitOfARentalUnitCarriesItsContract()
        {
            await SetTransaction("81003", "U1003", 1, "RC5001");
            var result = await Call("SubmitActivityInERP", new { UnitNo = "U1003", Company = "C01", ActivityNo = "1", TransactionID = "81003", AppCurrentOffice = "EO01", MeterReading = "420", MeterSequence = "1", RentalContractNo = "RC5001", RentalPosNo = "10" });
            Assert.True((bool)result["Result"]);
            // A rental submit queues Origin 3 with the contract number as OrderNumber and sets the
            // equipment's RentReady to 1.
            Assert.Equal("3|RC5001|1", (string)InErp("SELECT CONCAT(q.Origin, '|', q.OrderNumber, '|', e.RentReady) FROM InspectionQueue q JOIN Equipment e ON e.Company = q.Company AND e.UnitNo = q.UnitNo WHERE q.TransactionNumber = '81003'"));
        }

        [Fact]
        public async Task SubmitOfAnUnknownUnitIsRefused()
        {
            var result = await Call("SubmitActivityInERP", new { UnitNo = "NOPE", Company = "C01", ActivityNo = "2", TransactionID = "81004", AppCurrentOffice = "EO01", MeterReading = "1", MeterSequence = "1" });
            Assert.False((bool)result["Result"]);
            Assert.Equal(0L, Convert.ToInt64(InErp("SELECT COUNT(*) FROM InspectionQueue WHERE TransactionNumber = '81004'")));
        }

        [Fact]
        public async Task OldSubmitWritesTheInspectionStraightIntoTheErp()
        {
            var submit = new { UnitNo = "U1006", Company = "C01", ActivityNo = "4", TransactionID = "81005", AppCurrentOffice = "EO01", MeterReading = "10", MeterSequence = "1" };
            Assert.True((bool)await Call("SubmitActivityInERP_old", submit));
            // The old submit queues Origin 6 and sets RentReady to 2. Repeating it answers false,
            // and so does an unknown unit.
            Assert.Equal("6|2", (string)InErp("SELECT CONCAT(q.Origin, '|', e.RentReady) FROM InspectionQueue q JOIN Equipment e ON e.Company = q.Company AND e.UnitNo = q.UnitNo WHERE q.TransactionNumber = '81005'"));
            Assert.False((bool)await Call("SubmitActivityInERP_old", submit));
            Assert.False((bool)await Call("SubmitActivityInERP_old", new { UnitNo = "NOPE", Company = "C01", ActivityNo = "4", TransactionID = "81006", AppCurrentOffice = "EO01", MeterReading = "1", MeterSequence = "1" }));
        }

        [Fact]
        public async Task ServiceOrderIsCreatedOnceAndThenReportedAsOpen()
        {
            await SetTransaction("81007", "U1007", 2);
            var ask = new { TransactionId = "81007", UnitNo = "U1007", Company = "C01", ActivityNo = "2", Culture = "en-US" };
            // Before any order exists, the history answer is empty and so comes back null.
            Assert.Null(await Call("CheckServiceOrderHistory", ask));
            Assert.False((bool)(await Call("IsServiceOrderExist", ask))["IsExist"]);

            var order = await Call("CreateServiceOrder", new { TransactionId = "81007", UserName = "admin", UserAction = "yes" });
            string number = (string)order["ServiceOrderNumber"];
            // The order number goes into the SQL unquoted, so it is compared as a number. Job code
            // 202 is stored as the order's non-chargeable job code.
            Assert.Equal("U1007|202", (string)InErp($"SELECT CONCAT(UnitNo, '|', NonChargeableJobCode) FROM ServiceOrder WHERE OrderNo = {number}"));
            Assert.Equal(number, (string)(await Call("CheckServiceOrderHistory", ask))["ServiceOrderNo"]);

            // A second transaction on the same unit finds the order created above and answers it
            // as WorkOrder.
            await SetTransaction("81008", "U1007", 2);
            var next = await Call("IsServiceOrderExist", new { TransactionId = "81008", UnitNo = "U1007", Company = "C01", ActivityNo = "2", Culture = "en-US" });
            Assert.True((bool)next["IsExist"]);
            Assert.Equal(number, (string)next["WorkOrder"]);
        }

        [Fact]
        public async Task ServiceOrderWithoutAChargeableJobCodeAnswersTheMessage()
        {
            await SetTransaction("81010", "U1001", 2);
            // With an empty chargeable job code the service answers a message and no order number.
            // The finally block puts back 201.
            EquipmentApi.Setting("C01_inspection_ChargeableJobCodeId", "");
            try
            {
                var order = await Call("CreateServiceOrder", new { TransactionId = "81010", UserName = "admin", UserAction = "yes" });
                Assert.Equal("No job code is set for Inspection", (string)order["ServiceOrderMessage"]);
                Assert.Null((string)order["ServiceOrderNumber"]);
            }
            finally
            {
                EquipmentApi.Setting("C01_inspection_ChargeableJobCodeId", "201");
            }
        }

        [Fact]
        public async Task DeclinedServiceOrderIsOnlyRecorded()
        {
            await SetTransaction("81009", "U1001", 2);
            // Declining records a history entry with UserAction "no" and IsSuccess false but
            // creates no order. The history is looked up per unit, so U1006 finds nothing.
            var order = await Call("CreateServiceOrder", new { TransactionId = "81009", UserName = "admin", UserAction = "no" });
            Assert.Null((string)order["ServiceOrderNumber"]);
            var history = await Call("CheckServiceOrderHistory", new { TransactionId = "81009", UnitNo = "U1001", Company = "C01", ActivityNo = "2" });
            Assert.Equal("no", (string)history["UserAction"]);
            Assert.False((bool)history["IsSuccess"]);
            Assert.Null(await Call("CheckServiceOrderHistory", new { TransactionId = "81009", UnitNo = "U1006", Company = "C01", ActivityNo = "2" }));
        }
    }
}
