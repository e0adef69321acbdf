// Stand-in for the IDM document service (paths /idm/..., the IDMTokenService and IDMService settings).
// POST /idm/token issues a bearer token for a tenant and company; POST /idm/search answers a document search
// (entities + key arguments) with the matching documents of that company from the ERP stand-in database table
// IdmDocument, each with a "Thumbnail" resource URL; GET /idm/documents/{id} serves the document's content.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using MySqlConnector;

namespace StandIns
{
    public static class Idm
    {
        static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();
        static string Conn => "Server=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("EIP_DB_PORT") ?? "3306")
            + ";Database=eXtend;User ID=einspection;Password=einspection;";

        public static void Map(WebApplication app)
        {
            app.MapPost("/idm/token", async (HttpRequest r) =>
            {
                var body = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync());
                string company = (string)body["Company"];
                if (string.IsNullOrEmpty((string)body["TenantCode"]) || string.IsNullOrEmpty(company))
                    return Results.BadRequest();
                string token = Guid.NewGuid().ToString("N");
                Tokens[token] = company;
                return Results.Json(new { access_token = token, token_type = "Bearer" });
            });

            app.MapPost("/idm/search", async (HttpRequest r) =>
            {
                string auth = r.Headers.Authorization.ToString();
                if (!auth.StartsWith("Bearer ") || !Tokens.TryGetValue(auth.Substring(7), out var company))
                    return Results.Unauthorized();
                var items = new JsonArray();
                var body = JsonNode.Parse(await new StreamReader(r.Body).ReadToEndAsync());
                foreach (var query in body["queries"]["query"].AsArray())
                {
                    foreach (var argument in query["arguments"]["argument"].AsArray())
                    {
                        using var c = new MySqlConnection(Conn);
                        c.Open();
                        using var cmd = new MySqlCommand("SELECT DocumentId, DocumentKey, FileName FROM IdmDocument WHERE Company = @c AND EntityType = @e AND DocumentKey = @k", c);
                        cmd.Parameters.AddWithValue("@c", company);
                        cmd.Parameters.AddWithValue("@e", (string)query["entities"]);
                        cmd.Parameters.AddWithValue("@k", (string)argument["value"]);
                        using var reader = cmd.ExecuteReader();
                        while (reader.Read())
                            items.Add(new JsonObject
                            {
                                ["attrs"] = new JsonObject { ["attr"] = new JsonArray(new JsonObject { ["name"] = (string)argument["key"], ["type"] = "1", ["value"] = reader.GetString(1) }) },
                                ["resrs"] = new JsonObject { ["res"] = new JsonArray(new JsonObject { ["name"] = "Thumbnail", ["url"] = $"{r.Scheme}://{r.Host}/idm/documents/{reader.GetInt32(0)}/{reader.GetString(2)}" }) }
                            });
                    }
                }
                return Results.Json(new JsonObject { ["items"] = new JsonObject { ["searchCount"] = items.Count.ToString(), ["item"] = items } });
            });

            app.MapGet("/idm/documents/{id:int}/{name}", (int id) =>
            {
                using var c = new MySqlConnection(Conn);
                c.Open();
                using var cmd = new MySqlCommand("SELECT ContentType, Content FROM IdmDocument WHERE DocumentId = @id", c);
                cmd.Parameters.AddWithValue("@id", id);
                using var reader = cmd.ExecuteReader();
                return reader.Read() ? Results.Bytes((byte[])reader["Content"], reader.GetString(0)) : Results.NotFound();
            });
        }
    }
}
