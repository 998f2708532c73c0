/*
 * Sends a document stored in hr_docs back to the browser, looked up by numeric id and released
 * only when the guid in the query string matches the stored one. ProcessRequest reads both values
 * and passes them to ProcessDoc, whose short overload asks for inline display. The full overload
 * checks the login, loads the row, sets the content type and file name header, closes the reader,
 * then writes the stored bytes.
 */
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Text;
namespace Portal.Portal
{
    public class Binn : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ClearContent();
            string guid = context.Request.QueryString["guid"];
            string id = context.Request.QueryString["id"];
            context.Response.ClearContent();
            ProcessDoc(context, id, guid);
        }

        /// <summary>
        /// 处理文档文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id"></param>
        public void ProcessDoc(HttpContext context, string id, string guid)
        {
            ProcessDoc(context, id, guid, true);
        }
        /// <summary>
        /// 处理文档文件
        /// </summary>
        /// <param name="context"></param>
        /// <param name="id">附件后台编号</param>
        /// <param name="guid">文档GUID</param>
        /// <param name="isOpenInBrowser">指示是否在浏览器打开</param>
        public void ProcessDoc(HttpContext context, string id, string guid, bool isOpenInBrowser)
        {
            // A user id of 0 goes to the login page; Response.Redirect with one argument ends the
            // response, so nothing below runs.
            if (UserHelper.GetUserId == 0)
            {
                context.Response.Redirect("../login.aspx");
            }
            if (guid == null)
                return;
            else if (guid.Length > 100)
            {
                // A guid over 100 characters is cut to its first 80 before it is compared with the
                // stored value.
                guid = guid.Substring(0, 80);
            }
            int docId;
            int.TryParse(id, out docId);
            SqlDataReader sqldr = DBHelper.Instance.ExeDataReader(" select * from hr_docs where id=" + docId);
            byte[] myByte;
            try
            {
                // 编号与 GUID 都对上才给出文档
                if (!sqldr.Read() || sqldr["guid"].ToString() != guid)
                {
                    // An unknown id and a wrong guid both get the same 404, and the finally block
                    // still closes the reader.
                    context.Response.StatusCode = 404;
                    return;
                }

                string contentType = sqldr["contenttype"].ToString();
                int dblength = int.Parse(sqldr["length"].ToString());

                myByte = (byte[])sqldr["history"];
                context.Response.ContentType = contentType;



                if (isOpenInBrowser)
                {
                    // The stored name is UTF-8 encoded and URL-escaped so non-ASCII names survive
                    // in the header; inline shows the file, attachment below saves it.
                    context.Response.AddHeader("Content-Disposition", "inline;filename=" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(sqldr["filename"].ToString())));
                }
                else
                {
                    context.Response.AddHeader("Content-Disposition", "attachment;filename=" + HttpUtility.UrlEncode(Encoding.UTF8.GetBytes(sqldr["filename"].ToString())));
                }
            }
            finally
            {
                sqldr.Close();
            }
            context.Response.BinaryWrite(myByte);
            context.Response.End();
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
