using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace DataLayer
{
    public static class GlobalVariable
    {
        // The app's own Web API, at the address of the apiUrl setting.
        public static HttpClient webApiClient = new HttpClient { BaseAddress = new Uri(ConfigurationManager.AppSettings["apiUrl"]) };

        // Sends the sign-in token of the "token" cookie with the API requests.
        public static void addHeader()
        {
            HttpCookie token = HttpContext.Current.Request.Cookies["token"];
            webApiClient.DefaultRequestHeaders.Authorization = token == null ? null : new AuthenticationHeaderValue("Bearer", token.Value);
        }

        // The rows of a list API, for a SelectList; null when the API fails.
        public static IEnumerable<object> fullCombo(string apiName)
        {
            HttpResponseMessage response = webApiClient.GetAsync(apiName).Result;
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return response.Content.ReadAsAsync<IEnumerable<object>>().Result;
        }
    }
}
