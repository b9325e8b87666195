/*
 * Sends GET and POST requests through one HttpClient shared by every call and prints the response
 * body to the console. On failure it records an exception event tagged with the method name, then
 * prints the message.
 */
using VelvaVo.Evenements;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace VelvaVo.HTTP
{
    public static class ClientHTTP
    {
        private static readonly HttpClient client = new HttpClient();

        public static async Task GetAsync(string uri)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(uri);
                // A non-success status throws HttpRequestException here, so the body is printed
                // only for 2xx responses.
                response.EnsureSuccessStatusCode();
                Console.WriteLine(await response.Content.ReadAsStringAsync());
            }
            catch (HttpRequestException e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "GetAsync");
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Returns void, so callers cannot await it or observe its errors. It catches every
        /// exception type, whereas GetAsync lets anything other than HttpRequestException
        /// propagate.
        /// </summary>
        public static async void PostAsync(string uri, HttpContent content)
        {
            try
            {
                HttpResponseMessage response = await client.PostAsync(uri, content);
                response.EnsureSuccessStatusCode();
                Console.WriteLine(await response.Content.ReadAsStringAsync());
            }
            catch (Exception e)
            {
                GestionEvenement.AjoutEvenement(GestionEvenement.ETypeEvenement.Exception, e.Message, "PostAsync");
                Console.WriteLine(e.Message);
            }
        }
    }
}
