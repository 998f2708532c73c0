/*
 * Popup page that takes one image, writes a resized copy through ImgHelper.MakeSmallImg, and calls
 * the opener's setAvtor with the new URL. Only the listed image extensions are handled; any other
 * file gets no response script. With t=avtor the result goes to ../uploads/staff/ and is named
 * after staffcode. With t=job it goes into a per-month ../uploads/yyyy-MM/ folder that is created
 * when missing.
 */
using System;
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
public class SimpleUpload : System.Web.UI.Page
{
    protected HtmlForm form1;
    protected FileUpload f;
    protected Button Button1;

    protected void Page_Load(object sender, EventArgs e)
    {
     
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        string ext = System.IO.Path.GetExtension(this.f.FileName).ToLower();
        string url = "";


        string t = Request.QueryString["t"];
        string staffcode = Request.QueryString["staffcode"];

        // The upload is first saved to a temp file named by a timestamp to the second; the resize
        // reads from there.
        string tempurl = "../temp/" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
       // Turning backslashes into slashes before GetFileName keeps only the last path segment; for
       // example "a\b\123" gives "123.jpg", and a null staffcode gives ".jpg".
       string realurl = "../uploads/staff/" + Path.GetFileName((staffcode ?? "").Replace('\\', '/')) + ".jpg";

        //判断是否为图片
        if (ext == ".jpg" || ext == ".jpeg" || ext == ".png" || ext == ".gif" || ext == ".bmp" || ext == ".tif")
        {

            if (t == "avtor")
            {
                this.f.PostedFile.SaveAs(Server.MapPath(tempurl));

                // The resized copy overwrites any earlier picture with the same staffcode name.
                ImgHelper.MakeSmallImg(tempurl, realurl, 1000, 800);
 

                this.Page.RegisterClientScriptBlock("uploads", "<script>window.opener.setAvtor('" + HttpUtility.JavaScriptStringEncode(realurl) + "'); self.close();</script>");


            }
            // t can match only one of the two independent checks, so at most one branch runs.
            if (t == "job")
            {
                this.f.PostedFile.SaveAs(Server.MapPath(tempurl));

                staffcode = Path.GetFileName(Server.UrlDecode(Request.QueryString["staffcode"]+".jpg").Replace('\\', '/'));
                //按月份来创建文件夹
                realurl = "../uploads/" + DateTime.Now.ToString("yyyy-MM") + "/";
                // Maps the month folder to disk and creates it on first use in that month, so the
                // resize has a place to write.
                string imagePath = System.Web.HttpContext.Current.Server.MapPath(realurl);
                if (!System.IO.Directory.Exists(imagePath))
                {
                    System.IO.Directory.CreateDirectory(imagePath);
                }

                ImgHelper.MakeSmallImg(tempurl, realurl + staffcode + ".jpg", 1000, 800);


                this.Page.RegisterClientScriptBlock("uploads", "<script>window.opener.setAvtor('" + HttpUtility.JavaScriptStringEncode(realurl +  staffcode) + ".jpg'); self.close();</script>");


            }

        }

    }
}
