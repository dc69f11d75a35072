using System.Net;
using goods.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;

namespace goods.Tests;

/// <summary>
/// Runs the real Program against a SQLite file of its own in the temp folder, with the Open API
/// answered by ReplyHandler and every request coming from 127.0.0.1.
/// </summary>
public class SiteFactory : WebApplicationFactory<Program>
{
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"goods-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:DBContext", $"Data Source={_database};Pooling=False");
        builder.ConfigureServices(services =>
        {
            services.AddHttpClient<CoupangPartners>().ConfigurePrimaryHttpMessageHandler(() => new ReplyHandler());
            services.AddTransient<IStartupFilter, RemoteAddress>();
        });
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_database);
    }

    /// <summary>
    /// TestServer leaves RemoteIpAddress null, and the search log reads it.
    /// </summary>
    private class RemoteAddress : IStartupFilter
    {
        public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next) => app =>
        {
            app.Use((context, nextMiddleware) =>
            {
                context.Connection.RemoteIpAddress = IPAddress.Loopback;
                return nextMiddleware(context);
            });
            next(app);
        };
    }
}
