using System;
using System.Configuration;
using System.Data;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

/// <summary>Configuration, messages, cache and small utilities shared by the pages.</summary>
public class Helper
{
    public static string GetCon()
    {
        // If no connection string named "connectionstring" exists, this throws.
        return ConfigurationManager.ConnectionStrings["connectionstring"].ConnectionString;
    }

    public static string GetWebconfig(string key)
    {
        return ConfigurationManager.AppSettings[key] ?? "";
    }

    /// <summary>Alerts msg, then goes back one page.</summary>
    public static void Result(Page page, string msg)
    {
        Result(page, msg, null);
    }

    /// <summary>Alerts msg, then goes to url; the response goes on.</summary>
    public static void Result(Page page, string msg, string url)
    {
        // url and msg are JavaScript-encoded so that a quote in them cannot end the script string
        // early.
        string go = string.IsNullOrEmpty(url) ? "history.go(-1);" : "location.href='" + Js(url) + "';";
        // a key of its own: a "pop" already registered (e.g. by the master) must not swallow this one
        page.RegisterStartupScript("pop_" + msg + "_" + url, "<script>alert('" + Js(msg) + "');" + go + "</script>");
    }

    private static string Js(string s)
    {
        return HttpUtility.JavaScriptStringEncode(s ?? "");
    }

    /// <summary>The result of sql (a DataSet) kept in the ASP.NET cache under key for half a minute.</summary>
    public static object GetCache(string key, string sql)
    {
        object o = HttpRuntime.Cache[key];
        if (o == null)
        {
            o = DBHelper.Instance.ExeDataSet(sql);
            // The expiry is absolute, 30 seconds after insertion. Two requests that miss at the
            // same time both run the query, and the later Insert wins. key must be unique for each
            // sql.
            HttpRuntime.Cache.Insert(key, o, null, DateTime.Now.AddSeconds(30), Cache.NoSlidingExpiration);
        }
        return o;
    }

    /// <summary>Age in whole years today: one less until this year's birthday has come.</summary>
    public static int Age(DateTime birthday)
    {
        int years = DateTime.Today.Year - birthday.Year;
        // Example: born in June and asked in March of the year the person turns 24. years is 24,
        // but the birthday is still ahead, so the result is 23. Someone born on 29 February counts
        // as a year older on 28 February in other years, because AddYears moves the date there.
        return DateTime.Today < birthday.AddYears(years) ? years - 1 : years;
    }

    /// <summary>The years from five years ago to next year.</summary>
    public static void InitYear(DropDownList ddl)
    {
        int y = DateTime.Now.Year;
        // This gives seven entries, oldest first.
        for (int i = y - 5; i <= y + 1; i++) ddl.Items.Add(new ListItem(i.ToString(), i.ToString()));
    }

    public static XmlDocument ReadConfigXml(string virtualPath)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(HttpContext.Current.Server.MapPath(virtualPath));
        return doc;
    }

    /// <summary>The text of the first element named key ("" when there is none).</summary>
    public static object ReadConfigValue(XmlDocument xml, string key)
    {
        // key is put into the XPath unescaped, so it must be a plain element name. "//" searches
        // the whole document.
        XmlNode node = xml.SelectSingleNode("//" + key);
        return node == null ? "" : node.InnerText.Trim();
    }

    /// <summary>One-way hash of a password: MD5 of the UTF-8 text, upper-case hex.</summary>
    public static string Encrypt(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            StringBuilder sb = new StringBuilder();
            // X2 writes two upper-case hex digits per byte, so the result is always 32 characters.
            // A null text is hashed the same way as "".
            foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""))) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
