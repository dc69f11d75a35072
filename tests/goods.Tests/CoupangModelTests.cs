/*
 * Builds CoupangModel over a CoupangPartners client whose HttpClient sends through ReplyHandler,
 * which records every request. The tests check that each of the four Open API calls goes out as
 * one GET with a signature that can be recomputed from the request. They also check that a
 * non-success status gives a response whose Data is null.
 */
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using goods.Models;
using goods.Models.Coupang;
using Microsoft.Extensions.Configuration;

namespace goods.Tests;

public class CoupangModelTests
{
    private readonly ReplyHandler _handler = new();
    private readonly CoupangModel _model;

    public CoupangModelTests()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["CoupangPartners:APIUrl"] = "http://127.0.0.1:5100",
            ["CoupangPartners:APIKey"] = "key",
            ["CoupangPartners:APISecret"] = "secret",
        }).Build();
        _model = new CoupangModel(new CoupangPartners(new HttpClient(_handler), configuration));
    }

    /// <summary>
    /// Any name not listed, such as "search", falls to the keyword search.
    /// </summary>
    private Task Call(string call) => call switch
    {
        "goldbox" => _model.GetGoldBoxProduct(),
        "category" => _model.GetCategoryProduct(1016),
        "pl" => _model.GetPlProduct(1006),
        _ => _model.GetSearchProduct("곰곰 신선란"),
    };

    [Theory]
    [InlineData("goldbox")]
    [InlineData("category")]
    [InlineData("pl")]
    [InlineData("search")]
    public async Task SignsThePathAndQueryItSendsWithOneSlashAfterTheHost(string call)
    {
        await Call(call);

        var request = Assert.Single(_handler.Requests);
        // A doubled slash after the host would read "5100//v2" and fail this prefix check.
        Assert.StartsWith("http://127.0.0.1:5100/v2/providers/affiliate_open_api/apis/openapi/v1/products/", request.RequestUri!.AbsoluteUri);
        var header = Regex.Match(request.Headers.GetValues("Authorization").Single(),
            "^CEA algorithm=HmacSHA256, access-key=key, signed-date=(\\d{6}T\\d{6}Z), signature=([0-9a-f]{64})$");
        Assert.True(header.Success);
        // Rebuilds the signed message as the stub gateway checks it: signed-date, then method,
        // then path and query with its "?" removed.
        string signed = header.Groups[1].Value + "GET" + request.RequestUri.PathAndQuery.Replace("?", string.Empty);
        Assert.Equal(Convert.ToHexStringLower(HMACSHA256.HashData("secret"u8, Encoding.UTF8.GetBytes(signed))), header.Groups[2].Value);
    }

    [Fact]
    public async Task NonSuccessReplyGivesAnEmptyResponse()
    {
        // The handler still sends a body with data. So a null Data shows the model goes by the
        // status, not by whether the body parses.
        _handler.Status = HttpStatusCode.InternalServerError;

        Assert.Null((await _model.GetGoldBoxProduct()).Data);
        Assert.Null((await _model.GetSearchProduct("신선란")).Data);
    }
}
