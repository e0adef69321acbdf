/*
 * Exercises the notification endpoints end to end. Each test first uses Submitted to create a user
 * with its own device token and to post a forms transaction for that user. It then calls
 * SendNotifications, ResendEmail, CreateServiceOrder or UpdateRentalContractStatus. Queued checks
 * what landed in NotificationStaging, and Push polls the HTTP service at AppFixture.StubUrl for
 * the device push. The constructor turns the tenant's SendDataByStagging setting on and Dispose
 * turns it off again, so messages of each test are written to the staging table where Queued can
 * read them. Transaction ids in the 92000 range keep the rows of each test apart.
 */
using eInspectionPlus.Data.Local;
using Newtonsoft.Json.Linq;
using Xunit;

namespace eInspectionPlus.Tests
{
    /// <summary>Submit notifications are queued for the sending job (SendDataByStagging true) and pushed to the user's device.</summary>
    [Collection("App")]
    public class NotificationTests : IDisposable
    {
        readonly AppFixture app;

        /// <summary>
        /// xUnit builds a new instance for every test, so staging is switched on before each test
        /// and switched off again by Dispose after it.
        /// </summary>
        public NotificationTests(AppFixture app)
        {
            this.app = app;
            Staging("true");
        }

        public void Dispose() => Staging("false");

        /// <summary>
        /// Writes the setting directly into MstApplicationConfiguration, then removes the tenant's
        /// entry from LocalRepository.Appconfigs, so that the configuration held there for the
        /// tenant has to be loaded again and includes the new value.
        /// </summary>
        static void Staging(string value)
        {
            AppFixture.Scalar($"UPDATE MstApplicationConfiguration SET `Value` = '{value}' WHERE `Key` = 'SendDataByStagging'");
            LocalRepository.Appconfigs.Remove(AppFixture.Tenant);
        }

        /// <summary>A submitted transaction of a user of its own, whose device gets the push.</summary>
        async Task Submitted(string transactionId, int activity, string deviceType, string unit = "U1003", string customer = "CUST01")
        {
            // Every name is derived from the transaction id: 92001 gives user device92001, an
            // e-mail address built from that name, and token token-92001, which the mail and push
            // assertions look for.
            string user = "device" + transactionId;
            AppFixture.Scalar($"INSERT INTO MstUser (UserName, EmployeeCode, EmployeeName, Email, RoleId, Culture, TimeZone, EmpCompany, IsSuperAdmin, IsActive, MobileDeviceType, MobileDeviceToken, CreatedBy) " +
                $"VALUES ('{user}', 'E002', 'Ben Fitter', '{user}@demo.local', 1, 'en-US', 'W. Europe Standard Time', 'C01', 0, 1, '{deviceType}', 'token-{transactionId}', 'test')");
            // The new user's id is read back and sent as UserId, so the transaction belongs to
            // this user and this user's device receives the push.
            string userId = AppFixture.Scalar($"SELECT UserId FROM MstUser WHERE UserName = '{user}'").ToString();
            await app.Post("api/Transaction/SetFormsTransaction", new
            {
                TenantCode = AppFixture.Tenant, EmployeeCode = "E002", TransactionId = transactionId, Company = "C01", ServiceCenter = "SC01", ActivityTypeId = "1",
                ActivityNo = activity.ToString(), CustomerId = customer, UnitNo = unit, SerialNo = "", ServiceOrderNo = "", RentalContractNo = "", RentalPositionNo = "",
                OldUnitNo = "", UserId = userId
            }, AppFixture.Token());
        }

        /// <summary>
        /// Sends one report entry whose file URL points at AppFixture.StubUrl and whose gallery and
        /// SMS links contain the transaction id. The answer is parsed as JSON and turned back into
        /// text, so a JSON string such as "[Success]" comes back without its quotes, unlike the raw
        /// answers compared in the ResendEmail test.
        /// </summary>
        async Task<string> Send(string transactionId, string idm = "false") => JToken.Parse(await app.Post("api/Notification/SendNotifications", new
        {
            TenantCode = AppFixture.Tenant, EmployeeCode = "E002", TransactionId = transactionId, IDMEnabled = idm,
            ReportUrls = new[] { new { filename = $"Inspection_{transactionId}.pdf", fileurl = AppFixture.StubUrl + $"eforms/files/Inspection_{transactionId}.pdf", galleryURL = "http://gallery/" + transactionId, smsURL = "http://sms/" + transactionId } }
        }, AppFixture.Token())).ToString();

        /// <summary>
        /// GROUP_CONCAT joins the chosen column of every staged row of one transaction and type,
        /// ordered by NotificationId; two mails with subjects A and B give "A|B". With no matching
        /// row the result is NULL and the cast gives null, which tests use to show that nothing was
        /// queued. column goes into the SQL unchanged, so an expression such as CONCAT(...) also
        /// works.
        /// </summary>
        static string Queued(string transactionId, string type, string column) =>
            AppFixture.Scalar($"SELECT GROUP_CONCAT({column} ORDER BY NotificationId SEPARATOR '|') FROM NotificationStaging WHERE TransactionId = '{transactionId}' AND NotificationType = '{type}'") as string;

