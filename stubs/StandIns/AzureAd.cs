// Stand-in for Azure AD (login.microsoftonline.com): per tenant, the OpenID metadata, its signing keys and the token
// endpoint. Tokens are RS256 JWTs signed with a key made at start; they are issued for the client apps and users
// listed in azure-directory.json (client credentials, or a user's name and password), with preferred_username set
// for a user, so that the program's Azure token checks run against real signatures. Graph.cs and KeyVault.cs accept
// the tokens issued here for their resource (Validate).
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using Microsoft.IdentityModel.Tokens;

namespace StandIns
{
    public static class AzureAd
    {
        /// <summary>
        /// The key is made at each start, so tokens from an earlier run no longer validate.
        /// </summary>
        static readonly RSA Key = RSA.Create(2048);
        static readonly RsaSecurityKey SigningKey = new RsaSecurityKey(Key) { KeyId = "standin-key" };
        public static readonly JsonNode Directory = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "azure-directory.json")));

        public static void Map(WebApplication app)
        {
            app.MapGet("/azure/{tenant}/v2.0/.well-known/openid-configuration", (HttpRequest request, string tenant) => Metadata(request, tenant));
            app.MapGet("/azure/{tenant}/.well-known/openid-configuration", (HttpRequest request, string tenant) => Metadata(request, tenant));


            app.MapGet("/azure/{tenant}/discovery/v2.0/keys", () =>
            {
                RSAParameters p = Key.ExportParameters(false);
                return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", kid = SigningKey.KeyId, alg = "RS256",
                    n = Base64UrlEncoder.Encode(p.Modulus), e = Base64UrlEncoder.Encode(p.Exponent) } } });
            });

            Func<HttpRequest, string, Task<IResult>> issue = async (request, tenant) =>
            {
                IFormCollection form = await request.ReadFormAsync();
                string clientId = form["client_id"];
                string grant = form["grant_type"];
                List<Claim> claims = new List<Claim> { new Claim("tid", tenant), new Claim("azp", clientId ?? "") };
                if (grant == "client_credentials")
                {
                    bool known = Directory["apps"].AsArray().Any(a => (string)a["clientId"] == clientId && (string)a["clientSecret"] == form["client_secret"]);
                    if (!known) return Results.Json(new { error = "invalid_client" }, statusCode: 401);
                }
                else if (grant == "password")
                {
                    JsonNode user = Directory["users"].AsArray().FirstOrDefault(u =>
                        string.Equals((string)u["userPrincipalName"], form["username"], StringComparison.OrdinalIgnoreCase) && (string)u["password"] == form["password"]);
                    if (user == null) return Results.Json(new { error = "invalid_grant" }, statusCode: 400);
                    claims.Add(new Claim("preferred_username", (string)user["userPrincipalName"]));
                    claims.Add(new Claim("name", (string)user["displayName"]));
                    claims.Add(new Claim("oid", (string)user["id"]));
                }
                else
                {
                    return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
                }
                string scope = form["scope"];
                // Azure AD gives a password grant an access token for the requested resource and a
                // separate ID token for the client; here one token, with the client as its
                // audience, serves as both.
                string audience = grant == "password" ? clientId : (scope ?? "").Replace("/.default", "");
                JwtSecurityToken token = new JwtSecurityToken(BaseUrl(request) + tenant + "/v2.0", audience, claims, DateTime.UtcNow.AddMinutes(-1),
                    DateTime.UtcNow.AddHours(1), new SigningCredentials(SigningKey, SecurityAlgorithms.RsaSha256));
                string jwt = new JwtSecurityTokenHandler().WriteToken(token);
                return grant == "password" ? Results.Json(new { token_type = "Bearer", expires_in = 3600, access_token = jwt, id_token = jwt })
                    : Results.Json(new { token_type = "Bearer", expires_in = 3600, access_token = jwt });
            };
            app.MapPost("/azure/{tenant}/oauth2/v2.0/token", issue);
            // MSAL (Azure.Identity) keeps only the host of an authority, as in login.microsoftonline.com/<tenant>/oauth2/...
            app.MapPost("/{tenant}/oauth2/v2.0/token", issue);
        }

        /// <summary>True when the request carries a token of this stand-in issued for the resource (Graph, Key Vault).</summary>
        public static bool Validate(HttpRequest request, string audience)
        {
            string header = request.Headers.Authorization.ToString();
            if (!header.StartsWith("Bearer ")) return false;
            try
            {
                // Only signature, audience and lifetime are checked here; the issuer is not.
                new JwtSecurityTokenHandler().ValidateToken(header.Substring(7),
                    new TokenValidationParameters { ValidateIssuer = false, ValidAudience = audience, IssuerSigningKey = SigningKey }, out _);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        static IResult Metadata(HttpRequest request, string tenant)
        {
            string baseUrl = BaseUrl(request);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = baseUrl + tenant + "/v2.0",
                ["token_endpoint"] = baseUrl + tenant + "/oauth2/v2.0/token",
                ["authorization_endpoint"] = baseUrl + tenant + "/oauth2/v2.0/authorize",
                ["jwks_uri"] = baseUrl + tenant + "/discovery/v2.0/keys",
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" }
            });
        }

        static string BaseUrl(HttpRequest request) => request.Scheme + "://" + request.Host + "/azure/";
    }
}
