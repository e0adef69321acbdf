/*
 * Makes two calls through RestClientAPI: first to the token service with the tenant and company,
 * then to the search service with that token. It then maps the search result to file name and URL
 * pairs. Exceptions from either call or from JSON parsing reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using eInspectionPlus.Common;
using eInspectionPlus.Model.IDM;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SearchDocumentResponse = eForms.Model.IDM.SearchDocumentResponse;

namespace eInspectionPlus.DocumentManagement
{
    /// <summary>
    /// Reads documents of the IDM document service: a token from the token service, then one search for the
    /// equipment images of the given keys (unit numbers); each found document gives its thumbnail link.
    /// </summary>
    public class DocumentManager
    {
        public List<DownloadUrl> GetThumbUrls(List<string> keys, string tokenServiceUrl, string serviceUrl, string tenantCode, string company)
        {
            try
            {
                string tokenResponse = RestClientAPI.MakeRequest(JsonConvert.SerializeObject(new { TenantCode = tenantCode, Company = company }), tokenServiceUrl, "", true);
                // JObject.Parse throws if the token service does not answer with JSON; only the
                // access_token property is used.
                string token = (string)JObject.Parse(tokenResponse)["access_token"];

                SearchDocumentRequest request = new SearchDocumentRequest
                {
                    queries = new Queries
                    {
                        query = new List<Query>
                        {
                            new Query
                            {
                                entities = "EquipmentImage",
                                useTextSearch = false,
                                arguments = new Arguments
                                {
                                    argument = keys.Select(k => new Argument { key = "UnitNo", @operator = "=", value = k, logicalType = "OR" }).ToList()
                                }
                            }
                        }
                    }
                };
                string response = RestClientAPI.MakeRequest(JsonConvert.SerializeObject(request), serviceUrl, token, true);
                SearchDocumentResponse documents = JsonConvert.DeserializeObject<SearchDocumentResponse>(response);

                List<DownloadUrl> downloadUrls = new List<DownloadUrl>();
                // A missing body, items or item list yields an empty list rather than null.
                if (documents != null && documents.items != null && documents.items.item != null)
                {
                    foreach (var item in documents.items.item)
                    {
                        // One entry per found document, in the service's order, so a unit with
                        // several images gives several entries; filename is its UnitNo attribute
                        // and fileurl its Thumbnail resource, each null when absent.
                        downloadUrls.Add(new DownloadUrl
                        {
                            filename = item.attrs.attr.Where(a => a.name == "UnitNo").Select(a => a.value).FirstOrDefault(),
                            fileurl = item.resrs.res.Where(r => r.name == "Thumbnail").Select(r => r.url).FirstOrDefault()
                        });
                    }
                }
                return downloadUrls;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