        /// <summary>The push a stand-in received for a device; the APNs send is not awaited by the program, so it may come late.</summary>
        static async Task<JToken> Push(string service, Func<JToken, bool> forDevice)
        {
            using var client = new HttpClient();
            // Polls up to 50 times with 100 ms between tries, so about five seconds at most, and
            // returns null when no matching message arrives.
            for (int i = 0; i < 50; i++)
            {
                // The service answers a JSON array of the messages it received; LastOrDefault
                // takes the newest one that forDevice accepts.
                var push = JArray.Parse(await client.GetStringAsync(AppFixture.StubUrl + service + "/messages")).LastOrDefault(p => forDevice(p));
                if (push != null) return push;
                await Task.Delay(100);
            }
            return null;
        }

        [Fact]
        public async Task SubmitQueuesFilledMailsAndSmsAndPushesToAndroid()
        {
            await Submitted("92001", 2, "Android");
            Assert.Equal("[Success]", await Send("92001"));

            // Two mails are queued in NotificationId order, and their subjects carry the unit
            // number. The recipient list below puts the site address ahead of the submitting
            // user's address.
            Assert.Equal("Your unit U1003 was inspected|Inspection of unit U1003 submitted", Queued("92001", "mail", "Subject"));
            Assert.Contains("Inspection of U1003 (GEN050, serial SN-GN-1003) at SC01 is done.", Queued("92001", "mail", "Body"));
            Assert.Contains("<a href='http://gallery/92001'>Inspection_92001.pdf</a>", Queued("92001", "mail", "Body"));
            Assert.Equal("site@acme.example|device92001@demo.local", Queued("92001", "mail", "NotificationTo"));
            // No '|' appears in the result, so the SMS is a single staged row whose NotificationTo
            // holds both numbers separated by a comma.
            Assert.Equal("+1 555 0111,+15550100", Queued("92001", "sms", "NotificationTo"));
            Assert.Equal(1L, Convert.ToInt64(AppFixture.Scalar("SELECT IsSubmited FROM TrnFormsTransaction WHERE eFormsTransactionId = '92001'")));

            // An FCM message nests the device token and notification under message.message.
            var push = await Push("fcm", p => (string)p["message"]["message"]["token"] == "token-92001");
            Assert.Equal("Inspection of U1003 submitted. Photos are on the equipment share", (string)push["message"]["message"]["notification"]["body"]);
        }

        [Fact]
        public async Task IosDevicesArePushedThroughApns()
        {
            // Unlike the Android case, this uses unit U1001, an empty customer and IDM enabled,
            // and it expects a different closing sentence in the push body.
            await Submitted("92002", 2, "iOS", "U1001", "");
            Assert.Equal("[Success]", await Send("92002", "true"));
            var push = await Push("apns", p => (string)p["deviceToken"] == "token-92002");
            Assert.Equal("com.einspection.plus", (string)push["topic"]);
            Assert.Equal("Inspection of U1001 submitted. Documents are in the document archive", (string)push["payload"]["aps"]["alert"]["body"]);
        }

        [Fact]
        public async Task MissingTemplatesAndRulesAreReported()
        {
            await Submitted("92003", 4, "Android");
            // The answer chains bracketed status markers. Activity 4 reports a missing e-mail
            // template before Success, and activity 1 reports missing notification setup and
            // queues no mail.
            Assert.Equal("[EmailTemplateSetupMissing][Success]", await Send("92003"));
            await Submitted("92004", 1, "Android");
            Assert.Equal("[NotifSetupMissing][Success]", await Send("92004"));
            Assert.Null(Queued("92004", "mail", "Subject"));
        }

        [Fact]
        public async Task ResendMailsTheReportTheEFormsApiHolds()
        {
            await Submitted("92005", 2, "Android", "U1001", "");
            // The raw answer is compared here, so the JSON string keeps its quotes.
            var resent = await app.Post("api/Notification/ResendEmail", new Dictionary<string, string> { ["TenantCode"] = AppFixture.Tenant, ["EmployeeCode"] = "E002", ["TransactionId"] = "92005" }, AppFixture.Token());
            Assert.Equal("\"[Success]\"", resent);
            // Send was never called for 92005, so the link in the body points at the eforms
            // gallery path served by the eForms API instead of a gallery URL passed in a request.
            Assert.Contains("eforms/gallery/92005'>Inspection_92005.pdf</a>", Queued("92005", "mail", "Body"));
            // A resend queues mail only and no SMS.
            Assert.Null(Queued("92005", "sms", "Subject"));

            var unknown = await app.Post("api/Notification/ResendEmail", new Dictionary<string, string> { ["TenantCode"] = AppFixture.Tenant, ["EmployeeCode"] = "E002", ["TransactionId"] = "99999" }, AppFixture.Token());
            Assert.Equal("\"Error\"", unknown);
        }

