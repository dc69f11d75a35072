using System.Net;
using System.Text.Json;
using System.Web;

namespace goods.Tests;

/// <summary>
/// Answers each Open API request with one product named after the request: its keyword for a
/// search, else the last segment of its path. Keeps every request it was sent.
/// </summary>
public class ReplyHandler : HttpMessageHandler
{
    public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;

    public List<HttpRequestMessage> Requests { get; } = new();

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        Requests.Add(request);
        string? keyword = HttpUtility.ParseQueryString(request.RequestUri!.Query)["keyword"];
        string item = JsonSerializer.Serialize(new
        {
            productName = "상품 " + (keyword ?? request.RequestUri.Segments[^1]),
            productPrice = 12345,
            productUrl = "https://example.com/products/1",
            productImage = "https://example.com/images/1.png",
            isRocket = true,
        });
        string data = keyword == null ? $"[{item}]" : $"{{\"landingUrl\":\"https://example.com/search\",\"productData\":[{item}]}}";

        return Task.FromResult(new HttpResponseMessage(Status) { Content = new StringContent($"{{\"rCode\":\"0\",\"data\":{data}}}") });
    }
}
