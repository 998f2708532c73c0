/*
 * Lists course sessions from hr_courses_detail in a paged ListView, newest id first, with optional
 * filters on course name and date range. Bind builds the query from the text boxes each time it
 * runs, so the first load, the search button and paging all show results for the current filter
 * text.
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

    public class learning_detail_list : System.Web.UI.Page
    {
        protected TextBox txt_coursename;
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

            string sql = " select id,  courseno,coursename, coursetype, during, place, organize, teacher, datetime from hr_courses_detail " +
                    "    where  1=1 ";

            // Single quotes are doubled so the typed text stays inside the SQL string literal.
            if (txt_coursename.Text != "")
            {
                sql += " and coursename like '%" + txt_coursename.Text.Replace("'", "''") + "%' ";
            }
            if (txt_from.Text != "")
            {
                sql += " and  datetime>='" + txt_from.Text.Replace("'", "''") + "' ";
            }
            // The end date is inclusive: one day is added and compared with <, so an end date of
            // the 5th keeps sessions at any time on the 5th. Text that does not parse as a date is
            // ignored, while the start text is passed as typed.
            DateTime to;
            if (DateTime.TryParse(txt_to.Text, out to))
            {
                sql += " and  ( datetime<'" + to.AddDays(1).ToString("yyyy-MM-dd") + "' )";
            }
            sql += " order by id desc ";
            lv_lists.DataSource = DBHelper.Instance.ExeDataSet(sql);
            lv_lists.DataBind();
        }

        protected void lv_lists_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            // The pager must take the new start row before Bind binds again, or the ListView would
            // show the old page.
            this.DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            Bind();
        }
        protected void btn_search_Click(object sender, EventArgs e)
        {
            Bind();
        }
    }
}
