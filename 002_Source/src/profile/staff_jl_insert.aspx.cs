/*
 * Uploads up to two resume files and records each in hr_jl_database. For each chosen file, Upload
 * checks the extension, stores the bytes and metadata in hr_docs with a fresh guid through a
 * parameterised insert and returns the new row id; btn_upload_Click then inserts a resume row
 * pointing at that id with the note, file name, source and operator name. The chosen source is
 * kept in Session["lj"] and preselected on the next load.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace profile.profile
{
    public partial class jl_insert : System.Web.UI.Page
    {
        public string opname = "";
        protected void Page_Load(object sender, EventArgs e)
        {
            // opname is read on every request, postbacks included, since both the resume rows and
            // hr_docs use it.
            opname = UserHelper.GetUserName;
            if (!this.Page.IsPostBack)
            {
                txt_opname.Text = opname;

                ddl_jlsource.DataSource = Hrconfighelper.GetHrConfigByType("jianlisource");
                ddl_jlsource.DataTextField = "name";
                ddl_jlsource.DataBind();

                // Restores the source picked on the previous upload in this session.
                if (Session["lj"] != null)
                {
                    ddl_jlsource.Text = Session["lj"] + "";
                }

            }
        }

        protected void btn_upload_Click(object sender, EventArgs e)
        {
            string jlsource = ddl_jlsource.SelectedItem.Value;
            if (fu1.HasFile)
            {
                string filename1 = System.IO.Path.GetFileName(fu1.PostedFile.FileName);
                string docid1 = Upload(fu1);
                // An empty id means Upload already showed its own message; the handler stops
                // before any resume row is written.
                if (docid1 == "") return;
                // docid1 is the numeric identity as text, such as 42, so it goes in unquoted; text
                // values pass through SqlText.
                string sql1 = "insert into hr_jl_database (adddate,opusername,docid,note,filename,jianlisource) values (getdate(),'" + SqlText(opname) + "'," + docid1 + ",'" + SqlText(txt_filename1.Text) + "','" + SqlText(filename1) + "','" + SqlText(ddl_jlsource.SelectedItem.Text) + "');";
                DBHelper.Instance.ExeNonquery(sql1);
            }

            if (fu2.HasFile)
            {
                string filename2 = System.IO.Path.GetFileName(fu2.PostedFile.FileName);
                string docid2 = Upload(fu2);
                // A rejected second file stops here too, but rows for the first file are already
                // written.
                if (docid2 == "") return;
                string sql2 = "insert into hr_jl_database (adddate,opusername,docid,note,filename,jianlisource) values (getdate(),'" + SqlText(opname) + "'," + docid2 + ",'" + SqlText(txt_filename2.Text) + "','" + SqlText(filename2) + "','" + SqlText(ddl_jlsource.SelectedItem.Text) + "');";
                DBHelper.Instance.ExeNonquery(sql2);
            }


            // The display text is remembered and is assigned back to ddl_jlsource.Text on the next
            // load.
            Session["lj"] = ddl_jlsource.SelectedItem.Text;

            Helper.Result(this, "添加成功", "staff_jl_insert.aspx");
        }

        private static string SqlText(string value)
        {
            // Null becomes empty and single quotes are doubled, so O'Neil is written as O''Neil in
            // the literal and stored as O'Neil.
            return (value ?? "").Replace("'", "''");
        }


        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FileUpload1"></param>
        /// <returns></returns>
        public string Upload(FileUpload FileUpload1)
        {

            if (!FileUpload1.HasFile)
            {
                Helper.Result(this, "请选择文件"); return "";

            }
            // The extension is lowercased first, so .EXE and .Exe are blocked like .exe.
            String ext = System.IO.Path.GetExtension(FileUpload1.FileName).ToLower();
            if (ext.Equals(".exe") || ext.Equals(".bat") || ext.Equals(".com")
                || ext.Equals(".asp") || ext.Equals(".aspx") || ext.Equals(".js"))
            {
                Helper.Result(this, "禁止上传此类型文件"); return "";

            }

            // A new guid per document; Binn.ashx serves the file only when a request carries this
            // value with the id.
            string guid = Guid.NewGuid().ToString();
            int length = FileUpload1.PostedFile.ContentLength;
            string contentType = FileUpload1.PostedFile.ContentType;
            string filename = System.IO.Path.GetFileName(FileUpload1.PostedFile.FileName);
            string fileExt = System.IO.Path.GetExtension(FileUpload1.PostedFile.FileName).Replace(".", "");
            Byte[] MyHistory = new System.IO.BinaryReader(FileUpload1.PostedFile.InputStream).ReadBytes(length);
            // Size is stored in kilobytes: 2048 bytes give 2.0.
            float dbsize = length / 1024.0f;
            SqlConnection con = new SqlConnection(Helper.GetCon());
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = con;
            // SCOPE_IDENTITY in the same batch returns the id generated by this insert, which
            // ExecuteScalar hands back.
            cmd.CommandText = @" 
insert into hr_docs(samaccount
,history
,filename
,ext
,length
,contentType
,size
,doctype,
docname,
docno,
isdelete,
guid)
values
(@samaccount
,@history
,@filename
,@ext
,@length
,@contenttype
,@size,
@doctype,
@docname,
@docno,
0,
@guid);  select SCOPE_IDENTITY()";
            SqlParameter samaccount1 = new SqlParameter("@samaccount", SqlDbType.NVarChar, 200);
            samaccount1.Value = opname;
            cmd.Parameters.Add(samaccount1);
            SqlParameter history = new SqlParameter("@history", SqlDbType.Image);
            history.Value = MyHistory;
            cmd.Parameters.Add(history);
            SqlParameter filename1 = new SqlParameter("@filename", SqlDbType.NVarChar, 200);
            filename1.Value = filename;
            cmd.Parameters.Add(filename1);
            SqlParameter ext1 = new SqlParameter("@ext", SqlDbType.NVarChar, 200);
            ext1.Value = fileExt;
            cmd.Parameters.Add(ext1);
            SqlParameter length1 = new SqlParameter("@length", SqlDbType.Int);
            length1.Value = length;
            cmd.Parameters.Add(length1);
            SqlParameter contenttype = new SqlParameter("@contentType", SqlDbType.NVarChar, 200);
            contenttype.Value = contentType;
            cmd.Parameters.Add(contenttype);
            SqlParameter size = new SqlParameter("@size", SqlDbType.Float);
            size.Value = dbsize;
            cmd.Parameters.Add(size);
            //添加附件对文档分类的支持
            cmd.Parameters.AddWithValue("@guid", guid);
            cmd.Parameters.AddWithValue("@doctype", "");
            cmd.Parameters.AddWithValue("@docname", filename);
            cmd.Parameters.AddWithValue("@docno", "");
            string id;
            try
            {
                con.Open();
                // Appending an empty string turns the scalar into text, so a null result gives an
                // empty id.
                id = cmd.ExecuteScalar() + "";
            }
            finally
            {
                // The connection is closed even when the insert throws; the exception still
                // reaches the caller.
                con.Close();
            }
            return id;

        }

    }
}
