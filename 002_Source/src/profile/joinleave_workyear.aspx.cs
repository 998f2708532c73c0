/*
 * Prepares the filter form for a join/leave report by length of service. On first load it fills
 * the department checkboxes, with each department appearing once, sets the year range from last
 * year to this year, and sets up month lists that stay hidden. Afterwards view state keeps the
 * controls, and the time-type handler shows or hides the month lists.
 */
namespace profile.profile
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    public class joinleave_workyear : System.Web.UI.Page
    {
        protected RadioButtonList ddl_timetypes;
        protected PlaceHolder pl_year;
        protected DropDownList ddl_fromyear;
        protected DropDownList ddl_frommonth;
        protected DropDownList ddl_toyear;
        protected DropDownList ddl_tomonth;
        protected CheckBoxList cb_depts;
        protected CheckBoxList cb_workyear;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // Grouping by dept returns each department once, in ascending order, for the
                // checkbox list.
                string sql = " select dept from hr_profiles group  by  dept order  by dept asc ";
                DataSet ds = DBHelper.Instance.ExeDataSet(sql);
                cb_depts.DataSource = ds;
                cb_depts.DataBind();

                ReportingHelper.InitYear2(ddl_fromyear);
                // Setting Text selects the matching item, so the default range starts at the
                // previous year and ends at the current one.
                ddl_fromyear.Text = (DateTime.Now.Year - 1).ToString();

                ReportingHelper.InitYear2(ddl_toyear);
                ddl_toyear.Text = DateTime.Now.Year.ToString();

                ReportingHelper.InitMonth2(ddl_frommonth);
                ReportingHelper.InitMonth2(ddl_tomonth);
                // Only the end month gets a default, the current month; the start month keeps
                // whatever item the helper leaves selected.
                ddl_tomonth.Text = DateTime.Now.Month.ToString();
                ddl_frommonth.Visible = false;
                ddl_tomonth.Visible = false;
            }

        }

        protected void ddl_timetypes_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Any value other than "year" shows the month lists, which changes the range from
            // whole years to year and month.
            if (ddl_timetypes.SelectedItem.Value == "year")
            {
                ddl_frommonth.Visible = false;
                ddl_tomonth.Visible = false;
            }
            else
            {
                ddl_frommonth.Visible = true;
                ddl_tomonth.Visible = true;
            }

        }
    }
}