        [Fact]
        public async Task ServiceOrderTheErpRefusesAnswersItsMessageAndQueuesTheErrorMail()
        {
            // Unit U7777 is one the ERP refuses, so CreateServiceOrder hands back the ERP's
            // message and queues an error mail to the submitting user.
            await Submitted("92006", 2, "Android", "U7777");
            var order = JToken.Parse(await app.Post("api/Transaction/CreateServiceOrder", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E002", TransactionId = "92006", UserName = "device92006", UserAction = "yes" }, AppFixture.Token()));
            Assert.Equal("Unit U7777 not found", (string)order["ServiceOrderMessage"]);
            // Queued is passed a CONCAT expression, so subject and recipient of the single error
            // mail are checked in one value.
            Assert.Equal("Work order of unit U7777 failed|device92006@demo.local", Queued("92006", "mail", "CONCAT(Subject, '|', NotificationTo)"));
            Assert.Contains("92006 of U7777 at SC01: Unit U7777 not found", Queued("92006", "mail", "Body"));

            await Submitted("92008", 1, "Android", "U7777");
            // The second case runs with activity 1 and its EnabledWOA function switched off. The
            // finally block switches it back on because other tests read the same table.
            AppFixture.Scalar("UPDATE MstActivityFunction SET IsActive = 0 WHERE ActivityNo = 1 AND FeatureKey = 'EnabledWOA'");
            try
            {
                var checkIn = JToken.Parse(await app.Post("api/Transaction/CreateServiceOrder", new { TenantCode = AppFixture.Tenant, EmployeeCode = "E002", TransactionId = "92008", UserName = "device92008", UserAction = "yes" }, AppFixture.Token()));
                Assert.Equal("Unit U7777 not found", (string)checkIn["ServiceOrderMessage"]);
                Assert.Equal("device92008@demo.local", Queued("92008", "mail", "NotificationTo"));
            }
            finally
            {
                AppFixture.Scalar("UPDATE MstActivityFunction SET IsActive = 1 WHERE ActivityNo = 1 AND FeatureKey = 'EnabledWOA'");
            }
        }

        [Fact]
        public async Task RentalStatusTheErpRefusesAnswersItsMessageAndQueuesTheErrorMail()
        {
            // The second argument of Scalar targets the eXtend database. The rental contract
            // RC5009 and its line for U1005 are created there, and transaction 92007 for activity
            // 4 is inserted directly into TrnFormsTransaction without calling SetFormsTransaction.
            AppFixture.Scalar("INSERT INTO RentalContract VALUES ('C01', 'RC5009', 'CUST01', '2024-07-01', NULL, 'Open', 'EO03'); " +
                "INSERT INTO RentalContractLine VALUES ('C01', 'RC5009', 1, '10', 1, 'Model', 'U1005', 'RENT-W', 'Weekly rental', 400.00, '2024-07-01', NULL, 'Linked to Delivery', 'EO03')", "eXtend");
            AppFixture.Scalar("INSERT INTO TrnFormsTransaction (eFormsTransactionId, Company, ServiceCenter, ActivityNo, UnitNo, RentalContractNo, RentalPositionNo, CreatedBy) " +
                "VALUES ('92007', 'C01', 'SC01', 4, 'U1005', 'RC5009', '10', '1')");
            // Answers "No" to question tdext0012 for the contract position. The e-mail and culture
            // are sent in the request, not taken from a device user.
            var answer = JToken.Parse(await app.Post("api/Equipment/UpdateRentalContractStatus", new Dictionary<string, string>
            {
                ["TenantCode"] = AppFixture.Tenant, ["EmployeeCode"] = "E001", ["Company"] = "C01", ["ServiceCenter"] = "SC01", ["Culture"] = "en-US", ["Email"] = "planner@demo.local",
                ["TimeZone"] = "W. Europe Standard Time", ["CustomerCode"] = "CUST01", ["QuestionCode"] = "tdext0012", ["Question"] = "", ["UnitNo"] = "U1005", ["Answer"] = "No",
                ["TransactionId"] = "92007", ["RentalContractNo"] = "RC5009", ["RentalPositionNo"] = "10", ["RentalReturnDate"] = ""
            }, AppFixture.Token()));
            Assert.False((bool)answer["IsStatusUpdated"]);
            // The answered message is a fixed prefix, a newline and the ERP's reason. The error
            // mail goes to the e-mail address given in the request.
            Assert.Equal("The rental contract status could not be updated: \n The units are not at the delivery office.", (string)answer["Message"]);
            Assert.Equal("planner@demo.local", Queued("92007", "mail", "NotificationTo"));
            Assert.Contains("U1005 at SC01: The units are not at the delivery office.", Queued("92007", "mail", "Body"));
        }
    }
}
