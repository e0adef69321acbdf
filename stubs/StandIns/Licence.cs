// Stand-in for the licence management service (LMS) that UserManager.ValidateLic posts to (setting LMSApi). It reads
// the request and always refuses it: Result 0 with the reason, naming the edition, product and customer asked about.
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class Licence
    {
        public static void Map(WebApplication app)
        {
            app.MapPost("/lms/{**path}", async (HttpRequest request) =>
            {
                JsonNode body = await JsonNode.ParseAsync(request.Body);
                string edition = (string)body?["NewEditionCode"] ?? (string)body?["EditionCode"];
                return Results.Json(new
                {
                    Result = 0,
                    ErrorCode = "LICENCE_REFUSED",
                    ErrorMessage = $"No licence for edition {edition} of {(string)body?["ApplicationCode"]} for customer {(string)body?["CustomerCode"]} ({(string)body?["EnvironmentCode"]}).",
                    ValidationType = (string)body?["RequestName"]
                });
            });
        }
    }
}
