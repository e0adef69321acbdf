/*
 * Checks the rental and update routes of api/Equipment: unit configuration with its rental
 * contract, the rent-ready flag, the contract office and status, meter readings and quick add.
 * Each change is checked twice, through the route's answer and by reading the ERP tables with Erp.
 * Tests that rename a setting or insert a transaction change the shared database. Renamed settings
 * are restored in finally blocks.
 */
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class EquipmentRentalTests
    {
        readonly AppFixture app;
        public EquipmentRentalTests(AppFixture app) { this.app = app; }

        Task<JToken> Call(string route, object extra) => EquipmentApi.Call(app, route, extra);

        /// <summary>
        /// Passes "eXtend" to AppFixture.Scalar so the query reads ERP tables such as Equipment and
        /// RentalContractLine. Scalar without a second argument is used for the app's own tables.
        /// </summary>
        static object Erp(string sql) => AppFixture.Scalar(sql, "eXtend");

        /// <summary>
        /// Each status request targets position 10 of contract RC5002 for customer CUST02. Only the
        /// unit and the transaction id vary, and question, answer and return date stay empty.
        /// </summary>
        static object RentalStatus(string unitNo, string transactionId) => new
        {
            ServiceCenter = "SC01", Culture = "en-US", Email = "admin@demo.local", TimeZone = "W. Europe Standard Time", CustomerCode = "CUST02",
            QuestionCode = "", Question = "", UnitNo = unitNo, Answer = "", TransactionId = transactionId, RentalContractNo = "RC5002",
            RentalPositionNo = "10", RentalReturnDate = ""
        };

        /// <summary>
        /// Builds a meter update for unit U1001 at activity 2, with one entry per tuple of meter
        /// number, previous reading and current reading.
        /// </summary>
        static object Meters(params (int no, double previous, double current)[] meters) => new
        {
            UserName = "admin", UserId = "1", UnitNo = "U1001", ActivityNo = 2, RentalContractNo = "", ServiceOrderNo = "", Culture = "en-US",
            MeterList = meters.Select(m => new { MeterNo = m.no, PreviousReading = m.previous, CurrentReading = m.current })
        };

        [Fact]
        public async Task ConfigurationOfARentalUnitGivesItsContractAndLines()
        {
            // U1003 is on rent under RC5001, so the answer carries the contract header and its
            // order lines.
            var found = await Call("getEquipmentConfigurationByUnit", new { UnitNo = "U1003", CustomerCode = "", UserName = "admin" });
            Assert.True((bool)found["isRentalUnit"]);
            Assert.Equal("RC5001", (string)found["RentalInfoLists"]["RentalOrderHeader"][0]["ContractNo"]);
            var line = found["RentalInfoLists"]["RentalOrderLines"].Single();
            Assert.Equal(("U1003", "Delivered", "Acme Construction"), ((string)line["StockNo"], (string)line["LineStatus"], (string)found["RentalInfoLists"]["RentalOrderHeader"][0]["CustomerName"]));
            // The single order line carries exactly one activity, with number 1.
            Assert.Equal(1, (int)line["ActivityInfo"].Single()["ActivityNo"]);
        }

        [Fact]
        public async Task ConfigurationOfARentalUnitWithoutTheDisableRentReadySetting()
        {
            // Renaming the key leaves the tenant without a DisableRentReadyOnActivity setting. The
            // route must still answer the contract.
            EquipmentApi.RenameSetting("DisableRentReadyOnActivity", "DisableRentReadyOnActivityOff");
            try
            {
                var found = await Call("getEquipmentConfigurationByUnit", new { UnitNo = "U1003", CustomerCode = "", UserName = "admin" });
                Assert.Equal("RC5001", (string)found["RentalInfoLists"]["RentalOrderHeader"][0]["ContractNo"]);
            }
            finally
            {
                // Restores the key so later tests see the setting again.
                EquipmentApi.RenameSetting("DisableRentReadyOnActivityOff", "DisableRentReadyOnActivity");
            }
        }

        [Fact]
        public async Task ConfigurationOfAUnitNotOnRentListsModelThenAttachments()
        {
            // U1002 is not on rent. Its configuration list holds U1001 before U1002, and
            // IsCycleCount adds the unit's cycle-count order.
            var found = await Call("getEquipmentConfigurationByUnit", new { UnitNo = "U1002", CustomerCode = "", UserName = "admin", IsCycleCount = "true" });
            Assert.False((bool)found["isRentalUnit"]);
            Assert.Equal(new[] { "U1001", "U1002" }, EquipmentApi.Units(found["EquipmentConfigurationList"]["EquipmentConfList"]));
            Assert.Equal("CC7001", (string)found["CycleCountOrderDetails"].Single()["OrderNo"]);

            var unknown = await Call("getEquipmentConfigurationByUnit", new { UnitNo = "NOPE", CustomerCode = "", UserName = "admin" });
            // An unknown unit gives an empty configuration list, not an error.
            Assert.Empty(unknown["EquipmentConfigurationList"]["EquipmentConfList"]);
        }

        [Fact]
        public async Task ChangeRentReadySetsTheFlagInTheErp()
        {
            // A RentReady of "false" is stored as 2 in the ERP table, and the configuration route
            // reads it back as the string "2".
            Assert.True((bool)await Call("ChangeRentReady", new { UnitNo = "U1006", RentReady = "false", ActivityType = "4" }));
            Assert.Equal(2, Convert.ToInt32(Erp("SELECT RentReady FROM Equipment WHERE UnitNo = 'U1006'")));
            var read = await Call("getEquipmentConfigurationByUnit", new { UnitNo = "U1006", CustomerCode = "", UserName = "admin" });
            Assert.Equal("2", (string)read["EquipmentConfigurationList"]["EquipmentConfList"].Single()["RentReady"]);
            // An unknown unit answers false instead of throwing.
            Assert.False((bool)await Call("ChangeRentReady", new { UnitNo = "NOPE", RentReady = "true", ActivityType = "1" }));
        }

        [Fact]
        public async Task UpdateRentalContractOfficeSendsTheNewReturnOffice()
        {
            var request = new
            {
                UnitNo = "U1003", TransactionId = "9001", Culture = "en-US", TimeZone = "W. Europe Standard Time", Email = "admin@demo.local",
                PrevRentalOffice = "EO02", ActivityType = "1", RentalContractNo = "RC5001", RentalPositionNo = "10"
            };
            // A successful update leaves EO02 as the line's rental office code.
            Assert.True((bool)await Call("UpdateRentalContractOffice", request));
            Assert.Equal("EO02", Erp("SELECT RentalOfficeCode FROM RentalContractLine WHERE ContractNo = 'RC5001' AND PositionNo = '10'"));

            // The same request with PrevRentalOffice set to EO99 makes the call throw, and the
            // office stays EO02.
            var refused = JObject.FromObject(request);
            refused["PrevRentalOffice"] = "EO99";
            await Assert.ThrowsAnyAsync<Exception>(() => Call("UpdateRentalContractOffice", refused));
            Assert.Equal("EO02", Erp("SELECT RentalOfficeCode FROM RentalContractLine WHERE ContractNo = 'RC5001' AND PositionNo = '10'"));
        }

        [Fact]
        public async Task UpdateRentalContractStatusChecksOutTheLineOnce()
        {
            // Seeds forms transaction 9201 for unit U1008 on RC5002 position 10, which the status
            // update reads by TransactionId.
            AppFixture.Scalar("INSERT INTO TrnFormsTransaction (eFormsTransactionId, Company, ServiceCenter, ActivityNo, UnitNo, RentalContractNo, RentalPositionNo, CreatedBy) " +
                "VALUES ('9201', 'C01', 'SC02', 4, 'U1008', 'RC5002', '10', '1')");
            // The first call sets the line to Delivered. It stores the returned inspection number
            // against the transaction in TrnRentalQuestionAnswer.
            var done = await Call("UpdateRentalContractStatus", RentalStatus("U1008", "9201"));
            Assert.True((bool)done["IsStatusUpdated"]);
            Assert.Equal("Delivered", Erp("SELECT LineStatus FROM RentalContractLine WHERE ContractNo = 'RC5002' AND PositionNo = '10'"));
            Assert.Equal((string)done["QuestionInfo"]["InspectionNo"], AppFixture.Scalar("SELECT eXtendInspectionNo FROM TrnRentalQuestionAnswer WHERE TransactionId = 9201"));

            // A repeated call with the same transaction still answers true. The queue holds only
            // one inspection with Origin 3 for U1008, so the checkout is recorded once.
            Assert.True((bool)(await Call("UpdateRentalContractStatus", RentalStatus("U1008", "9201")))["IsStatusUpdated"]);
            Assert.Equal(1L, Convert.ToInt64(Erp("SELECT COUNT(*) FROM InspectionQueue WHERE UnitNo = 'U1008' AND Origin = 3")));
        }

        [Fact]
        public async Task UpdateRentalContractStatusOfAUnitNotInTheContractChangesNothing()
        {
            // U1001 is not on RC5002, so nothing changes and the message names the unit.
            var answer = await Call("UpdateRentalContractStatus", RentalStatus("U1001", "9299"));
            Assert.False((bool)answer["IsStatusUpdated"]);
            Assert.Equal("Unit U1001 is not in the rental contract.", (string)answer["Message"]);
        }

        [Fact]
        public async Task UpdateMeterSendsEveryMeterAndFailsWhenOneIsRefused()
        {
            // Meter 1 goes to 1300 and meter 2 to 320, which sum to 1620.
            var done = await Call("UpdateMeter", Meters((1, 1250, 1300), (2, 300, 320)));
            Assert.True((bool)done["IsUpdated"]);
            Assert.Equal(1620.0, Convert.ToDouble(Erp("SELECT SUM(Reading) FROM EquipmentMeter WHERE UnitNo = 'U1001'")));

            // Meter 1's 1200 is below the stored 1300 and is refused. Meter 2's 330 is still
            // written: 1300 plus 330 gives the 1630 checked below.
            var refused = await Call("UpdateMeter", Meters((1, 1100, 1200), (2, 320, 330)));
            Assert.False((bool)refused["IsUpdated"]);
            // IsRestricted stays false, and the single message names the meter and the minimum
            // reading.
            Assert.False((bool)refused["IsRestricted"]);
            Assert.Equal("Meter_1: Meter reading must be equal to or greater than 1300", (string)refused["Message"].Single());
            Assert.Equal(1630.0, Convert.ToDouble(Erp("SELECT SUM(Reading) FROM EquipmentMeter WHERE UnitNo = 'U1001'")));
        }

        [Fact]
        public async Task QuickAddEquipmentCreatesAUnitThatSearchFinds()
        {
            // Company C02 replaces the default C01, and the new unit is created for that company.
            var request = new { Customer = "CUST90", Model = "EXC320", SerialNo = "SN-QA-1", CustomerMachine = "Dock digger", LineOfBusinessCode = "CON", UserId = "E001", Source = "40", Culture = "en-US", Company = "C02" };
            var added = await Call("QuickAddEquipment", request);
            // The new unit is numbered U2002.
            Assert.Equal("U2002", (string)added["UnitNo"]);
            // The search must also pass Company C02 to find the unit made under that company.
            var found = (await Call("findUnitNumbers", new { UnitNo = "U2002", Company = "C02" }))["EquipmentsList"].Single();
            Assert.Equal("SN-QA-1", (string)found["SerialNo"]);

            // An unknown model yields a null UnitNo and a message instead of an error.
            var refused = await Call("QuickAddEquipment", new { Customer = "CUST90", Model = "NOPE", SerialNo = "SN-QA-2", UserId = "E001", Culture = "en-US", Company = "C02" });
            Assert.Null((string)refused["UnitNo"]);
            Assert.Equal("Model NOPE does not exist", (string)refused["Message"]);
        }
    }
}
