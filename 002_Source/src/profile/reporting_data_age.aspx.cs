/*
 * Counts current staff by age and by years of service for a report. Bind loads one column of ages
 * and one of work ages for rows whose status is '在职'. The two count methods filter those in-memory
 * tables, so Bind must run before either is called.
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
    public class reporting_data_age : System.Web.UI.Page
    {
        public DataSet ageDs = new DataSet();
        public DataSet workageDs = new DataSet();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                Bind();
            }
        }

        public void Bind()
        {
            string strSQL = "";
            //年龄
            strSQL = " select  DATEDIFF(year,birthday,getdate()) as age    from v_profile   where status='在职' ";
            ageDs = DBHelper.Instance.ExeDataSet(strSQL);

            //工龄
            strSQL = " select  DATEDIFF(year,joinin,getdate()) as workage    from v_profile   where  status='在职'  ";
            workageDs = DBHelper.Instance.ExeDataSet(strSQL);
        }

        public int GetAgeCount(object age1, object age2)
        {
            DataView dv = new DataView(ageDs.Tables[0]);
            // Both bounds are inclusive; for example, (20, 29) counts ages 20 through 29.
            dv.RowFilter = "  age>='" + age1 + "' and age<='" + age2 + "' ";

            return dv.Count;
        }

        public int GetWorkAgeCount(object age)
        {
            int age_ = int.Parse(age.ToString());
            DataView dv = new DataView(workageDs.Tables[0]);
            // A value below 10 counts that exact work age, and 10 counts work ages of 10 and over.
            if(age_<10)
            {
                dv.RowFilter = "  workage='"+age_+"' ";
            }
            if (age_ == 10)
            {
                dv.RowFilter = "  workage>=10 ";
            }
            return dv.Count;
        }
        
    }
}
