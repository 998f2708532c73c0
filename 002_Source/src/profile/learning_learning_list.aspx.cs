/*
 * Lists courses from hr_courses that are not marked deleted, in a paged ListView, newest id first,
 * with filters on name, audience (faceto) and course type. The first binding happens at PreRender.
 * After that, the search button, either dropdown change and paging each call Bind, which rebuilds
 * the query from the current filter values.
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

    public class learning_learning_list : System.Web.UI.Page
    {
        protected TextBox txt_coursename;
        protected DropDownList ddl_faceto;
        protected DropDownList ddl_coursetype;
        protected Button btn_search;
        protected ListView lv_lists;
        protected DataPager DataPager1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// The first binding runs at PreRender, after Load and control events; postbacks bind only
        /// through the event handlers.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Bind();
            }
        }


        public void Bind()
        {

            string sql = " select * from  hr_courses " +
                    "    where isdelete=0 ";

            if (txt_coursename.Text != "")
            {
                // The name is placed inline with quotes doubled, while the two dropdown values go
                // in as SQL parameters.
                sql += " and coursename like '%" + txt_coursename.Text.Replace("'", "''") + "%' ";
            }
            if (ddl_faceto.Text != "")
            {
                // The '%' + @faceto + '%' pattern matches courses whose faceto contains the
                // selected text.
                sql += " and faceto like '%'+@faceto+'%' ";
            }
            if (ddl_coursetype.Text != "")
            {
                sql += " and  coursetype=@coursetype ";
            }
            sql += " order by id desc ";
            // Both parameters are always supplied, whichever of them the SQL text actually refers
            // to.
            lv_lists.DataSource = DBHelper.Instance.ExeDataSet(sql, new System.Data.SqlClient.SqlParameter[] {
                new System.Data.SqlClient.SqlParameter("@faceto", ddl_faceto.Text),
                new System.Data.SqlClient.SqlParameter("@coursetype", ddl_coursetype.Text)});
            lv_lists.DataBind();
        }

        protected void lv_lists_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            // The new page position is set before Bind, so the rebound data shows the requested
            // page.
            this.DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            Bind();
        }

        protected void lv_lists_ItemDataBound(object sender, ListViewItemEventArgs e)
        {

        }

        protected void lv_lists_ItemCommand(object sender, ListViewCommandEventArgs e)
        {

        }
        protected void btn_search_Click(object sender, EventArgs e)
        {
            Bind();
        }

        /// <summary>
        /// Changing either dropdown runs the search straight away, with no need to press the
        /// button.
        /// </summary>
        protected void ddl_coursetype_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }
        protected void ddl_faceto_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }
    }
}
