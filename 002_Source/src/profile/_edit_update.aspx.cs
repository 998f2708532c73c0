/*
 * Add and edit form for the history records of one staff member, stored in hr_6. The types query
 * value chooses the field captions and is saved with each new record. On the first request, an id
 * query value switches the page to update mode and fills the fields from that row; without an id,
 * only the add button is shown. Both button handlers store empty dates as NULL, save up to two
 * uploaded files through AppHelper.SaveFile, call the HistoryHelper reset that matches the type,
 * and then send the parent window to the staff history page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.IO;
using System.Data;

namespace profile.profile
{
    public partial class hr_1_edu : System.Web.UI.Page
    {
        /// <summary>
        /// Read from the query string on every request, including postbacks, so the click handlers
        /// can use it later. It is null when types is missing.
        /// </summary>
        string _types = "";

        /// <summary>
        /// A missing id query value leaves this null, and Page_Load treats null as add mode.
        /// </summary>
        public string id = "0";

        protected void Page_Load(object sender, EventArgs e)
        {
            _types = Request.QueryString["types"];
            
            id = Request.QueryString["id"];

            // Runs on every request. A types value that matches none of the six cases leaves the
            // captions exactly as the markup declares them.
            switch (_types)//bind label
            {
                case "edu":
                    lbl_school.Text = "所在学校";
                    lbl_company.Text = "院系";
                    lbl_degree.Text = "班级";
                    lbl_majorin.Text = "专业";
                    break;
                case "works":
                    lbl_school.Text = "所在公司";
                    lbl_company.Text = "部门";
                    lbl_degree.Text = "上级领导";
                    lbl_majorin.Text = "职务";
                    break;
                case "tech":
                    // Only this type also renames the caption of the first date field.
                    lbl_from1text.Text = "获得日期";
                    lbl_school.Text = "技术职称";
                    lbl_company.Text = "职称类型";
                    lbl_degree.Text = "专业方向";
                    lbl_majorin.Text = "证书等级";
                    break;
                case "promote":
                    lbl_school.Text = "原部门";
                    lbl_company.Text = "新部门";
                    lbl_degree.Text = "原职务";
                    lbl_majorin.Text = "新职务";

                    break;
                case "jc":
                    lbl_school.Text = "奖惩原因";
                    lbl_company.Text = "奖惩类别";
                    lbl_degree.Text = "其他";
                    lbl_majorin.Text = "奖惩金额";
                    break;
                case "other":
                    lbl_school.Text = "体检结果";
                    lbl_company.Text = "体检医院";
                    lbl_degree.Text = "其他";
                    lbl_majorin.Text = "体检说明";
                    break;

            }


            // The row is loaded only on the first request, so values the user typed before a
            // postback are not overwritten with database values.
            if (!this.Page.IsPostBack)
            {
                
                if (id == null)
                {
                    btn_add.Visible = true;
                    btn_update.Visible = false;
                }
                else
                {
                    btn_add.Visible = false;
                    btn_update.Visible = true;
                    // The id must parse as an integer; otherwise int.Parse throws before any query
                    // is sent.
                    DataSet ds = DBHelper.Instance.ExeDataSet(" select * from hr_6 where id=" + int.Parse(id));
                    // When no row matches, a message is passed to Helper.Result, and the return
                    // leaves the fields empty.
                    if (ds.Tables[0].Rows.Count == 0)
                    {
                        Helper.Result(this, "记录不存在");
                        return;
                    }
                    DataRow dr = ds.Tables[0].Rows[0];
                    // A NULL column turns into an empty string through ToString and leaves the box
                    // blank. Other values are reformatted, so a stored 2018-03-05 00:00:00 shows
                    // as 2018-03-05.
                    if (dr["from1"].ToString() != "")
                    {
                        from1.Text = DateTime.Parse(dr["from1"].ToString()).ToString("yyyy-MM-dd");
                    }
                    if (dr["to1"].ToString() != "")
                    {
                        to1.Text = DateTime.Parse(dr["to1"].ToString()).ToString("yyyy-MM-dd");
                    }
                    school.Text = dr["school"].ToString();
                    company.Text = dr["company"].ToString();
                    degree.Text = dr["degree"].ToString();
                    majorin.Text = dr["majorin"].ToString();
                    note.Text = dr["note"].ToString();
                }

            }
        }
        /// <summary>
        /// Inserts a new hr_6 row tied to the staffid query value. Files are saved before the
        /// insert, so their stored path and their original name go into the same statement; a slot
        /// with no upload stores empty strings in both columns.
        /// </summary>
        protected void btn_add_Click(object sender,EventArgs e)
        {
            var staffid = Request.QueryString["staffid"];
            var f1text = from1.Text;
            var t1text = to1.Text;
            var attach1nameonly = "";
            var attach2nameonly = "";
            var attach1path = "";
            var attach2path = "";
            if (f1.HasFile)
            {
                // A browser may send the full client path, and GetFileName keeps only the last
                // segment, so C:\docs\cv.pdf becomes cv.pdf.
                attach1nameonly = System.IO.Path.GetFileName(f1.PostedFile.FileName);//获取文件名称
                attach1path = AppHelper.SaveFile(f1);
            }
            if (f2.HasFile)
            {
                attach2nameonly = System.IO.Path.GetFileName(f2.PostedFile.FileName);//获取文件名称
                attach2path = AppHelper.SaveFile(f2);
            }
            string sql = " insert into hr_6(staffid, from1, to1, school,majorin,note,attach1,attach2, filename1,filename2, types,company,degree) values (@staffid, @from1, @to1, @school,@majorin,@note,@attach1,@attach2, @filename1,@filename2,  @types,@company,@degree)";
            // The parameter is typed as Date so an empty box can be stored as NULL. Any other text
            // is passed on unchanged and must be a date the provider can convert.
            System.Data.SqlClient.SqlParameter pfrom1 = new System.Data.SqlClient.SqlParameter("@from1", System.Data.SqlDbType.Date);
            if (f1text == "")
            {
                pfrom1.Value = DBNull.Value;
            }
            else
            {
                pfrom1.Value = f1text;
            }
            System.Data.SqlClient.SqlParameter pto1 = new System.Data.SqlClient.SqlParameter("@to1", System.Data.SqlDbType.Date);
            if (t1text == "")
            {
                pto1.Value = DBNull.Value;
            }
            else
            {
                pto1.Value = t1text;
            }
            // SqlClient binds parameters by name, so their order in this array does not have to
            // follow the column list.
            System.Data.SqlClient.SqlParameter[] parameters = {
                pfrom1,
             pto1,
            new System.Data.SqlClient.SqlParameter("@staffid", staffid),
              new System.Data.SqlClient.SqlParameter("@school", school.Text),
             new System.Data.SqlClient.SqlParameter("@company", company.Text),
            new System.Data.SqlClient.SqlParameter("@degree", degree.Text),
              new System.Data.SqlClient.SqlParameter("@majorin", majorin.Text),
                new System.Data.SqlClient.SqlParameter("@note", note.Text),
               new System.Data.SqlClient.SqlParameter("@attach1", attach1path),
                  new System.Data.SqlClient.SqlParameter("@attach2", attach2path),
               new System.Data.SqlClient.SqlParameter("@filename1", attach1nameonly),
                 new System.Data.SqlClient.SqlParameter("@filename2", attach2nameonly),
                 new System.Data.SqlClient.SqlParameter("@types",_types)};
            // Runs before the type reset below, so the reset is called only after the insert has
            // finished.
            DBHelper.Instance.ExeNonquery(sql,parameters);

            
                // A types value outside these six cases skips the reset entirely.
                switch (_types)
                {
                    case "edu":
                        HistoryHelper.ResetEdu(staffid);
                        break;
                    case "works":
                        HistoryHelper.ResetWorks(staffid);
                        break;
                    case "tech":
                        HistoryHelper.ResetTech(staffid);
                        break;
                    case "promote":
                        HistoryHelper.ResetPromote(staffid);
                        break;
                    case "jc":
                        HistoryHelper.ResetJc(staffid);
                        break;
                    case "other":
                        HistoryHelper.ResetOther(staffid);
                        break;

                }
                // The staffid is encoded as a JavaScript string because it sits inside a quoted
                // script literal. The redirect targets the parent window, not this page.
                this.Page.RegisterStartupScript("pop", "<script>parent.location.href='staff_staff_history.aspx?staffid=" + HttpUtility.JavaScriptStringEncode(staffid) + "';</script>");
           

        }
        /// <summary>
        /// Updates the dates and text columns of the row named by the id query value. Existing
        /// attachments stay as they are unless a new file is uploaded into their slot.
        /// </summary>
        protected void btn_update_Click(object sender, EventArgs e)
        {
            var staffid = Request.QueryString["staffid"];
            var f1text = from1.Text;
            var t1text = to1.Text;
            // The types column is not in the SET list, so editing never changes which kind of
            // record a row is.
            var sql = " update  hr_6  set from1=@from1, to1=@to1, school=@school,majorin=@majorin,note=@note,company=@company,degree=@degree where id=@id";

            System.Data.SqlClient.SqlParameter pfrom1 = new System.Data.SqlClient.SqlParameter("@from1", System.Data.SqlDbType.Date);
            if (f1text == "")
            {
                pfrom1.Value = DBNull.Value;
            }
            else
            {
                pfrom1.Value = f1text;
            }
            System.Data.SqlClient.SqlParameter pto1 = new System.Data.SqlClient.SqlParameter("@to1", System.Data.SqlDbType.Date);
            if (t1text == "")
            {
                pto1.Value = DBNull.Value;
            }
            else
            {
                pto1.Value = t1text;
            }
            System.Data.SqlClient.SqlParameter[] parameters = {
              pfrom1,
             pto1,
              new System.Data.SqlClient.SqlParameter("@school", school.Text),
              new System.Data.SqlClient.SqlParameter("@company", company.Text),
               new System.Data.SqlClient.SqlParameter("@degree", degree.Text),
              new System.Data.SqlClient.SqlParameter("@majorin", majorin.Text),
                 new System.Data.SqlClient.SqlParameter("@note", note.Text),
                    new System.Data.SqlClient.SqlParameter("@types", _types),
                    new System.Data.SqlClient.SqlParameter("@id", id)};
            // The text update is written before any file is saved, so a failure while saving an
            // attachment still leaves the field changes stored.
            DBHelper.Instance.ExeNonquery(sql, parameters);
            var attach1path = "";
            var attach2path = "";
            var attach1nameonly = "";
            var attach2nameonly = "";
            //获取文件名称
           
             if (f1.HasFile)
            {
                attach1nameonly = System.IO.Path.GetFileName(f1.PostedFile.FileName);
                attach1path = AppHelper.SaveFile(f1);
                // Each slot gets its own update, so uploading only the second file keeps the first
                // file's stored path and name.
                DBHelper.Instance.ExeNonquery(" update hr_6 set filename1=@filename1, attach1=@attach1 where id=@id", new System.Data.SqlClient.SqlParameter[] {
                    new System.Data.SqlClient.SqlParameter("@filename1", attach1nameonly),
                    new System.Data.SqlClient.SqlParameter("@attach1", attach1path),
                    new System.Data.SqlClient.SqlParameter("@id", id)});
            }
            if (f2.HasFile)
            {
                attach2nameonly = System.IO.Path.GetFileName(f2.PostedFile.FileName);
                attach2path = AppHelper.SaveFile(f2);
                DBHelper.Instance.ExeNonquery(" update hr_6 set filename2=@filename2, attach2=@attach2 where id=@id", new System.Data.SqlClient.SqlParameter[] {
                    new System.Data.SqlClient.SqlParameter("@filename2", attach2nameonly),
                    new System.Data.SqlClient.SqlParameter("@attach2", attach2path),
                    new System.Data.SqlClient.SqlParameter("@id", id)});
            }
               
                  
                
        
           

                // This is the same per-type reset as after an insert. It uses the staffid from the
                // query string, not a value read from the row.
                switch (_types)
                {
                    case "edu":
                        HistoryHelper.ResetEdu(staffid);
                        break;
                    case "works":
                        HistoryHelper.ResetWorks(staffid);
                        break;
                    case "tech":
                        HistoryHelper.ResetTech(staffid);
                        break;
                    case "promote":
                        HistoryHelper.ResetPromote(staffid);
                        break;
                    case "jc":
                        HistoryHelper.ResetJc(staffid);
                        break;
                    case "other":
                        HistoryHelper.ResetOther(staffid);
                        break;

                }
                this.Page.RegisterStartupScript("pop", "<script>parent.location.href='staff_staff_history.aspx?staffid=" + HttpUtility.JavaScriptStringEncode(staffid) + "';</script>");
            
        }
    }
}
