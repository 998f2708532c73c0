/*
 * Popup page that uploads one file and passes its URL back to the window that opened it.
 * Button1_Click checks the extension against the allow_ext value in ~/app_data/allow_ext.xml and
 * saves the file through AppHelper.SaveFile. The f and t query values then decide what the opener
 * receives: the URL written into a form field, an image inserted into its TinyMCE editor, or an
 * AddAttach call. With none of these values, a link labelled with TextBox1's text, or with the
 * file name when that is empty, replaces the editor content.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.IO;

/// <summary>
/// 一次只能上传一个附件
/// </summary>
public class SimlpeUploadFile : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected FileUpload f;
    protected Button Button1;
    protected TextBox TextBox1;

    protected void Page_Load(object sender, EventArgs e)
    {
      
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string name = System.IO.Path.GetFileName(this.f.PostedFile.FileName);
        string ext = System.IO.Path.GetExtension(this.f.FileName).ToLower();

        string allow_ext = Helper.ReadConfigValue(Helper.ReadConfigXml("~/app_data/allow_ext.xml"), "allow_ext").ToString();
        // Contains is a substring test on the whole configured string, so any extension that
        // appears anywhere in it is accepted.
        if (!allow_ext.Contains(ext))
        {
            Helper.Result(this, "禁止上传" + ext + "类型的文件");
            return;
        }

        string url = AppHelper.SaveFile(this.f); 

        string zhengwenmarkImage = this.TextBox1.Text;
        string zhengwenmarkUrl = "";

        if (zhengwenmarkImage == "")
        {
            zhengwenmarkUrl = " <a href=\"" + url + "\">" + name + "</a>";
        }
        else
        {
            zhengwenmarkUrl = " <a href=\"" + url + "\">" + zhengwenmarkImage + "</a>";
        }

        // The default editor script is built up front but used only by the final else branch; the
        // insertimg branch rebuilds it.
        string strJs = "<script>window.opener.tinyMCE.execCommand('mceReplaceContent',false,'" + zhengwenmarkUrl + "'   )  ;self.close(); </script>";



        string cid = "";
        // f is checked before t, so f=pageform or f=news takes priority over any t value.
        if (Request.QueryString["f"] == "pageform")
        {
            // JavaScriptStringEncode escapes cid for use inside the quoted getElementById
            // argument.
            cid = HttpUtility.JavaScriptStringEncode(Request.QueryString["cid"]);
            this.Page.RegisterClientScriptBlock("uploads", "<script>window.opener.document.getElementById('" + cid + "').value='" + url + "'; self.close();</script>");


        }
        else if (Request.QueryString["f"] == "news")
        {
            cid = HttpUtility.JavaScriptStringEncode(Request.QueryString["cid"]);
            this.Page.RegisterClientScriptBlock("uploads", "<script>window.opener.document.getElementById('" + cid + "').value='" + url + "'; self.close();</script>");
        }
        else if (Request.QueryString["t"] == "insertimg")
        {
            // The image links to itself and is limited to 700px wide.
            zhengwenmarkUrl = " <a target=_blank href=\"" + url + "\"> <img src=" + url + " style=\"max-width:700px;\" /></a>";


            strJs = "<script>window.opener.tinyMCE.execCommand('mceReplaceContent',false,'" + zhengwenmarkUrl + "'   )  ;self.close(); </script>";

            this.Page.RegisterClientScriptBlock("uploads", strJs);
        }
        else if (Request.QueryString["t"] == "customlist")
        {

            // The generated div id comes from a timestamp to the second and is handed to AddAttach
            // along with the URL and file name.
            string mark = DateTime.Now.ToString("yyMMddHHmmss");
            string div2 = "div_" + mark;

            cid = HttpUtility.JavaScriptStringEncode(Request.QueryString["cid"]);
            strJs = "window.opener.AddAttach('" + cid + "','" + div2 + "','" + url + "','" + name + "'); self.close();";
            // Startup scripts are emitted at the end of the form, unlike the client script blocks
            // used by the other branches.
            this.Page.RegisterStartupScript("uploads", "<script>" + strJs + "</script>");

        }
        else
        {
            this.Page.RegisterClientScriptBlock("uploads", strJs);
            return;
        }

    }
}
