// Stand-ins for the push services: Google's OAuth token endpoint (service-account JWT assertions, as Google.Apis.Auth
// posts them), Firebase Cloud Messaging HTTP v1 (messages:send, with a token it issued) and Apple Push Notification
// service (POST /3/device/<token>, with an ES256 provider token). Each push it accepts is kept, so that a test can read
// it back (GET /fcm/messages, GET /apns/messages).
using System.Collections.Concurrent;
using System.IdentityModel.Tokens.Jwt;
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class Push
    {
        static readonly ConcurrentDictionary<string, string> IssuedTokens = new ConcurrentDictionary<string, string>();
        static readonly ConcurrentQueue<object> FcmMessages = new ConcurrentQueue<object>();
        static readonly ConcurrentQueue<object> ApnsMessages = new ConcurrentQueue<object>();

        public static void Map(WebApplication app)
        {
            app.MapPost("/google/token", async (HttpRequest request) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                if (form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer")
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                // The assertion is read without checking its signature or expiry, both of which
                // Google's endpoint verifies.
                JwtSecurityToken assertion = new JwtSecurityTokenHandler().ReadJwtToken(form["assertion"]);
                string token = "standin." + Guid.NewGuid().ToString("N");
                IssuedTokens[token] = assertion.Issuer + " " + assertion.Claims.FirstOrDefault(c => c.Type == "scope")?.Value;
                return Results.Json(new { access_token = token, expires_in = 3600, token_type = "Bearer" });
            });

            app.MapPost("/fcm/v1/projects/{project}/messages:send", async (HttpRequest request, string project) =>
            {
                string bearer = request.Headers.Authorization.ToString().Replace("Bearer ", "");
                if (!IssuedTokens.TryGetValue(bearer, out string grantedTo))
                    return Results.Json(new { error = new { code = 401, status = "UNAUTHENTICATED" } }, statusCode: 401);
                JsonNode body = await JsonNode.ParseAsync(request.Body);
                string id = Guid.NewGuid().ToString("N");
                FcmMessages.Enqueue(new { project, grantedTo, id, message = body });
                return Results.Json(new { name = $"projects/{project}/messages/{id}" });
            });
            app.MapGet("/fcm/messages", () => FcmMessages.ToArray());

            app.MapPost("/apns/3/device/{deviceToken}", async (HttpRequest request, HttpResponse response, string deviceToken) =>
            {
                string bearer = request.Headers.Authorization.ToString().Replace("bearer ", "", StringComparison.OrdinalIgnoreCase);
                JwtSecurityToken provider = new JwtSecurityTokenHandler().ReadJwtToken(bearer);
                // Only the header is checked: the provider token's signature is not verified
                // against any key, unlike APNs, which verifies it.
                if (provider.Header.Alg != "ES256" || string.IsNullOrEmpty(provider.Header.Kid))
                    return Results.Json(new { reason = "InvalidProviderToken" }, statusCode: 403);
                JsonNode payload = await JsonNode.ParseAsync(request.Body);
                string id = Guid.NewGuid().ToString();
                ApnsMessages.Enqueue(new { deviceToken, topic = request.Headers["apns-topic"].ToString(), team = provider.Issuer, keyId = provider.Header.Kid, id, payload });
                response.Headers["apns-id"] = id;
                return Results.Ok();
            });
            app.MapGet("/apns/messages", () => ApnsMessages.ToArray());
        }
    }
}
