// Stand-in for the vendor's website the program talks to: sign-in, session upload, feedback, version check, media files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace WebServer {

// The website on 127.0.0.1: accounts from a "user:password" file (user id = line number among accounts),
// sessions stored as DataDir/ID/data.csv and DataDir/ID/fields.txt.
public class Server {
    // The salts the two clients put into their MD5 keys (CollectAndSendData, CollectAndSendDataD).
    const string PasswordSalt = "<PASSWORD_SALT>", UserKeySalt = "<USER_KEY_SALT>", ResponseSalt = "<RESPONSE_KEY_SALT>";
    const string LoginSaltD = "LOGIN_SALT", UploadSaltD = "UPLOAD_KEY_SALT";

    // MindMedia every account owns (id, name, seconds) and those on sale (product id, name, price).
    public (string id, string name, int seconds)[] Purchased = {
        ("9", "Inner Calm Meditation", 300), ("10", "Attention HemiSync", 600), ("11", "Joy and Attention", 420) };
    static readonly (string id, string name, string price)[] Available = {
        ("21", "Deep Focus", "9.99"), ("22", "Restful Sleep", "4.99") };

    public int Port { get; private set; }
    public string DataDir { get; }
    public int LatestVersion = 128, MinVersion = 100; // version-check: older than Min needs a reinstall
    readonly List<(string user, string password)> accounts = new();
    readonly HashSet<string> premium = new();
    readonly object sessionLock = new();
    WebApplication app;

    public Server(int port, string accountsFile, string dataDir = null) {
        Port = port;
        DataDir = dataDir ?? Directory.CreateTempSubdirectory("oblero-web-").FullName;
        Directory.CreateDirectory(DataDir);
        foreach (string line in File.ReadAllLines(accountsFile)) {
            int c = line.IndexOf(':');
            if (c > 0 && !line.StartsWith("#")) accounts.Add((line.Substring(0, c).Trim(), line.Substring(c + 1).Trim()));
        }
    }

    // Billing stays unpaid: only a test's own call makes an account Premium.
    public void SetPremium(string user, bool on = true) { lock (premium) { if (on) premium.Add(user); else premium.Remove(user); } }
    bool IsPremium(string user) { lock (premium) return premium.Contains(user); }

