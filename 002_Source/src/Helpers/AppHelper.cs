using System;
using System.IO;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>Uploads and the application's address.</summary>
public class AppHelper
{
    /// <summary>Saves the posted file under ~/uploads/ with a unique name; returns its URL (/profile/uploads/...).
    /// An extension that app_data/allow_ext.xml does not list is not kept: the server must never run an upload.</summary>
    public static string SaveFile(FileUpload fu)
    {
        string ext = Path.GetExtension(fu.PostedFile.FileName).ToLower();
        // Both sides are padded with spaces so only whole entries match: with ".aspx" listed,
        // ".asp" does not match. The list is separated by spaces. An unlisted extension is dropped
        // and the file is saved without one.
        if (!(" " + Helper.ReadConfigValue(Helper.ReadConfigXml("~/app_data/allow_ext.xml"), "allow_ext") + " ").Contains(" " + ext + " ")) ext = "";
        // A 14-digit timestamp followed by 8 hex characters from a new Guid.
        string name = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 8) + ext;
        string dir = HttpContext.Current.Server.MapPath("~/uploads/");
        Directory.CreateDirectory(dir);
        fu.PostedFile.SaveAs(Path.Combine(dir, name));
        return VirtualPathUtility.ToAbsolute("~/uploads/" + name);
    }

    /// <summary>The appSetting apppath ("/profile/"), ending with "/".</summary>
    public static string GetAppPath()
    {
        string p = Helper.GetWebconfig("apppath");
        // An empty apppath falls back to the runtime's virtual path, or "/" when there is none.
        if (p == "") p = HttpRuntime.AppDomainAppVirtualPath ?? "/";
        return p.EndsWith("/") ? p : p + "/";
    }
}
