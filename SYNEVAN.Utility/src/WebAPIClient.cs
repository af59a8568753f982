using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SYNEVAN.Utility.ServiceClient
{
    /// <summary>
    /// HTTP client for the cloud platform's open API.
    /// </summary>
    public static class WebAPIClient
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>
        /// Sends the parameters as form fields (application/x-www-form-urlencoded, UTF-8; a null
        /// value goes as an empty field) and returns the response body. When no successful
        /// answer comes (no connection, a timeout or an HTTP error status) the failure is logged and ""
        /// is returned, which callers read as a missing response.
        /// </summary>
        public static string SendRequest(string url, List<KeyValuePair<string, string>> parameters, string method)
        {
            string body = string.Join("&", parameters.Select(p => WebUtility.UrlEncode(p.Key) + "=" + WebUtility.UrlEncode(p.Value ?? "")));
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    request.Content = new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded");
                    using (HttpResponseMessage response = Client.SendAsync(request).GetAwaiter().GetResult())
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            Logger.WriteLog("WebAPIClient " + url + ": HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase);
                            return "";
                        }
                        return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    }
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
            {
                Logger.WriteLog("WebAPIClient " + url + ": " + ex.Message, ex);
                return "";
            }
        }
    }
}
