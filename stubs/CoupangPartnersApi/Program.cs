// Stand-in for the Coupang Partners Open API gateway, which can't be reached from here: for
// local runs of the site only. It checks each request's HMAC signature as the gateway does and
// answers from the small catalogue in catalogue.json.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http.Features;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

string accessKey = app.Configuration["AccessKey"] ?? "YOUR_ACCESS_KEY";
string secretKey = app.Configuration["SecretKey"] ?? "YOUR_SECRET_KEY";
var catalogue = JsonSerializer.Deserialize<List<Item>>(
    File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "catalogue.json")),
    new JsonSerializerOptions(JsonSerializerDefaults.Web))!;

// The signature covers signed-date, method, and path with query as sent, without its "?".
app.Use(async (context, next) =>
{
    var header = Regex.Match(context.Request.Headers.Authorization.ToString(),
        "^CEA algorithm=HmacSHA256, access-key=(.*), signed-date=(.*), signature=(.*)$");
    string target = context.Features.Get<IHttpRequestFeature>()!.RawTarget.Replace("?", string.Empty);
    byte[] hash = HMACSHA256.HashData(Encoding.UTF8.GetBytes(secretKey),
        Encoding.UTF8.GetBytes(header.Groups[2].Value + context.Request.Method + target));

    if (!header.Success || header.Groups[1].Value != accessKey || header.Groups[3].Value != Convert.ToHexStringLower(hash))
    {
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        return;
    }
    await next();
});

const string products = "/v2/providers/affiliate_open_api/apis/openapi/v1/products";

app.MapGet(products + "/goldbox", (int? limit) =>
    Reply(List(catalogue.Where(item => item.GoldBox), limit)));
app.MapGet(products + "/bestcategories/{categoryId:int}", (int categoryId, int? limit) =>
    Reply(List(catalogue.Where(item => item.CategoryId == categoryId), limit, withCategory: true)));
app.MapGet(products + "/coupangPL/{brandId:int}", (int brandId, int? limit) =>
    Reply(List(catalogue.Where(item => item.BrandId == brandId), limit)));
app.MapGet(products + "/search", (HttpRequest request, string keyword, int? limit) =>
    Reply(new
    {
        landingUrl = $"{request.Scheme}://{request.Host}/search?keyword={Uri.EscapeDataString(keyword)}",
        productData = List(catalogue.Where(item => item.ProductName.Contains(keyword)), limit, keyword: keyword),
    }));

app.Run();

static object Reply(object data) => new { rCode = "0", rMessage = "OK", data };

// Image and product links point to example.com pages built from the product ID, where the real
// gateway links to Coupang's own pages.
static object[] List(IEnumerable<Item> items, int? limit, bool withCategory = false, string? keyword = null) =>
    items.Take(limit ?? 100).Select((item, index) => (object)new
    {
        categoryName = withCategory ? item.CategoryName : null,
        keyword,
        rank = index + 1,
        item.IsRocket,
        item.IsFreeShipping,
        item.ProductId,
        productImage = $"https://example.com/images/{item.ProductId}.png",
        item.ProductName,
        item.ProductPrice,
        productUrl = $"https://example.com/products/{item.ProductId}",
    }).ToArray();

record Item(long ProductId, string ProductName, int ProductPrice, int CategoryId, string CategoryName,
    int? BrandId, bool GoldBox, bool IsRocket, bool IsFreeShipping);
