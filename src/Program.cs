/*
 * Sets up the site's services, including a typed HttpClient for CoupangPartners and a SQLite
 * DBContext. On startup it runs schema.sql against the database, then serves MVC controllers on
 * the default route.
 */
using goods.Models;
using Microsoft.EntityFrameworkCore;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
builder.Services.AddHttpClient<CoupangPartners>();
// SQLite stands in for the SQL Server that DBContext was written for.
builder.Services.AddDbContext<DBContext>(options => options.UseSqlite(builder.Configuration.GetConnectionString("DBContext")));

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    var schema = File.ReadAllText(Path.Combine(app.Environment.ContentRootPath, "schema.sql"));
    // The whole script runs on every start, before any request is served; if it throws, the app
    // does not start.
    scope.ServiceProvider.GetRequiredService<DBContext>().Database.ExecuteSqlRaw(schema);
}

if (!app.Environment.IsDevelopment())
{
    app.UseExceptionHandler("/Home/Error");
}

app.UseStaticFiles();

app.UseRouting();

app.MapControllerRoute(
    name: "default",
    pattern: "{controller=Home}/{action=Index}/{id?}");

app.Run();
