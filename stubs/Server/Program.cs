// Stand-in for the product's server: hosts the client and answers the API its pages call, keeping
// everything in memory for as long as it runs.
using StandInServer;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddControllers();
builder.Services.AddEndpointsApiExplorer();
builder.Services.AddSwaggerGen();
builder.Services.AddSingleton<Store>();
builder.Services.AddHttpClient();

var app = builder.Build();
app.UseSwagger();
app.UseSwaggerUI();
app.UseBlazorFrameworkFiles();
app.UseStaticFiles();
app.MapControllers();
// The caller's address as text, for About.
app.MapGet("api/ipaddress", (HttpContext context) => context.Connection.RemoteIpAddress?.ToString());
app.MapFallbackToFile("index.html");
app.Run();
