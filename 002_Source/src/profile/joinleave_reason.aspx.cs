/*
 * Prepares a report's filter form on first load: distinct departments, year and month range
 * dropdowns with month pickers hidden, and two reason checkbox lists read from a text file. The
 * time type handler shows the month pickers for any value other than year.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace profile.profile
{
    public partial class joinleave_reason : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                string deptsql = @" select dept from hr_profiles group  by  dept order  by dept asc ";
                var ds = DBHelper.Instance.ExeDataSet(deptsql);
                cb_depts.DataSource = ds;
                cb_depts.DataBind();
                ReportingHelper.InitYear2(ddl_fromyear);
                ddl_fromyear.Text = (DateTime.Now.Year - 1).ToString();
                ReportingHelper.InitYear2(ddl_toyear);
                ddl_toyear.Text = (DateTime.Now.Year).ToString();
                ReportingHelper.InitMonth2(ddl_frommonth);
                ReportingHelper.InitMonth2(ddl_tomonth);
                ddl_tomonth.Text = (DateTime.Now.Month).ToString();

                ddl_frommonth.Visible = false;
                ddl_tomonth.Visible = false;

                string[] reasons = File.ReadAllLines(Server.MapPath("~/app_data/leave_reason.txt"));

                // The file needs at least two lines: the first, split on single spaces, feeds
                // cb_zd and the second cb_bd; two spaces in a row produce an empty item.
                var zd = reasons[0].Split(' ');
                var bd = reasons[1].Split(' ');
                cb_zd.DataSource = zd;
                cb_zd.DataBind();

                cb_bd.DataSource = bd;
                cb_bd.DataBind();
            }

        }

        protected void ddl_timetypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any value other than year reveals the month dropdowns again.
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
