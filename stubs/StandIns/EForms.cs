// Stand-in for the sibling eForms API that NotificationManager.ResendEmail calls: User/Authenticate for a client app
// (clients in eforms-clients.json) and FormTransaction/DownloadReport, which answers the inspection report of the
// transaction asked for, served by this stand-in under /eforms/files/. The mobile sign-in asks Localization/GetLocalizationData
// for the form labels (eforms-labels.json) of a tenant and language created or changed after its last sync.
using System.Collections.Concurrent;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class EForms
    {
        static readonly ConcurrentDictionary<string, string> Sessions = new ConcurrentDictionary<string, string>();
        static readonly JsonArray Clients = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "eforms-clients.json"))).AsArray();
        static readonly JsonArray Labels = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "eforms-labels.json"))).AsArray();

        public static void Map(WebApplication app)
        {
            app.MapPost("/eforms/api/User/Authenticate", async (HttpRequest request) =>
            {
                JsonNode body = await JsonNode.ParseAsync(request.Body);
                JsonNode client = Clients.FirstOrDefault(c => (string)c["ClientId"] == (string)body["ClientId"]
                    && (string)c["ClientSecretKey"] == (string)body["ClientSecretKey"] && (string)c["TenantCode"] == (string)body["TenantCode"]);
                if (client == null) return Results.Json(new { UserName = (string)null, JwtToken = (string)null });
                string token = Guid.NewGuid().ToString("N");
                Sessions[token] = (string)client["TenantCode"];
                return Results.Json(new { UserName = (string)client["UserName"], TenantCode = (string)client["TenantCode"], JwtToken = token });
            });

            app.MapPost("/eforms/api/FormTransaction/DownloadReport", async (HttpRequest request) =>
            {
                string bearer = request.Headers.Authorization.ToString().Replace("Bearer ", "");
                if (!Sessions.ContainsKey(bearer)) return Results.Unauthorized();
                JsonNode body = await JsonNode.ParseAsync(request.Body);
                string transactionId = (string)body["TransactionId"];
                if (string.IsNullOrEmpty(transactionId)) return Results.Json(Array.Empty<object>());
                string baseUrl = request.Scheme + "://" + request.Host + "/eforms/";
                string file = "Inspection_" + transactionId + ".pdf";
                return Results.Json(new[]
                {
                    new
                    {
                        filename = file,
                        fileurl = baseUrl + "files/" + file + "?unit=" + Uri.EscapeDataString((string)body["UnitNo"] ?? ""),
                        reportName = "Inspection report " + transactionId,
                        reportPid = transactionId,
                        galleryURL = baseUrl + "gallery/" + transactionId,
                        smsURL = baseUrl + "r/" + transactionId
                    }
                });
            });

            app.MapPost("/eforms/api/Localization/GetLocalizationData", async (HttpRequest request) =>
            {
                JsonNode body = await JsonNode.ParseAsync(request.Body);
                DateTime since = DateTime.Parse((string)body["LastSyncDate"]);
                return Results.Json(Labels.Where(l => (string)l["TenantCode"] == (string)body["TenantCode"] && (string)l["LanguageCode"] == (string)body["LanguageCode"]
                    && (DateTime.Parse((string)l["CreatedOn"]) > since || DateTime.Parse((string)l["ModifiedOn"]) > since)));
            });

            app.MapGet("/eforms/files/{file}", (string file, string unit) =>
                Results.File(Encoding.UTF8.GetBytes("%PDF-1.4\n% eForms inspection report " + file + " for unit " + unit + "\n%%EOF\n"), "application/pdf", file));
        }
    }
}
