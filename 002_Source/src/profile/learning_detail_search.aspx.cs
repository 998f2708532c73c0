/*
 * Searches attendance records. It joins sessions to attending users through hr_learning_users and
 * to hr_profiles for department and names. Optional filters cover course name or number, person
 * display name and date range, and results are ordered newest session first. Bind builds the SQL
 * from the text boxes and runs on first load and on each search.
 */
namespace profile.profile
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    public class learning_detail_search : System.Web.UI.Page
    {
        protected TextBox txt_coursename;
        protected TextBox txt_name;
        protected TextBox txt_from;
        protected TextBox txt_to;
        protected Button btn_search;
        protected ListView lv_lists;
        protected DataPager DataPager1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Bind();
            }

        }

        public void Bind()
        {

            // The query has no WHERE clause. Each added condition starts with "and", so it extends
            // the last join's ON condition, and with inner joins this drops non-matching rows.
            string sql = @"
SELECT   hr_courses_detail.id, staffid,
courseno,coursename,during,teacher,datetime  , hr_profiles.dept,  username, displayname
  FROM  hr_courses_detail
  inner join hr_learning_users  on hr_courses_detail.id=hr_learning_users.lid
  inner join   hr_profiles on hr_learning_users.uid=hr_profiles.staffid
";

            if (txt_coursename.Text != "")
            {
                // Concatenating coursename and courseno lets one box match text in either column.
                sql += " and coursename+courseno like '%" + txt_coursename.Text.Trim().Replace("'", "''") + "%' ";
            }
            if (txt_name.Text != "")
            {
                // The name filter matches part of displayname, with surrounding spaces trimmed and
                // quotes doubled.
                sql += " and  displayname like '%" + txt_name.Text.Trim().Replace("'", "''") + "%' ";
            }
            if (txt_from.Text != "")
            {
                sql += " and  datetime>='" + txt_from.Text.Replace("'", "''") + "' ";
            }
            if (txt_to.Text != "")
            {
                // The end text is used as typed, with an inclusive <= comparison against datetime.
                sql += " and  datetime<='" + txt_to.Text.Replace("'", "''") + "'";
            }
            sql += " order by datetime desc  ";
            lv_lists.DataSource = DBHelper.Instance.ExeDataSet(sql);
            lv_lists.DataBind();

        }
        protected void btn_search_Click(object sender, EventArgs e)
        {
            Bind();
        }
    }
}
