/*
 * Turns either a staff profile print page or a learning calendar print page into a PDF and sends
 * it to the browser as a download. Page_Load picks the target page from the "t" query value, and
 * GetFullUrl makes that path into an absolute URL on the current host. An external converter,
 * whose path comes from the "pdf_exe" setting, writes the PDF to a GUID-named file under ../temp.
 * The file is then read into memory and deleted before its bytes go to the response.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace profile.profile
{
    public class Pdf_Action : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // If "t" is present but is not "learning_calendar", url stays empty and the converter
            // receives only the output path.
            string url = "";
            if (Request.QueryString["t"] == null)
            {
                url = GetFullUrl("profile/print.aspx?staffid=" + HttpUtility.UrlEncode(Request.QueryString["staffid"]));
            }
            if (Request.QueryString["t"] == "learning_calendar")
            {
                url = GetFullUrl("profile/print_calendar.aspx?dt=" + HttpUtility.UrlEncode(Request.QueryString["dt"]));
            }

            // A fresh GUID per request keeps concurrent downloads from sharing a temp file, and
            // the same GUID becomes the download file name.
            string guid = Guid.NewGuid().ToString();
            string tempFile = "../temp/" + (guid) + ".pdf";

            string wkhtmltopdfPath = Helper.GetWebconfig("pdf_exe");

            // WaitForExit must return before the file is opened, or the PDF may not exist yet or
            // may be incomplete.
            using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(wkhtmltopdfPath, url + " \"" + Server.MapPath(tempFile) + "\""))
            {
                p.WaitForExit();
            }

            //read pdf
            FileStream fs = new FileStream(Server.MapPath(tempFile), FileMode.Open);
            //read file to byte
            byte[] fileByteArray = new byte[fs.Length];
            // The whole PDF is loaded into memory, so the temp file can be deleted before the
            // response is written.
            fs.Read(fileByteArray, 0, fileByteArray.Length);
            fs.Close();
            File.Delete(Server.MapPath(tempFile));

            Response.Clear();
            Response.AddHeader("content-disposition", "attachment; filename=" + (guid) + ".pdf");
            Response.ContentType = "application/octet-stream";
            Response.BinaryWrite(fileByteArray);

        }



        public static string GetFullUrl(string url)
        {
            if (HttpContext.Current.Request.Url.IsDefaultPort)
            {
                return HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host + AppHelper.GetAppPath() + url;
            }
            return HttpContext.Current.Request.Url.Scheme + "://" + HttpContext.Current.Request.Url.Host  + ":" + HttpContext.Current.Request.Url.Port + AppHelper.GetAppPath() + url;
        }


    }
}
