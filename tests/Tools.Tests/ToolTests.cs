/*
 * Runs the Launchpad and serial tools as child Mono processes against temporary folders, and
 * drives WebLinksManager against a one-shot local HTTP listener. Run points Mono's registry
 * emulation at a folder through MONO_REGISTRY_PATH, so the latency tool edits plain XML files
 * there. Serve answers exactly one request, so the web link tests see the server reply first and,
 * after it closes, the cache file in the folder given to Initialise.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using FenveZa.Launchpad.Common;
using FenveZa.Web;
using ConnectExtensions.Tests;
using Xunit;

public class ToolTests
{
    // Mono has no WPF: WebLink's BitmapImage field needs PresentationCore to load.
    static ToolTests() => Wpf.StandIn("PresentationCore:System.Windows.Media.Imaging.BitmapImage");

    /// <summary>
    /// Each call gives a new, empty directory, so tests do not see each other's files.
    /// </summary>
    static string Temp()
    {
        var dir = Path.Combine(Path.GetTempPath(), "tools-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // Runs a tool exe under Mono as a child process (Environment.Exit would end the test host).
    static int Run(string exe, string env, params string[] args)
    {
        // The exe path is quoted; the arguments are joined with single spaces as they are.
        var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe) + "\" " + string.Join(" ", args)) { UseShellExecute = false };
        // Mono keeps its registry emulation as folders and values.xml files under this path.
        if (env != null) psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = env;
        // Mono's Environment.Exit now and then deadlocks with the timer that flushes its registry emulation (about one
        // run in forty, before the registry is written): such a run is killed and started again.
        for (int attempt = 1; ; attempt++)
        {
            using (var p = Process.Start(psi))
            {
                // A run may hang for up to 30 s, after which it is killed and restarted; the third
                // attempt waits with no time limit and returns its exit code whatever happens.
                if (p.WaitForExit(30000) || attempt == 3) { p.WaitForExit(); return p.ExitCode; }
                p.Kill();
            }
        }
    }

    [Fact]
    public void RegDef_InstallsThenUninstalls_AndRejectsBadId()
    {
        var dir = Temp();
        // An empty App.exe is enough for the installer to find the command's file in the install
        // folder.
        File.WriteAllText(Path.Combine(dir, "App.exe"), "");
        var app = new RegisteredApplication { Id = Guid.NewGuid(), PackageId = Guid.NewGuid(), Name = "T", Description = "D",
            Version = SerializableVersion.Parse("1.2.3.4"), Command = new Command("App.exe", "") };
        var def = Path.Combine(dir, "app.appdef");
        app.Save(def);
        var installed = Path.Combine(EnvironmentHelper.DatabaseFolderAllUsers, app.Id + "_1.2.3.4.appdef");
        var regDef = "FenveZa.Launchpad.RegDef.exe";

        Assert.Equal(0, Run(regDef, null, "/i", def, dir));
        // Installing with a folder argument rewrites the command's location to that folder.
        Assert.Equal(dir, RegisteredApplication.Load(installed).Command.Location);
        Assert.Equal(0, Run(regDef, null, "/u", app.Id.ToString()));
        Assert.False(File.Exists(installed));
        Assert.Equal(3, Run(regDef, null, "/u", "not-a-guid")); // ReturnCode.ARGUMENT_INVALID_ID
    }

    [Fact]
    public void SerialLatencySetter_SetsLatencyOnMatchingPort_AndFailsOnUnknownPortOrWithoutArgument()
    {
        var reg = Temp();
        // The key path is made of lower-case folder names under LocalMachine, with the device's
        // values in values.xml.
        var port = Path.Combine(reg, "LocalMachine", "system", "currentcontrolset", "enum", "ftdibus", "vid_0403+pid_6001+a1", "0000", "device parameters");
        Directory.CreateDirectory(port);
        File.WriteAllText(Path.Combine(port, "values.xml"), "<values><value name=\"PortName\" type=\"string\">COM7</value></values>");
        var exe = "SerialLatencySetter.exe";

        // No device has PortName COM8, so the tool exits with 1 and leaves the values untouched.
        Assert.Equal(1, Run(exe, reg, "8"));
        Assert.DoesNotContain("LatencyTimer", File.ReadAllText(Path.Combine(port, "values.xml")));
        Assert.Equal(0, Run(exe, reg, "7"));
        // The match on COM7 adds LatencyTimer as an int value of 1.
        Assert.Contains("name=\"LatencyTimer\"\ntype=\"int\">1<", File.ReadAllText(Path.Combine(port, "values.xml")));
        // Run without an argument, the tool also exits with 1.
        Assert.Equal(1, Run(exe, reg));
    }

    [Fact]
    public void WebLinks_ComeFromServer_ThenFromCacheWhenServerIsDown()
    {
        string query = null;
        var server = Serve("Manual", out var url, request => query = request.Url.Query);
        var cache = Temp();
        // Links are requested from url and cached as weblinks-<context>.json in the cache folder.
        WebLinksManager.Initialise(url, cache, Temp());

        Assert.Equal("Manual", Fetch().Links[0].DisplayText);
        // The request names its context Main, followed by an lci value.
        Assert.StartsWith("?ctx=Main&lci=", query);
        // The listener answers one request only and is closed here, so the second fetch must come
        // from the cache file written by the first.
        server.Close();
        Assert.True(File.Exists(Path.Combine(cache, "weblinks-Main.json")));
        Assert.Equal("Manual", Fetch().Links[0].DisplayText);
    }

    // The service renamed a cached link under the same id: the reply is raised and replaces the cache.
    [Fact]
    public void WebLinks_EditedOnServerUnderTheSameId_ReplaceTheCachedOnes()
    {
        var server = Serve("Handbook", out var url);
        var cache = Temp();
        // The cache is seeded with the same LinkId that the server sends, so only the display text
        // differs.
        File.WriteAllText(Path.Combine(cache, "weblinks-Main.json"), Links("Manual"));
        WebLinksManager.Initialise(url, cache, Temp());

        var texts = new System.Collections.Concurrent.BlockingCollection<string>();
        var wlm = new WebLinksManager();
        wlm.LinksUpdated += (s, e) => texts.Add(e.Links[0].DisplayText);
        Assert.True(wlm.RequestLinks("Main"));
        // The cached links are raised first and the server's reply second, each waited for up to
        // 10 s.
        bool gotCached = texts.TryTake(out _, 10000), gotFresh = texts.TryTake(out var fresh, 10000);
        server.Close();
        Assert.True(gotCached && gotFresh);
        Assert.Equal("Handbook", fresh);
        // The fresh reply has also replaced the cache file's contents.
        Assert.Contains("Handbook", File.ReadAllText(Path.Combine(cache, "weblinks-Main.json")));
    }

    // A links service on a free local port that answers one request with one link of the given text.
    static HttpListener Serve(string displayText, out string url, Action<HttpListenerRequest> seen = null)
    {
        // Binding to port 0 gets a free port from the system; the listener is stopped so that
        // HttpListener can take the port.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/links/";
        l.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // Only one BeginGetContext is issued, so a second request gets no answer.
        server.BeginGetContext(ar =>
        {
            var ctx = server.EndGetContext(ar);
            seen?.Invoke(ctx.Request);
            var body = Encoding.UTF8.GetBytes(Links(displayText));
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }, null);
        return server;
    }

    /// <summary>
    /// Every reply uses the same fixed LinkId, so cached and served links count as the same link.
    /// </summary>
    static string Links(string displayText) => "[{\"LinkId\":\"0f8fad5b-d9cb-469f-a165-70867728950e\",\"DisplayText\":\"" + displayText + "\"}]";

    static WebLinksUpdatedEventArgs Fetch()
    {
        WebLinksUpdatedEventArgs got = null;
        var done = new ManualResetEvent(false);
        var wlm = new WebLinksManager();
        // Only the first LinksUpdated event is taken; later ones overwrite got after WaitOne has
        // returned.
        wlm.LinksUpdated += (s, e) => { got = e; done.Set(); };
        Assert.True(wlm.RequestLinks("Main"));
        Assert.True(done.WaitOne(10000));
        return got;
    }
}
