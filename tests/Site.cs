/*
 * Gives the tests a running site and a browser for it. Site runs start.sh with DATA_DIR set to a
 * new temporary folder, waits until Home.aspx answers, and reads the SQLite database in that
 * folder directly. Browser keeps cookies, the last page and its address, and Post rebuilds its
 * form from that page, so Get must come before Post, Text or Selected.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

// Starts the site with start.sh on a fresh data folder, and stops it at the end.
public class Site : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "site-tests-" + Guid.NewGuid().ToString("N"));
    readonly Process start;

    public Site()
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh")))
            root = Path.GetDirectoryName(root);
        var info = new ProcessStartInfo("bash", Path.Combine(root, "start.sh"));
        info.Environment["DATA_DIR"] = Data;
        start = Process.Start(info);
        // There are up to 121 tries a second apart: the filter catches failures only while i is
        // below 120 and the script is still running, so at i = 120, or once start.sh exits, the
        // error escapes the constructor.
        for (int i = 0; ; i++)
            try
            {
                new Browser().Get("Home.aspx");
                return;
            }
            catch (Exception) when (i < 120 && !start.HasExited)
            {
                Thread.Sleep(1000);
            }
    }

    public string Query(string sql, params object[] values)
    {
        using (var db = new SqliteConnection("Data Source=" + Path.Combine(Data, "OnlineFIRegistrationDataBase.db")))
        {
            db.Open();
            var cmd = new SqliteCommand(sql, db);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            // Gives the first column of the first row, and a statement with no rows, such as
            // create trigger, gives the empty string.
            return Convert.ToString(cmd.ExecuteScalar());
        }
    }

    public void Dispose()
    {
        Process.Start("kill", start.Id.ToString()).WaitForExit();
        start.WaitForExit();
    }
}

// Drives the pages as a browser does: GET, then POST back the form's fields with the button's name.
public class Browser
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(2),
    };
    public string Page;
    public Uri Url;

    public string Get(string path)
    {
        return Load(http.GetAsync(path).Result);
    }

    public string Post(string button, Dictionary<string, string> fields = null)
    {
        var form = new Dictionary<string, string>();
        // Only hidden and text inputs are carried over, so checkboxes, drop-downs and password
        // boxes reach the site only through fields.
        foreach (Match input in Regex.Matches(Page, "<input [^>]*>"))
            if (Attribute(input.Value, "type") == "hidden" || Attribute(input.Value, "type") == "text")
                form[Attribute(input.Value, "name")] = Attribute(input.Value, "value") ?? "";
        foreach (var field in fields ?? new Dictionary<string, string>())
            form[field.Key] = field.Value;
        form[button] = "";
        var action = new Uri(Url, WebUtility.HtmlDecode(Regex.Match(Page, "<form [^>]*action=\"([^\"]*)\"").Groups[1].Value));
        return Load(http.PostAsync(action, new FormUrlEncodedContent(form)).Result);
    }

    // The text of the element with that id, or the value of the input with that name.
    public string Text(string id)
    {
        // An input with that name wins over an element with that id, and the id goes into the
        // pattern unescaped.
        var input = Regex.Match(Page, "<input [^>]*name=\"" + id + "\"[^>]*>");
        if (input.Success)
            return Attribute(input.Value, "value") ?? "";
        var element = Regex.Match(Page, "<(\\w+) [^>]*id=\"" + id + "\"[^>]*>([^<]*)");
        return element.Success ? WebUtility.HtmlDecode(element.Groups[2].Value).Trim() : null;
    }

    public string Selected(string id)
    {
        var list = Regex.Match(Page, "<select [^>]*id=\"" + id + "\"[^>]*>.*?</select>", RegexOptions.Singleline).Value;
        return Regex.Match(list, "<option selected=\"selected\"[^>]*>([^<]*)").Groups[1].Value;
    }

    string Load(HttpResponseMessage response)
    {
        // A failing status throws HttpRequestException, and after redirects Url is the address of
        // the final request.
        response.EnsureSuccessStatusCode();
        Url = response.RequestMessage.RequestUri;
        return Page = response.Content.ReadAsStringAsync().Result;
    }

    static string Attribute(string tag, string name)
    {
        // The attribute needs a space before it and double quotes around its value, otherwise the
        // result is null.
        var m = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}
