// Stand-in for Azure Key Vault (https://<vault>.vault.azure.net) as KeyVaultSetup reads it over the REST API: the secrets
// of each vault under "vaults" in azure-directory.json, listed (GET /secrets) and read one by one (GET /secrets/<name>),
// with a token the Azure AD stand-in issued for Key Vault. A vault URL is https://127.0.0.1:<TLS port>/keyvault/<vault>/.
using System.Text.Json.Nodes;

namespace StandIns
{
    public static class KeyVault
    {
        public static void Map(WebApplication app)
        {
            RouteGroupBuilder vault = app.MapGroup("/keyvault/{vault}").AddEndpointFilter(async (context, next) =>
                AzureAd.Validate(context.HttpContext.Request, "https://vault.azure.net") ? await next(context)
                    : Results.Json(new { error = new { code = "Unauthorized", message = "AKV10000: Request is missing a Bearer or PoP token." } }, statusCode: 401));

            vault.MapGet("/secrets", (HttpRequest request, string vault) =>
            {
                JsonObject secrets = Secrets(vault);
                if (secrets == null) return VaultNotFound(vault);
                return Results.Json(new
                {
                    value = secrets.Select(s => new { id = Url(request, vault, s.Key), attributes = new { enabled = true } }),
                    nextLink = (string)null
                });
            });

            vault.MapGet("/secrets/{name}", (HttpRequest request, string vault, string name) =>
            {
                JsonObject secrets = Secrets(vault);
                if (secrets == null) return VaultNotFound(vault);
                if (!secrets.ContainsKey(name))
                {
                    return Results.Json(new { error = new { code = "SecretNotFound", message = $"A secret with (name/id) {name} was not found in this key vault." } }, statusCode: 404);
                }
                return Results.Json(new { value = (string)secrets[name], id = Url(request, vault, name), attributes = new { enabled = true } });
            });
        }

        static JsonObject Secrets(string vault) => AzureAd.Directory["vaults"]?[vault]?.AsObject();

        static string Url(HttpRequest request, string vault, string name) => $"{request.Scheme}://{request.Host}/keyvault/{vault}/secrets/{name}";

        static IResult VaultNotFound(string vault) => Results.Json(new { error = new { code = "VaultNotFound", message = $"Vault {vault} does not exist." } }, statusCode: 404);
    }
}
