// Stand-in for Microsoft Graph (graph.microsoft.com/v1.0) as the directory pickers call it: the users and groups of
// azure-directory.json, read with a token the Azure AD stand-in issued for Graph. Users and groups are filtered by the
// startswith(...) clauses of $filter (joined by OR), groups ordered by displayName, and a group's transitive members
// are its users and groups, nested groups followed.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace StandIns
{
    public static class Graph
    {
        public static void Map(WebApplication app)
        {
            RouteGroupBuilder graph = app.MapGroup("/graph/v1.0").AddEndpointFilter(async (context, next) =>
                AzureAd.Validate(context.HttpContext.Request, "https://graph.microsoft.com") ? await next(context)
                    : Results.Json(new { error = new { code = "InvalidAuthenticationToken", message = "Access token is missing or invalid." } }, statusCode: 401));

            graph.MapGet("/users", (HttpRequest request) => Collection(Filter("users", request.Query["$filter"])));
            graph.MapGet("/users/{id}", (string id) =>
            {
                JsonNode user = Find("users", id);
                return user == null ? NotFound(id) : Results.Json(Entry(user, "user"));
            });
            graph.MapGet("/groups", (HttpRequest request) => Collection(Filter("groups", request.Query["$filter"]).OrderBy(g => (string)g["displayName"])));
            graph.MapGet("/groups/{id}/transitiveMembers", (string id) =>
            {
                JsonNode group = Find("groups", id);
                if (group == null) return NotFound(id);
                List<JsonNode> members = new List<JsonNode>();
                Members(group, members);
                return Collection(members);
            });
        }

        static IEnumerable<JsonNode> Filter(string kind, string filter)
        {
            // Only startswith clauses are read, and one match is enough even where $filter joins
            // them with and; Graph also applies and, eq and its other operators.
            List<(string Property, string Prefix)> clauses = Regex.Matches(filter ?? "", @"startswith\((\w+),\s*'((?:[^']|'')*)'\)", RegexOptions.IgnoreCase)
                .Select(m => (m.Groups[1].Value, m.Groups[2].Value.Replace("''", "'"))).ToList();
            return AzureAd.Directory[kind].AsArray().Where(item => clauses.Count == 0 || clauses.Any(c =>
                item.AsObject().FirstOrDefault(p => string.Equals(p.Key, c.Property, StringComparison.OrdinalIgnoreCase)).Value is JsonNode value
                && ((string)value).StartsWith(c.Prefix, StringComparison.OrdinalIgnoreCase)));
        }

        static void Members(JsonNode group, List<JsonNode> members)
        {
            foreach (string id in group["members"].AsArray().Select(m => (string)m))
            {
                if (members.Any(m => (string)m["id"] == id)) continue;
                JsonNode user = Find("users", id);
                JsonNode nested = Find("groups", id);
                members.Add(user ?? nested);
                if (nested != null) Members(nested, members);
            }
        }

        static JsonNode Find(string kind, string id) => AzureAd.Directory[kind].AsArray().FirstOrDefault(x => (string)x["id"] == id);

        static IResult Collection(IEnumerable<JsonNode> items) => Results.Json(new JsonObject
        {
            ["value"] = new JsonArray(items.Select(i => (JsonNode)Entry(i, i["members"] == null ? "user" : "group")).ToArray())
        });

        static JsonObject Entry(JsonNode item, string type)
        {
            JsonObject entry = new JsonObject { ["@odata.type"] = "#microsoft.graph." + type };
            foreach (string property in new[] { "id", "displayName", "givenName", "userPrincipalName", "mail" })
            {
                if (item[property] != null) entry[property] = (string)item[property];
            }
            return entry;
        }

        static IResult NotFound(string id) => Results.Json(new { error = new { code = "Request_ResourceNotFound", message = $"Resource '{id}' does not exist." } }, statusCode: 404);
    }
}
