/*
 * Shows how many profiles joined and how many left in each month of a chosen year. Page_Load fills
 * the year list on first load and calls Bind on every request, so the two DataSets hold that
 * year's join and leave dates before the markup calls GetJoininCount and GetLeaveCount during
 * binding. The count methods only filter those rows in memory and run no queries of their own.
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

    public class joinleave_treading : System.Web.UI.Page
    {
        protected TextBox txt_year;
        protected RadioButtonList rbl_years;

        /// <summary>
        /// These are replaced by Bind on every request, and the count methods read Tables[0], so
        /// Bind must run before any count is asked for.
        /// </summary>
        private DataSet joinDs = new DataSet();
        private DataSet leaveDs = new DataSet();
        private DataSet rateDs = new DataSet();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                ReportingHelper.InitYear(rbl_years);
                txt_year.Text = rbl_years.Text = DateTime.Now.Year + "";

            }
            // Bind also runs on postbacks, which is how a newly selected year takes effect while
            // the change handler stays empty.
            Bind();

        }

        protected void rbl_years_SelectedIndexChanged(object sender, EventArgs e)
        {

        }


        public void Bind()
        {
            txt_year.Text = rbl_years.Text;

            // Only the year matters here, because DATEDIFF(year, ...) = 0 keeps rows from that
            // calendar year.
            string dt = rbl_years.Text + "-1-1";

            joinDs = DBHelper.Instance.ExeDataSet(" select joinin from v_profile where DATEDIFF(year,joinin, '" + dt + "' )=0");
            leaveDs = DBHelper.Instance.ExeDataSet(" select leavedate from v_profile where DATEDIFF(year,leavedate, '" + dt + "' )=0");

        }

        public int GetJoininCount(object month)
        {

            // For year Y and month 3, dt is "Y-3-1" and nexttime is the first day of month 4, so
            // the filter counts join dates from the start of March up to, but not including, April
            // 1.
            string dt = rbl_years.Text + "-" + month + "-1";
            string nexttime;
            DateTime date = DateTime.Parse(dt);
            date = date.AddMonths(1);
            nexttime = date.ToString();
            DataTable dt_joinin = joinDs.Tables[0];
            DataView dv = new DataView(dt_joinin);
            dv.RowFilter = "  joinin>='" + dt + "' and joinin<'" + nexttime + "'";
            return dv.Count;
        }
        /// <summary>
        /// Works the same way as GetJoininCount, but over the leave-date rows.
        /// </summary>
        public int GetLeaveCount(object month)
        {

            string dt = rbl_years.Text + "-" + month + "-1";
            string nexttime;
            DateTime date = DateTime.Parse(dt);
            date = date.AddMonths(1);
            nexttime = date.ToString();
            DataTable dt_leave = leaveDs.Tables[0];
            DataView dv = new DataView(dt_leave);
            dv.RowFilter = "  leavedate>='" + dt + "' and leavedate<'" + nexttime + "'";
            return dv.Count;
        }

    }
}