    public void Start() {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, Port));
        app = builder.Build();
        app.Map("/app.php", (RequestDelegate)App);
        app.Map("/response-xml.php", (RequestDelegate)Feedback);
        app.Map("/files/{name}", (Func<HttpContext, string, IResult>)MediaFile);
        app.StartAsync().Wait();
        Port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
    }

    public void Stop() { app?.StopAsync().Wait(); app = null; }
    public void WaitForShutdown() => app.WaitForShutdown();

    public static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

    async Task App(HttpContext ctx) {
        var q = ctx.Request.Query;
        var f = ctx.Request.HasFormContentType ? await ctx.Request.ReadFormAsync() : null;
        string Field(string k) => f != null && f.ContainsKey(k) ? f[k].ToString() : q[k].ToString();
        switch (q["action"].ToString()) {
            case "login-check": await LoginCheck(ctx, Field("username"), Field("key"), Field("version")); break;
            case "store-session": await StoreSession(ctx, f); break;
            case "version-check":
                int v = int.TryParse(Field("version"), out int n) ? n : 0;
                await ctx.Response.WriteAsync(v < MinVersion ? "/download.php" : v < LatestVersion
                    ? "/files/" + Installer(Field("os")) : "ok");
                break;
            default: ctx.Response.StatusCode = 404; break;
        }
    }

    string Installer(string os) => "wbw_installer_v" + LatestVersion.ToString("000") + "_" + (os == "" ? "mac" : os) + ".dmg";

    // Answers -2 (unknown user) or -1 (wrong password) bare; on success the <UserData> XML to clients
    // sending "version" (ApplicationManager.ReadLoginData), the bare user id to the others (CollectAndSendDataD).
    async Task LoginCheck(HttpContext ctx, string user, string key, string version) {
        int i = accounts.FindIndex(a => a.user == user);
        if (i < 0) { await ctx.Response.WriteAsync("-2"); return; }
        if (key != Md5(accounts[i].password + (version == "" ? LoginSaltD : PasswordSalt))) { await ctx.Response.WriteAsync("-1"); return; }
        string id = (i + 1).ToString();
        if (version == "") { await ctx.Response.WriteAsync(id); return; }
        string host = "http://" + ctx.Request.Host, records = host + "/dashboard/bw-data.php";
        int count = Sessions().Count(s => s.fields.GetValueOrDefault("user_id") == id);
        var x = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UserData>");
        x.Append($"<userID>{id}</userID><userRecordsURL>{records}</userRecordsURL><recCount>{count}</recCount><purchased>");
        foreach (var m in Purchased)
            x.Append($"<pmedia><name>{Esc(m.name)}</name><id>{m.id}</id><url>{host}/files/{m.id}.ogv</url><duration>{m.seconds}</duration></pmedia>");
        x.Append("</purchased><available>");
        foreach (var m in Available)
            x.Append($"<amedia><name>{Esc(m.name)}</name><id>{m.id}</id><url>{Esc("store/product.php?id=" + m.id)}</url><price>{m.price}</price><productid>{m.id}</productid></amedia>");
        x.Append($"</available><results><url>{records}</url><count>{count}</count></results>");
        x.Append($"<access>{(IsPremium(user) ? "Premium" : "Limited")}</access><paymentsCount>0</paymentsCount></UserData>");
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        await ctx.Response.WriteAsync(x.ToString());
    }

    // Multipart upload from CollectAndSendData(D): fields + data.csv; answers the new session id.
    async Task StoreSession(HttpContext ctx, IFormCollection f) {
        string uid = f?["user_id"].ToString() ?? "", key = f?["key"].ToString();
        var file = f?.Files["file"];
        if (!int.TryParse(uid, out int n) || n < 1 || n > accounts.Count || (key != Md5(uid + UserKeySalt) && key != Md5(uid + UploadSaltD))) {
            ctx.Response.StatusCode = 403; await ctx.Response.WriteAsync("invalid user or key"); return;
        }
        if (file == null) { ctx.Response.StatusCode = 400; await ctx.Response.WriteAsync("no file"); return; }
        string dir;
        lock (sessionLock) {
            int id = Directory.GetDirectories(DataDir).Select(d => int.TryParse(Path.GetFileName(d), out int k) ? k : 0).DefaultIfEmpty(0).Max() + 1;
            dir = Directory.CreateDirectory(Path.Combine(DataDir, id.ToString())).FullName;
        }
        using (var s = File.Create(Path.Combine(dir, "data.csv"))) await file.CopyToAsync(s);
        File.WriteAllLines(Path.Combine(dir, "fields.txt"), f.Where(p => p.Key != "file").Select(p => p.Key + "=" + p.Value.ToString().Replace("\n", " ")));
        await ctx.Response.WriteAsync(Path.GetFileName(dir));
    }

    IEnumerable<(string id, Dictionary<string, string> fields)> Sessions() =>
        Directory.GetDirectories(DataDir).Where(d => File.Exists(Path.Combine(d, "fields.txt")))
            .Select(d => (Path.GetFileName(d), File.ReadAllLines(Path.Combine(d, "fields.txt")).Select(l => l.Split('=', 2))
                .Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])));

    // Feedback on a stored session: averages of the attention, inner calm and joy columns of its data.csv.
    async Task Feedback(HttpContext ctx) {
        string sid = ctx.Request.Query["session"], uid = ctx.Request.Query["user"], key = ctx.Request.Query["key"];
        var s = Sessions().FirstOrDefault(x => x.id == sid && x.fields.GetValueOrDefault("user_id") == uid);
        if (s.id == null) { ctx.Response.StatusCode = 404; await ctx.Response.WriteAsync("no such session"); return; }
        if (key != Md5(sid + uid + ResponseSalt)) { ctx.Response.StatusCode = 403; await ctx.Response.WriteAsync("invalid key"); return; }
        // data.csv line: time; media id; 5 bands x (start;min;max); 10 algorithms x (start;min;max), values in %.
        var rows = File.ReadAllLines(Path.Combine(DataDir, sid, "data.csv")).Select(l => l.Split(';')).Where(c => c.Length >= 47).ToList();
        double Avg(int alg) => rows.Count == 0 ? 0 : rows.Average(c => double.TryParse(c[17 + 3 * alg], out double v) ? v : 0);
        double att = Avg(0), calm = Avg(1), joy = Avg(2);
        string title = s.fields.GetValueOrDefault("title", "");
        string text = rows.Count == 0 ? "No brainwave data was recorded in this session." :
            $"Over {rows.Count} seconds your average attention was {att:0}%, inner calm {calm:0}% and joy {joy:0}%. " +
            (att >= calm ? "Your attention led this session: try the inner calm media to balance it." : "Your inner calm led this session: try the attention media to balance it.");
        ctx.Response.ContentType = "text/xml; charset=utf-8";
        await ctx.Response.WriteAsync($"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<responses><response><title>{Esc("Session " + sid + (title == "" ? "" : ": " + title))}</title><text>{Esc(text)}</text></response></responses>");
    }

    // Media: a blank placeholder for each MindMedia (and installer), its playback flags (PlayBackFlag[] XML) as ID.xml.
    IResult MediaFile(HttpContext ctx, string name) {
        string id = Path.GetFileNameWithoutExtension(name);
        if (name.EndsWith(".xml") && Purchased.Any(m => m.id == id)) {
            // One flag from the start: stop while delta is above 60% (the other bands never stop it).
            return Results.Text("<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<ArrayOfPlayBackFlag><PlayBackFlag><time>0</time><partialConditionFreqSign>"
                + string.Concat(Enumerable.Repeat("<boolean>true</boolean>", 5)) + "</partialConditionFreqSign><partialConditionFreqThreshold><int>60</int>"
                + string.Concat(Enumerable.Repeat("<int>100</int>", 4)) + "</partialConditionFreqThreshold></PlayBackFlag></ArrayOfPlayBackFlag>", "text/xml");
        }
        if ((name.EndsWith(".ogv") && Purchased.Any(m => m.id == id)) || name.StartsWith("wbw_installer_v" + LatestVersion.ToString("000") + "_"))
            return Results.Bytes(new byte[64], name.EndsWith(".ogv") ? "video/ogg" : "application/octet-stream");
        return Results.NotFound();
    }

    static string Esc(string s) => SecurityElement.Escape(s);

    // dotnet run --project stubs/WebServer -- [--port 8642] [--accounts FILE] [--data DIR] [--latest-version N]
    public static void Main(string[] args) {
        string Arg(string k, string d) { int i = Array.IndexOf(args, k); return i >= 0 && i + 1 < args.Length ? args[i + 1] : d; }
        var server = new Server(int.Parse(Arg("--port", "8642")), Arg("--accounts", Path.Combine(AppContext.BaseDirectory, "accounts.txt")), Arg("--data", null));
        server.LatestVersion = int.Parse(Arg("--latest-version", server.LatestVersion.ToString()));
        server.Start();
        Console.WriteLine($"Website stand-in on http://127.0.0.1:{server.Port}/ (data in {server.DataDir})");
        server.WaitForShutdown();
    }
}
}
