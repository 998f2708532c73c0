/*
 * Builds a headcount summary: the current total, joins and leaves in the current year, and
 * breakdowns by department and by study. It also counts joins and leaves for the current month and
 * each of the three months before it. Page_Load writes the month names into the lbl_name labels
 * and calls Bind once, on the first request. Bind sends one batch of thirteen statements through
 * Helper.GetCache and reads the result tables by position, so the statement order and the table
 * indexes must change together.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace profile.profile
{
    public class reporting_intro : System.Web.UI.Page
    {
        protected Label lbl_total;
        protected Label lbl_joinin;
        protected Label lbl_leave;
        protected Label lbl_name3;
        protected Label lbl_name2;
        protected Label lbl_name1;
        protected Label lbl_name0;
        protected Label lbl_joinin3;
        protected Label lbl_joinin2;
        protected Label lbl_joinin1;
        protected Label lbl_joinin0;
        protected Label lbl_leave3;
        protected Label lbl_leave2;
        protected Label lbl_leave1;
        protected Label lbl_leave0;
        protected GridView dl_people;
        protected GridView ddl_study;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The labels start from the first of the month, and label n names the month n
                // months back, matching lbl_joinin n and lbl_leave n.
                string now = DateTime.Now.ToString("yyyy-MM-01");
                lbl_name0.Text = DateTime.Parse(now).ToString("yyyy年MM月");
                lbl_name1.Text = DateTime.Parse(now).AddMonths(-1).ToString("yyyy年MM月");
                lbl_name2.Text = DateTime.Parse(now).AddMonths(-2).ToString("yyyy年MM月");
                lbl_name3.Text = DateTime.Parse(now).AddMonths(-3).ToString("yyyy年MM月");

                  Bind();
            }
        }
        public void Bind()
        {
            string strSQL = " select count(*) c from v_profile where  status='在职' ; ";
            // A year DATEDIFF of 0 means the same calendar year as today. Table 1 feeds lbl_leave
            // and table 2 feeds lbl_joinin.
            strSQL += " select count(*) c from v_profile where  status='离职' and DATEDIFF(year,getdate(),leavedate)=0 ; ";
            strSQL += "  select count(*) c from v_profile where  status='在职' and DATEDIFF(year,getdate(),joinin)=0 ;";

            // Tables 3 and 4 group current staff by department and by study, largest group first,
            // for the two grids.
            strSQL += " select dept as name, count(*) c from v_profile where  status='在职' group by dept order by count(*) desc";
            strSQL += " select study as name, count(*) c from v_profile where  status='在职' group by study order by count(*) desc";

            //入职人数
            strSQL += " select COUNT(*) from hr_profiles where status='在职' and DATEDIFF(month,joinin,getdate())=0 ; ";
            // The join counts fill tables 5 to 8, for 0 to 3 months back. A month DATEDIFF
            // compares calendar months only, ignoring the day.
            strSQL += " select COUNT(*) from hr_profiles where status='在职' and DATEDIFF(month,joinin,getdate())=1 ; ";
            strSQL += " select COUNT(*) from hr_profiles where status='在职' and DATEDIFF(month,joinin,getdate())=2 ; ";
            strSQL += " select COUNT(*) from hr_profiles where status='在职' and DATEDIFF(month,joinin,getdate())=3 ; ";

            //离职人数
            strSQL += " select COUNT(*) from hr_profiles where status='离职' and DATEDIFF(month,leavedate,getdate())=0 ; ";
            // The leave counts fill tables 9 to 12 in the same month order.
            strSQL += " select COUNT(*) from hr_profiles where status='离职' and DATEDIFF(month,leavedate,getdate())=1 ; ";
            strSQL += " select COUNT(*) from hr_profiles where status='离职' and DATEDIFF(month,leavedate,getdate())=2 ; ";
            strSQL += " select COUNT(*) from hr_profiles where status='离职' and DATEDIFF(month,leavedate,getdate())=3 ; ";



            // The key is a fixed string, so it does not change with the month or the day.
            string key = "profile_fenxi";

            DataSet ds = Helper.GetCache(key, strSQL) as DataSet;

            // Each count query returns a single row and column, which is read by index.
            lbl_total.Text = ds.Tables[0].Rows[0][0].ToString();
            lbl_joinin.Text = ds.Tables[2].Rows[0][0].ToString();
            lbl_leave.Text = ds.Tables[1].Rows[0][0].ToString();

            dl_people.DataSource = ds.Tables[3];
            dl_people.DataBind();

            ddl_study.DataSource = ds.Tables[4];
            ddl_study.DataBind();

            lbl_joinin3.Text = ds.Tables[8].Rows[0][0].ToString();
            lbl_joinin2.Text = ds.Tables[7].Rows[0][0].ToString();
            lbl_joinin1.Text = ds.Tables[6].Rows[0][0].ToString();
            lbl_joinin0.Text = ds.Tables[5].Rows[0][0].ToString();

            lbl_leave3.Text = ds.Tables[12].Rows[0][0].ToString();
            lbl_leave2.Text = ds.Tables[11].Rows[0][0].ToString();
            lbl_leave1.Text = ds.Tables[10].Rows[0][0].ToString();
            lbl_leave0.Text = ds.Tables[9].Rows[0][0].ToString();
        }
    }
}
