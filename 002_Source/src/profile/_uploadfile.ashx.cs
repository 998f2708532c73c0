/*
 * Saves the first file posted to the handler under ~/uploads/staff/ with a generated name and
 * answers with a JSON-RPC 2.0 shaped text body. The body's id carries the saved file name.
 * ProcessRequest sets a plain-text UTF-8 response before SaveFile writes into it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace profile.profile
{
    /// <summary>
    /// _uploadfile 的摘要说明
    /// </summary>
    public class _uploadfile : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            
            SaveFile("~/uploads/staff/");
           
        }

        private void SaveFile(string vPath = "~/uploads/staff/")
        {
            // The name is 14 timestamp digits (yyyyMMddHHmmss), then the first 8 hex characters of
            // a new GUID, then ".jpg" whatever the uploaded type; the GUID part keeps two uploads
            // in the same second apart.
            string fileName = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 8) + ".jpg";
            string path = HttpContext.Current.Server.MapPath(vPath);

            // Creates the folder on first use so SaveAs has a target.
            if (!System.IO.Directory.Exists(path))
                System.IO.Directory.CreateDirectory(path);

            HttpFileCollection filesCollection = HttpContext.Current.Request.Files;
            string saveFilePath = path + fileName;
            // Only the first file in the request is saved; any others are ignored.
            filesCollection[0].SaveAs(saveFilePath);

            //输出jsonrpc
            string jsonrpc = "{\"jsonrpc\" : \"2.0\", \"result\" : null, \"id\" : \"" + fileName + "\"}";
            // The id field is how the caller learns the generated file name.
            HttpContext.Current.Response.Write(jsonrpc);

        }

        /// <summary>
        /// Returning false means the handler instance is not pooled for reuse across requests.
        /// </summary>
        public bool IsReusable { get { return false; } }
    }
}
