/*
 * Test fixture that launches the site through start.sh, records every line the site prints, and
 * waits until the site answers. Tests drive the site over HTTP with clients that don't follow
 * redirects. They seed and inspect users by opening the App_Data SQLite file directly. Post
 * replays a WebForms postback: it fetches the page, copies its hidden double-underscore fields,
 * overlays the given name/value pairs and submits the form.
 */
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

// Starts the program with start.sh, as the README does; the tests talk to it over HTTP.
public class App : IDisposable
{
    public const string Url = "http://127.0.0.1:8181";
    readonly Process process;
    readonly string database;
    public readonly List<string> Output = new();

    public App()
    {
        // Walks up from the test binaries' folder to the first folder that holds start.sh, which
        // is taken as the repository root.
        var root = AppContext.BaseDirectory;
        while (!File.Exists(root + "/start.sh")) root = Path.GetDirectoryName(root);
        database = root + "/src/Proyectos/dotnet/ProyectoCrudWS/App_Data/Temp6.db";
        process = Process.Start(new ProcessStartInfo("bash", root + "/start.sh") { RedirectStandardOutput = true });
        // Lines arrive on a thread-pool thread, so adds lock Output and readers must lock it too.
        // e.Data is null when the stream closes.
        process.OutputDataReceived += (_, e) => { lock (Output) Output.Add(e.Data); };
        process.BeginOutputReadLine();
        // Polls once a second. A connection error is swallowed only within five minutes and while
        // the process is alive; past that it escapes and fails the fixture.
        for (var until = DateTime.Now.AddMinutes(5); ; Thread.Sleep(1000))
            try { if (new HttpClient().GetAsync(Url + "/Account/Lockout").Result.IsSuccessStatusCode) return; }
            catch (AggregateException) when (DateTime.Now < until && !process.HasExited) { }
    }

    public void Dispose() => process.Kill(entireProcessTree: true);

    public object Sql(string sql, params object[] values)
    {
        using var db = new SqliteConnection("Data Source=" + database);
        db.Open();
        var command = new SqliteCommand(sql, db);
        for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
        return command.ExecuteScalar();
    }

    // A user with Identity 2's hash of "Secreto1!"; its Id is also its e-mail and user name.
    public string AddUser(bool confirmed = false, bool twoFactor = false, DateTime? lockoutEnd = null, string phone = null)
    {
        var id = Guid.NewGuid().ToString("N") + "@example.com";
        var salt = RandomNumberGenerator.GetBytes(16);
        // This is the layout CheckPassword parses: marker byte 0, then the 16-byte salt, then 32
        // bytes of PBKDF2-SHA1 at 1000 rounds, 49 bytes in all.
        var hash = Convert.ToBase64String([0, .. salt, .. Rfc2898DeriveBytes.Pbkdf2("Secreto1!", salt, 1000, HashAlgorithmName.SHA1, 32)]);
        // The values are positional. In IdentityUser's property order, they set Id, Email and
        // UserName to id, leave the phone unconfirmed, enable lockout and start with zero failed
        // attempts.
        Sql("INSERT INTO AspNetUsers VALUES (@p0, @p0, @p1, @p2, @p3, @p4, 0, @p5, @p6, 1, 0, @p0)", id, confirmed, hash, "stamp-" + id, phone, twoFactor, lockoutEnd);
        return id;
    }

    public static HttpClient Client() => new(new HttpClientHandler { AllowAutoRedirect = false });

    // Posts a page back with its hidden fields and the given ones.
    public static HttpResponseMessage Post(HttpClient client, string path, params string[] fields)
    {
        var page = client.GetStringAsync(Url + path).Result;
        // Collects hidden fields such as __VIEWSTATE and __EVENTVALIDATION that WebForms needs to
        // accept a postback. The pattern expects name, id and value in that order.
        var form = Regex.Matches(page, "name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        for (int i = 0; i < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
        return client.PostAsync(Url + path, new FormUrlEncodedContent(form)).Result;
    }

    public static HttpResponseMessage LogIn(HttpClient client, string user, string query = "", string password = "Secreto1!") =>
        Post(client, "/Account/Login" + query, "Email", user, "Password", password, "LogInButton", "x");
}
