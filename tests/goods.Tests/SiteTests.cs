/*
 * Runs the whole site through one SiteFactory shared by every test in the class. The tests check
 * the rendered pages: home links, gold box, category and PL listings, search with its database
 * log, event banners and the error page. Bodies are HTML-decoded before matching, so Korean text
 * and prices are compared as written. Since the database is shared, the log checks filter by
 * keyword or compare counts.
 */
using System.Net;
using System.Text.RegularExpressions;
using goods.Models;
using goods.Models.Coupang;
using Microsoft.Extensions.DependencyInjection;
using static goods.Models.Coupang.Request;

namespace goods.Tests;

public class SiteTests : IClassFixture<SiteFactory>
{
    private readonly SiteFactory _factory;

    public SiteTests(SiteFactory factory)
    {
        _factory = factory;
    }

    /// <summary>
    /// Any status but 200 fails the test here. A client can be passed in so headers set on it are
    /// kept.
    /// </summary>
    private async Task<string> Page(string url, HttpClient? client = null)
    {
        var response = await (client ?? _factory.CreateClient()).GetAsync(url);
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        return WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task HomeLinksEveryCategoryAndBrandByItsDisplayName()
    {
        string page = await Page("/");

        // Pins one known pairing, so the loop below cannot pass by building both the ID and the
        // name the same wrong way.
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

    /// <summary>
    /// Opens its own scope and DBContext, disposed on return, and reads every logged search row.
    /// </summary>
    private List<SearchKeyword> Logged()
    {
        using var scope = _factory.Services.CreateScope();
        return scope.ServiceProvider.GetRequiredService<DBContext>().SearchKeyword.ToList();
    }

    [Fact]
    public async Task GoldBoxListsTheReplysProducts()
    {
        string page = await Page("/GoldBox");

        // ReplyHandler names this product after the last path segment, "goldbox", and prices it at
        // 12345, which the page shows as 12,345원.
        Assert.Contains("<a href=\"https://example.com/products/1\">상품 goldbox</a>", page);
        Assert.Contains("12,345원", page);
    }

    [Theory]
    [InlineData("/category/", 1016, "가전디지털")]
    [InlineData("/pl/", 1006, "곰곰")]
    public async Task ListingShowsItsNameAndProductsAndRejectsAnUndefinedId(string path, int id, string name)
    {
        string page = await Page(path + id);

        Assert.Contains($"<h1>{name}</h1>", page);
        // The last path segment here is the ID, so the product reads "상품 1016" or "상품 1006".
        Assert.Contains($"상품 {id}</a>", page);

        // The test treats 1005 as an ID that neither listing defines. It must give 400 with the
        // plain message as the whole body.
        var rejected = await _factory.CreateClient().GetAsync(path + 1005);
        Assert.Equal(HttpStatusCode.BadRequest, rejected.StatusCode);
        Assert.Equal("잘못된 접근입니다.", await rejected.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task SearchListsResultsAndLogsEachRequest()
    {
        var client = _factory.CreateClient();
        client.DefaultRequestHeaders.Add("User-Agent", "goods-tests");

        // Two identical searches must log two rows: each request is logged, not each distinct
        // keyword.
        for (int i = 0; i < 2; i++)
        {
            string page = await Page("/search?keyword=" + Uri.EscapeDataString("신선란"), client);
            Assert.Contains("상품 신선란</a>", page);
            Assert.Contains("<a href=\"https://example.com/search\">", page);
        }

        var rows = Logged().Where(row => row.Keyword == "신선란").ToList();
        Assert.Equal(2, rows.Count);
        // The loopback address comes from SiteFactory's startup filter, and the user agent from
        // the header added above.
        Assert.All(rows, row => Assert.Equal(("127.0.0.1", "goods-tests"), (row.IPAddress, row.UserAgent)));
    }

    [Fact]
    public async Task EmptySearchIsRejectedAndNotLogged()
    {
        int before = Logged().Count;

        var response = await _factory.CreateClient().GetAsync("/search?keyword=");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Equal("검색어를 입력해주세요.", await response.Content.ReadAsStringAsync());
        // Comparing with the count taken before, rather than with zero, holds even after other
        // tests have logged searches.
        Assert.Equal(before, Logged().Count);
    }

    [Fact]
    public async Task EventShowsTwentyBannersEachWithItsOwnLinkImageAndTitle()
    {
        // A banner is a link around /image/N.png whose alt text is repeated in the next paragraph,
        // via the \3 backreference. ToDictionary throws if an N appears twice.
        var banners = Regex.Matches(await Page("/Event"),
                "<a href=\"([^\"]+)\"><img src=\"/image/(\\d+).png\" alt=\"([^\"]+)\" /></a>\\s*<p>\\3</p>")
            .ToDictionary(banner => int.Parse(banner.Groups[2].Value), banner => (banner.Groups[1].Value, banner.Groups[3].Value));

        // Keys must be exactly 1 to 20, and all 20 links must differ.
        Assert.Equal(Enumerable.Range(1, 20), banners.Keys.Order());
        Assert.Equal(20, banners.Values.Select(banner => banner.Item1).Distinct().Count());
        Assert.Equal(("https://link.coupang.com/a/b69T8Q", "패션 LAST SALE! 최대 70% 할인"), banners[1]);
        Assert.Equal(("https://link.coupang.com/a/b69Wlr", "도서/문구, 책 한잔"), banners[20]);

        // The image must be served as a static file with a PNG content type.
        var image = await _factory.CreateClient().GetAsync("/image/20.png");
        Assert.Equal("image/png", image.Content.Headers.ContentType?.MediaType);
    }

    [Fact]
    public async Task ErrorPageShowsTheRequestId()
    {
        Assert.Matches("Request ID: <code>[^<]+</code>", await Page("/Home/Error"));
    }
}
