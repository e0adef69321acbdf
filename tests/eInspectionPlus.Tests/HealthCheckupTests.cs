/*
 * Sends a GET to the health ping route through the shared app fixture and requires the exact JSON
 * body that reports a true ping result.
 */
using Xunit;

namespace eInspectionPlus.Tests
{
    [Collection("App")]
    public class HealthCheckupTests
    {
        readonly AppFixture app;
        public HealthCheckupTests(AppFixture app) { this.app = app; }

        [Fact]
        public async Task PingAnswersTrue()
        {
            var body = await app.CreateClient().GetStringAsync("api/HealthCheckup/Ping");
            Assert.Equal("{\"PingResult\":true}", body);
        }
    }
}
