using System.Linq;
using eInspectionPlus.Common;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.WebUtilities;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// Reads an encrypted query string: "q" holds "name=value&amp;..." encrypted with GeneratePassword, and its values
    /// become the action's arguments of the same names.
    /// </summary>
    public class DecryptQueryStringAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            string query = context.HttpContext.Request.Query["q"];
            if (!string.IsNullOrEmpty(query))
            {
                // Only keys that name a parameter of the action are copied; others are dropped. A
                // key repeated in the decrypted text yields its values joined by commas. Without
                // "q", the usual binding stands.
                foreach (var pair in QueryHelpers.ParseQuery(new GeneratePassword().Decrypt(query)).Where(p => context.ActionDescriptor.Parameters.Any(a => a.Name == p.Key)))
                {
                    context.ActionArguments[pair.Key] = pair.Value.ToString();
                }
            }
        }
    }
}
