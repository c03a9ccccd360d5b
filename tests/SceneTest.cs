// What the tests share: a scene built by the example's own code in a fresh data folder, the bundle
// server started on a free loopback port and reached through a proxy, as the game reaches it.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable {
    protected static readonly string samples = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/bundles"));
    protected readonly string dataDir = Directory.CreateTempSubdirectory("dalletia-data-").FullName;
    protected readonly StringWriter log = new StringWriter();
    private WebApplication server;
    private string serverRoot;

    protected SceneTest() {
        Console.SetError(TextWriter.Synchronized(log));
        Application.persistentDataPath = dataDir;
        ServerDown();
    }

    // Replaces the server that runs, if any.
    protected void Serve(string folder) {
        server?.StopAsync().Wait();
        server = AssetServer.Start(folder, "http://127.0.0.1:0");
        Proxy(server.Urls.First());
    }

    // A server that answers HEAD with the sample files.txt's length and fails each GET: with 500, or
    // by dropping the connection after the file's first bytes.
    protected void ServeFailingGet(bool drop) {
        byte[] bytes = File.ReadAllBytes(samples + "/v5/files.txt");
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        server = builder.Build();
        server.Urls.Add("http://127.0.0.1:0");
        server.Run(async context => {
            context.Response.ContentLength = bytes.Length;
            if (HttpMethods.IsHead(context.Request.Method)) {
                return;
            }
            if (!drop) {
                context.Response.StatusCode = 500;
                context.Response.ContentLength = 0;
                return;
            }
            await context.Response.Body.WriteAsync(bytes, 0, 10);
            await context.Response.Body.FlushAsync();
            await Task.Delay(500);
            context.Abort();
        });
        server.Start();
        Proxy(server.Urls.First());
    }

    // The proxy points at a loopback port where nothing listens.
    protected static void ServerDown() {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        Proxy("http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port);
        free.Stop();
    }

    private static void Proxy(string url) {
        HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(url);
    }

    // A copy of the sample content whose bundle_dalletia.asset holds size random bytes.
    protected string ServerWithBigBundle(int size) {
        string root = serverRoot = Directory.CreateTempSubdirectory("dalletia-server-").FullName;
        Directory.CreateDirectory(root + "/v5");
        foreach (string file in Directory.GetFiles(samples + "/v5")) {
            File.Copy(file, root + "/v5/" + Path.GetFileName(file));
        }
        byte[] bytes = new byte[size];
        new Random(1).NextBytes(bytes);
        File.WriteAllBytes(root + "/v5/bundle_dalletia.asset", bytes);
        string[] lines = File.ReadAllLines(root + "/v5/files.txt");
        lines[0] = "bundle_dalletia.asset|" + Convert.ToHexStringLower(MD5.HashData(bytes)) + "|" + size;
        File.WriteAllLines(root + "/v5/files.txt", lines);
        return root;
    }

    // The sample content as a finished earlier start left it.
    protected void Downloaded() {
        foreach (string file in Directory.GetFiles(samples + "/v5")) {
            File.Copy(file, dataDir + "/" + Path.GetFileName(file));
        }
        PlayerPrefs.SetInt("version", 6);
        PlayerPrefs.SetString("existsAssetKey", "true");
    }

    protected void Start(bool mobile = false) {
        Example.Build(dataDir, mobile);
        EngineHost.Frame();
    }

    // A new start of the app in the same data folder.
    protected void Restart() {
        Quit();
        Start();
    }

    private void Quit() {
        EngineHost.Quit();
        typeof(ResourceManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static bool RunUntil(Func<bool> done, double seconds = 20) {
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!done() && DateTime.Now < end) {
            EngineHost.Frame();
            Thread.Sleep(5);
        }
        return done();
    }

    protected static bool Loaded() {
        return ResourceManager.GetInstance().isAssetLoadedFinished;
    }

    protected static void Run(string command) {
        Assert.True(Example.Execute(command));
    }

    protected static T Get<T>(string path) {
        return Example.Find(path).GetComponent<T>();
    }

    protected static bool Active(string path) {
        return Example.Find(path).activeSelf;
    }

    public void Dispose() {
        Quit();
        server?.StopAsync().Wait();
        foreach (string dir in new[] { dataDir, serverRoot }.Where(Directory.Exists)) {
            Directory.Delete(dir, true);
        }
        Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
    }
}
