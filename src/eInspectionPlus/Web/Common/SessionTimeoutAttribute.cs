using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace eInspectionPlus.Web.Common
{
    /// <summary>
    /// Sends a request without a signed-in user (session "InspUser") to the sign-in page, which comes back to it.
    /// </summary>
    public class SessionTimeoutAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            HttpRequest request = context.HttpContext.Request;
            if (context.HttpContext.Session.GetString("InspUser") == null)
            {
                // Setting Result stops the action. Path plus query string go along as returnUrl,
                // so the encrypted "q" survives the trip through sign-in.
                context.Result = new RedirectToActionResult("Index", "Login", new { area = "Admin", returnUrl = request.Path + request.QueryString });
            }
        }
    }
}
