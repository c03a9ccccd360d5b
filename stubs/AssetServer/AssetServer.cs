// Replacement for the bundle server that REMOTE_ASSETBUNDLE_URL names (http://ar-bundles.example/v5/):
// the framework's own web server serving a folder as static files (HEAD with Content-Length, and
// "Range: bytes=N-" with 206). The game reaches it through http_proxy; Kestrel takes the proxy's
// absolute-form requests, so /v5/files.txt is served from FOLDER/v5/files.txt.
// Usage: dotnet run --project stubs/AssetServer -- FOLDER [URL]   (URL defaults to http://127.0.0.1:8080)
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public static class AssetServer {
    public static WebApplication Start(string folder, string url) {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        WebApplication app = builder.Build();
        app.UseStaticFiles(new StaticFileOptions {
            FileProvider = new PhysicalFileProvider(Path.GetFullPath(folder)),
            ServeUnknownFileTypes = true
        });
        app.Start();
        return app;
    }

    public static void Main(string[] args) {
        WebApplication app = Start(args[0], args.Length > 1 ? args[1] : "http://127.0.0.1:8080");
        System.Console.WriteLine("serving " + Path.GetFullPath(args[0]) + " at " + string.Join(" ", app.Urls));
        app.WaitForShutdown();
    }
}
