using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

// The tests share one site and one database, and read totals, orders and cached lists that others change: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A browser of the started site (PROFILE_URL): cookies, GETs, and Web Forms postbacks that
/// carry the hidden fields and the current values of the last page's inputs.</summary>
public class Site
{
    public static readonly string Root = Environment.GetEnvironmentVariable("PROFILE_URL") ?? "http://127.0.0.1:8081/profile/";
    readonly HttpClient client;
    public string Html = "";
    public string Url = "";

    public Site()
    {
        // Each Site has its own cookie container, so each keeps its own session.
        client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
        // Five minutes is well beyond HttpClient's default of 100 seconds.
        client.Timeout = TimeSpan.FromMinutes(5);
    }

    /// <summary>A site signed in as the first account (or as the given one).</summary>
    public static Site SignedIn(string user = "admin", string password = "admin123")
    {
        var site = new Site();
        site.Get("login.aspx");
        site.Post(new Dictionary<string, string> { { "username", user }, { "password", password }, { "btn_login", "登录" } });
        return site;
    }

    public string Get(string path)
    {
        return Send(new HttpRequestMessage(HttpMethod.Get, Absolute(path)));
    }

    /// <summary>Posts the last page's form back with its inputs, changed by fields (names or IDs ending
    /// with the given key), and files (field → (file name, content)).</summary>
    public string Post(Dictionary<string, string> fields, Dictionary<string, Tuple<string, byte[]>> files = null, string path = null)
    {
        // The post starts from the last page's inputs, so earlier form values carry over unless
        // fields replace them.
        var values = Inputs(Html);
        foreach (var f in fields)
        {
            string name = FullName(f.Key);
            // The value is replaced rather than added, so one name is never posted twice.
            values.RemoveAll(v => v.Key == name);
            // A null value drops the input from the post.
            if (f.Value != null) values.Add(new KeyValuePair<string, string>(name, f.Value));
        }
        var content = new MultipartFormDataContent();
        // Every post is multipart, whether or not files are sent.
        foreach (var v in values) content.Add(new StringContent(v.Value), v.Key);
        if (files != null)
            foreach (var f in files) content.Add(new ByteArrayContent(f.Value.Item2), FullName(f.Key), f.Value.Item1);
        // Without a path, the post goes back to the current page's address.
        var request = new HttpRequestMessage(HttpMethod.Post, path == null ? Url : Absolute(path)) { Content = content };
        return Send(request);
    }

    /// <summary>The full name of the input whose name ends with key ($key or the key itself).</summary>
    public string FullName(string key)
    {
        foreach (Match m in Regex.Matches(Html, "name=\"([^\"]*)\""))
        {
            string name = WebUtility.HtmlDecode(m.Groups[1].Value);
            // The first matching name wins, and an unmatched key is posted as given.
            if (name == key || name.EndsWith("$" + key)) return name;
        }
        return key;
    }

    public byte[] GetBytes(string path)
    {
        // Html and Url are left untouched, so the next Post still uses the last page.
        return client.GetAsync(Absolute(path)).Result.Content.ReadAsByteArrayAsync().Result;
    }

    string Send(HttpRequestMessage request)
    {
        var response = client.SendAsync(request).Result;
        // After redirects, RequestMessage holds the final address.
        Url = response.RequestMessage.RequestUri.ToString();
        Html = response.Content.ReadAsStringAsync().Result;
        return Html;
    }

    string Absolute(string path)
    {
        return new Uri(new Uri(Root), path).ToString();
    }

    /// <summary>The form values a browser would post: hidden and text inputs, checked boxes, selected options.</summary>
    static List<KeyValuePair<string, string>> Inputs(string html)
    {
        var list = new List<KeyValuePair<string, string>>();
        foreach (Match m in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            string tag = m.Value;
            string type = Attr(tag, "type") ?? "text";
            string name = Attr(tag, "name");
            // Buttons are left out, so only the one named in fields is posted, as a browser sends
            // only the clicked one.
            if (name == null || type == "submit" || type == "button" || type == "file" || type == "image") continue;
            // Unchecked boxes and radios post nothing.
            if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(tag, "checked", RegexOptions.IgnoreCase)) continue;
            // A checkbox without a value posts "on".
            list.Add(new KeyValuePair<string, string>(name, Attr(tag, "value") ?? (type == "checkbox" ? "on" : "")));
        }
        foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            list.Add(new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value)));
        foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)>", RegexOptions.IgnoreCase);
            if (options.Count == 0) continue;
            // With no option selected, the first one is posted.
            Match chosen = options[0];
            // The last option marked selected wins.
            foreach (Match o in options) if (o.Value.Contains("selected")) chosen = o;
            list.Add(new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), Attr(chosen.Value, "value") ?? ""));
        }
        return list;
    }

    static string Attr(string tag, string name)
    {
        // The leading whitespace keeps an attribute like data-value from matching value.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }
}
