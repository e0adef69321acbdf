using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace eInspectionPlus.Common
{
    /// <summary>
    /// Posts a request to an outside service (the ERP integration service, the LMS, the sibling eForms API) and
    /// answers the response body: JSON when isJson, else the XML the ERP integration service takes.
    /// </summary>
    public static class RestClientAPI
    {
        /// <summary>
        /// One client shared by every call, so connections are reused.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// A null request posts an empty body. The body is returned whatever the status code, so
        /// error replies come back as text and never throw here.
        /// </summary>
        public static string MakeRequest(string request, string url, string token, bool isJson)
        {
            using HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(request ?? string.Empty, Encoding.UTF8, isJson ? "application/json" : "application/xml")
            };
            if (!string.IsNullOrEmpty(token))
            {
                message.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            using HttpResponseMessage response = Client.SendAsync(message).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string MakeFormsRequestPost(string request, Dictionary<string, string> apiParameters)
        {
            // All three keys are required, and a missing one throws KeyNotFoundException.
            return MakeRequest(request, apiParameters["eFormsBaseAddress"] + apiParameters["eFormsSendNotifEndpoint"], apiParameters["eFormsJWTToken"], true);
        }
    }
}
