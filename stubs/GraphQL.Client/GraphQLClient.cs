// Stand-in for the GraphQL HTTP client packages (GraphQL.Client, GraphQL.Primitives,
// GraphQL.Client.Serializer.Newtonsoft), not served here: only the members GartaVia calls.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using GraphQL.Client.Serializer.Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace GraphQL
{
    public class GraphQLRequest
    {
        public string Query { get; set; }
        public object Variables { get; set; }
        public string OperationName { get; set; }
    }

    public class GraphQLError
    {
        public string Message { get; set; }
    }

    public class GraphQLResponse<T>
    {
        public T Data { get; set; }
        public GraphQLError[] Errors { get; set; }
    }
}

namespace GraphQL.Client.Serializer.Newtonsoft
{
    public class NewtonsoftJsonSerializer
    {
        public JsonSerializerSettings JsonSerializerSettings { get; } = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public string SerializeToString(GraphQLRequest request) => JsonConvert.SerializeObject(request, JsonSerializerSettings);

        public GraphQLResponse<T> DeserializeFromString<T>(string json) => JsonConvert.DeserializeObject<GraphQLResponse<T>>(json, JsonSerializerSettings);
    }
}

namespace GraphQL.Client.Http
{
    /// <summary>
    /// Unlike the package's GraphQLHttpClient, this class does not implement IDisposable.
    /// </summary>
    public class GraphQLHttpClient
    {
        private readonly string endPoint;
        private readonly NewtonsoftJsonSerializer serializer;

        public HttpClient HttpClient { get; } = new HttpClient();

        public GraphQLHttpClient(string endPoint, NewtonsoftJsonSerializer serializer)
        {
            this.endPoint = endPoint;
            this.serializer = serializer;
        }

        /// <summary>
        /// Unlike the package's SendQueryAsync and SendMutationAsync, which also take an optional
        /// CancellationToken, these take only the request, and both go through the same POST.
        /// </summary>
        public Task<GraphQLResponse<TResponse>> SendQueryAsync<TResponse>(GraphQLRequest request) => SendAsync<TResponse>(request);

        public Task<GraphQLResponse<TResponse>> SendMutationAsync<TResponse>(GraphQLRequest request) => SendAsync<TResponse>(request);

        // As the package does: a reply is read when it succeeds or is a 400 (GraphQL errors), else an exception.
        private async Task<GraphQLResponse<TResponse>> SendAsync<TResponse>(GraphQLRequest request)
        {
            var contenu = new StringContent(serializer.SerializeToString(request), Encoding.UTF8, "application/json");
            using (HttpResponseMessage reponse = await HttpClient.PostAsync(endPoint, contenu).ConfigureAwait(false))
            {
                string json = await reponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (reponse.IsSuccessStatusCode || reponse.StatusCode == System.Net.HttpStatusCode.BadRequest)
                    return serializer.DeserializeFromString<TResponse>(json);
                throw new HttpRequestException("The HTTP request failed with status code " + reponse.StatusCode + ": " + json);
            }
        }
    }
}
