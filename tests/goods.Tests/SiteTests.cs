using System.Net;
using goods.Models.Coupang;
using static goods.Models.Coupang.Request;

namespace goods.Tests;

public class SiteTests : IClassFixture<SiteFactory>
{
    private readonly SiteFactory _factory;

    public SiteTests(SiteFactory factory)
    {
        _factory = factory;
    }

    private async Task<string> Page(string url)
    {
        var response = await _factory.CreateClient().GetAsync(url);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task HomeLinksEveryCategoryAndBrandByItsDisplayName()
    {
        string page = await Page("/");

        Assert.Contains("<a href=\"/category/1016\">가전디지털</a>", page);

        foreach (var category in Enum.GetValues<Categories>())
        {
            Assert.Contains($"<a href=\"/category/{(int)category}\">{category.GetDisplayName()}</a>", page);
        }
        foreach (var brand in Enum.GetValues<Brand>())
        {
            Assert.Contains($"<a href=\"/pl/{(int)brand}\">{brand.GetDisplayName()}</a>", page);
        }
    }

    [Fact]
    public async Task ErrorPageShowsTheRequestId()
    {
        Assert.Matches("Request ID: <code>[^<]+</code>", await Page("/Home/Error"));
    }
}
