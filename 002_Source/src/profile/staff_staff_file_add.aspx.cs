/*
 * Stores an uploaded document for a staff member as binary in hr_docs. When the upload button is
 * clicked, btn_upload_Click checks that a file was chosen and that its extension is not on a short
 * deny list, then reads the whole file into memory. It inserts the bytes together with the file
 * name, extension, length, content type, size in KB, selected document type, title, a new GUID,
 * the uploader's user name and the staffid from the query string. After the insert it clears the
 * title box and sends the parent window back to staff_staff_file.aspx for the same staffid.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.IO;


namespace profile.profile
{
    public class staff_staff_file_add : System.Web.UI.Page
    {
        protected RadioButtonList rbl_types;
        protected RequiredFieldValidator rf;
        protected FileUpload FileUpload1;
        protected TextBox txt_name;
        protected Button Button1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
        protected void btn_upload_Click(object sender, EventArgs e)
        {
            string staffid = Request.QueryString["staffid"];
            if (!FileUpload1.HasFile)
            {
                Helper.Result(this, "请选择文件");
                return;  //非空验证
            }
            // Lower-casing makes the deny list match ".EXE" as well as ".exe".
            string ext = Path.GetExtension(FileUpload1.FileName).ToLower();
            if (ext == ".exe" || ext == ".bat" || ext == ".com" || ext == ".asp" || ext == ".aspx" || ext == ".js")
            {
                Helper.Result(this, "禁止上传此类型文件");
                return;
            }
            string created = UserHelper.GetUserName;
            string guid = Guid.NewGuid().ToString();//产生单个的Guid值

            int length = FileUpload1.PostedFile.ContentLength;
            string contentType = FileUpload1.PostedFile.ContentType;
            //文档名称title
            string docname = "";
            // GetFileName drops any client-side folder part and keeps only the bare name.
            string filename = Path.GetFileName(FileUpload1.PostedFile.FileName);
            // A blank title falls back to the original file name.
            if(txt_name.Text=="")
            {
                docname = filename;

            }
            else
            {
                docname = txt_name.Text;
            }
            string docno = "";
            // Stored without the dot and in the original case, so "Report.PDF" becomes "PDF".
            string fileExt = Path.GetExtension(FileUpload1.PostedFile.FileName).Replace(".", "");
            // Reads exactly ContentLength bytes, so the whole file sits in memory before the
            // insert.
            Byte[] history = new BinaryReader(FileUpload1.PostedFile.InputStream).ReadBytes(length);

            // Float division keeps the fraction; for example 1536 bytes gives 1.5.
            double docsize = length / 1024f;  //换算成KB

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand = new SqlCommand();

            myConnection.ConnectionString = Helper.GetCon();
            myCommand.Connection = myConnection;
            myCommand.CommandText = " insert into hr_docs(samaccount,history,filename,ext,length,contentType,size,doctype,docname,docno,isdelete,guid,staffid) values " +
                " (@samaccount,@history,@filename,@ext,@length,@contenttype,@size,@doctype,@docname,@docno,0,@guid,@staffid);  select SCOPE_IDENTITY()";
            SqlParameter psamaccount = new SqlParameter("@samaccount", SqlDbType.NVarChar, 200);
            psamaccount.Value = created;
            myCommand.Parameters.Add(psamaccount);
            //文档图片
            SqlParameter phistory = new SqlParameter("@history", SqlDbType.Image);
            phistory.Value = history;
            myCommand.Parameters.Add(phistory);
            //文档名称
            SqlParameter pfilename = new SqlParameter("@filename", SqlDbType.NVarChar, 200);
            pfilename.Value = filename;
            myCommand.Parameters.Add(pfilename);
            //文档后缀
            SqlParameter pext = new SqlParameter("@ext", SqlDbType.NVarChar, 200);
            pext.Value = fileExt;
            myCommand.Parameters.Add(pext);
            //文档length
            SqlParameter plength = new SqlParameter("@length", SqlDbType.Int);
            plength.Value = length;
            myCommand.Parameters.Add(plength);
            //文档contentType
            SqlParameter pcontenttype = new SqlParameter("@contentType", SqlDbType.NVarChar, 200);
            pcontenttype.Value = contentType;
            myCommand.Parameters.Add(pcontenttype);
            //文档size
            SqlParameter psize = new SqlParameter("@size", SqlDbType.Float);
            psize.Value = docsize;
            myCommand.Parameters.Add(psize);

            myCommand.Parameters.AddWithValue("@guid", guid);
            myCommand.Parameters.AddWithValue("@doctype", this.rbl_types.SelectedItem.Value);
            myCommand.Parameters.AddWithValue("@docname", docname);
            myCommand.Parameters.AddWithValue("@docno", docno);
            // staffid goes in as the raw query string and is not converted to a number here.
            myCommand.Parameters.AddWithValue("@staffid", staffid);


            try
            {
                myConnection.Open();
                //插入文档信息
                object id = myCommand.ExecuteScalar(); //执行此方法返回插入记
            }
            finally
            {
                // Closing in finally releases the connection even when the insert throws; in that
                // case the redirect below is never reached.
                myConnection.Close();
            }
            txt_name.Text = "";

            // JavaScriptStringEncode escapes the staffid for use inside the quoted script string;
            // the script reloads the parent window, not this page.
            this.Page.RegisterStartupScript("pop", "<script>parent.location.href='staff_staff_file.aspx?staffid=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["staffid"]) + "';</script>");
        }
    }
}
