/*
 * Staff roster search page over the v_profile view. On the first load it stores the user's
 * available departments in ViewState and fills the position and study lists from HR configuration.
 * It then calls Bind for the paged, filtered list with headcounts by prop value, and GetBirthday
 * and HeTong for this month's counts. Search, the list-change handlers and paging rebuild the SQL
 * from the current form fields each time. Export builds a similar query with Chinese column
 * aliases, writes it to an .xlsx file under ../temp and redirects the browser to that file.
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
using System.DirectoryServices;

namespace profile.profile
{
    public class staff_list : System.Web.UI.Page
    {
        protected TextBox txt_dept_name;
        protected TextBox txt_dept_key;
        protected TextBox txt_displayname;
        protected DropDownList ddl_study;
        protected DropDownList ddl_position;
        protected DropDownList ddl_sex;
        protected DropDownList ddl_status;
        protected TextBox txt_joinin1;
        protected TextBox txt_joinin2;
        protected TextBox txt_leavedate1;
        protected TextBox txt_leavedate2;
        protected TextBox txt_htend1;
        protected TextBox txt_htend2;
        protected Button search;
        protected Button export;
        protected Literal lt_total;
        protected Literal lt_shengri;
        protected Literal lt_hetongdaoqi;
        protected Literal lt_quanzhi;
        protected Literal lt_shiyong;
        protected Literal lt_shixi;
        protected ListView lv_lists;
        protected DataPager DataPager1;

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!this.Page.IsPostBack)
            {
                // The value is only stored here; none of the methods below read it back.
                this.ViewState["mydeptid"] = ProfileHelper.GetAvaliableDept(UserHelper.GetUserId);
                this.ddl_position.DataSource = Hrconfighelper.GetHrConfigByType("position");
                this.ddl_position.DataTextField = "name";
                this.ddl_position.DataBind();

                this.ddl_study.DataSource = Hrconfighelper.GetHrConfigByType("study");
                this.ddl_study.DataTextField = "name";
                this.ddl_study.DataBind();


                this.Bind();
                this.GetBirthday();
                this.HeTong();
            }

        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its quoted SQL literal; for example O'Neil
        /// becomes O''Neil, and null becomes an empty string.
        /// </summary>
        private static string SafeSql(string value)
        {
            if (value == null)
                return "";
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on ';' or ',' and keeps only tokens that parse as integers, each followed by a
        /// comma; for example "3; 7,x" gives "3,7,". Callers append " -1", giving "in (3,7, -1)",
        /// or "in ( -1)" when nothing parses, so the IN list is never empty.
        /// </summary>
        private static string DeptKeys(string keys)
        {
            string ids = "";
            foreach (string key in keys.Split(';', ','))
            {
                int id;
                if (int.TryParse(key.Trim(), out id))
                {
                    ids += id + ",";
                }
            }
            return ids;
        }

        /// <summary>
        /// Returns all hr_dept rows through Helper.GetCache under the key "portal_pages", or null
        /// when that call gives back no DataSet.
        /// </summary>
        public DataTable GenTree()
        {
            string strSql = " select * from hr_dept order by id asc     ";

            DataSet data = Helper.GetCache("portal_pages", strSql) as DataSet;
            if (data != null)
            {
                return data.Tables[0];
            }
            return null;
        }

        public void Bind()
        {
            // "where 1=1" lets every filter below be appended as " and ..." without tracking
            // whether it is the first condition.
            string strSql = " select position, staffid, staffcode, enname,displayname, sex,fulldeptname,title,tel,study,joinin , prop, status,rank,birthday from v_profile  where 1=1  ";



            if (this.txt_displayname.Text != "")
            {
                strSql += " and  displayname  like '" + SafeSql(this.txt_displayname.Text) + "%' ";
            }


            // Item 0 of each dropdown counts as "no filter".
            if (ddl_position.SelectedIndex != 0 )
            {

                strSql += " and  position='" + SafeSql(ddl_position.SelectedItem.Value) + "'";
            }

            if (ddl_study.SelectedIndex != 0 )
            {
                strSql += " and  study='" + SafeSql(ddl_study.SelectedItem.Value) + "'";
            }

            if (ddl_status.SelectedIndex != 0 )
            {
                strSql += " and  status='" + SafeSql(ddl_status.SelectedItem.Value) + "'";
            }

            if (ddl_sex.SelectedIndex != 0)
            {
                strSql += " and  sex='" + SafeSql(ddl_sex.SelectedItem.Value) + "'";
            }


            // Date bounds are sent as text literals and are inclusive at both ends; the "from" and
            // "to" boxes work independently.
            if (txt_joinin1.Text != "")
            {
                strSql += " and  joinin>='" + SafeSql(txt_joinin1.Text) + "' ";
            }
            if (txt_joinin2.Text != "")
            {
                strSql += " and  ( joinin<='" + SafeSql(txt_joinin2.Text) + "' )";
            }

            if (txt_leavedate1.Text != "")
            {
                strSql += " and  leavedate>='" + SafeSql(txt_leavedate1.Text) + "' ";
            }
            if (txt_leavedate2.Text != "")
            {
                strSql += " and  ( leavedate<='" + SafeSql(txt_leavedate2.Text) + "' )";
            }

            if (txt_htend1.Text != "")
            {
                strSql += " and  htend>='" + SafeSql(txt_htend1.Text) + "' ";
            }
            if (txt_htend2.Text != "")
            {
                strSql += " and  ( htend<='" + SafeSql(txt_htend2.Text) + "' )";
            }

            // A key of "0" means no department was picked, so the user's own department filter
            // applies instead.
            if (this.txt_dept_key.Text != "0")
            {
                strSql += " and deptid in ("+ DeptKeys(this.txt_dept_key.Text) +" -1) ";
            }
            else
            {
                strSql += ProfileHelper.GetMyDeptFilter();
            }


              strSql += " order by staffid desc ";

            DataSet data = DBHelper.Instance.ExeDataSet(strSql);

            this.lv_lists.DataSource = data;
            lv_lists.DataBind();


            // The total and the prop counts cover all matching rows, not only the current page.
            this.lt_total.Text = (data.Tables[0].Rows.Count ).ToString();

 

            // Each RowFilter replaces the previous one on the same view; rows whose prop matches
            // none of the three values are counted only in the total.
            DataView dv2 = new DataView( data.Tables[0] );
            dv2.RowFilter = " prop='正式'";
            lt_quanzhi.Text = dv2.Count.ToString() ;

            dv2.RowFilter = " prop='实习'";
            lt_shixi.Text = dv2.Count.ToString() ;

            dv2.RowFilter = " prop='试用'";
            lt_shiyong.Text = dv2.Count.ToString();
        }

        /// <summary>
        /// Counts staff with status '在职' whose birth month equals the current month, in any year;
        /// it ignores the form filters and applies only the department filter.
        /// </summary>
        public void GetBirthday()
        {
            string strSql = " select count(*) from v_profile where status='在职' and month(birthday)=month(getdate()) " + ProfileHelper.GetMyDeptFilter();
            this.lt_shengri.Text = DBHelper.Instance.ExeScalar(strSql).ToString();
        }

        /// <summary>
        /// datediff(month, htend, getdate()) = 0 holds when htend falls in the current calendar
        /// month and year, whether that day is past or still ahead.
        /// </summary>
        public void HeTong()
        {
            string strSql = " select count(*) from v_profile where status='在职' and datediff(month,htend,getdate())=0 " + ProfileHelper.GetMyDeptFilter();
            this.lt_hetongdaoqi.Text = DBHelper.Instance.ExeScalar(strSql).ToString();
        }

        protected void search_Click(object sender, EventArgs e)
        {
            // Resets the pager to the first page so a narrower result set does not leave the page
            // beyond its last row.
            this.DataPager1.SetPageProperties(0, this.DataPager1.MaximumRows, false);
            this.Bind();
            this.GetBirthday();
            this.HeTong();
        }

        /// <summary>
        /// Used for display; an empty value or a 1900 year shows "--". For example, "1985-03-02
        /// 00:00:00" becomes "1985-03-02", parsed with the current culture.
        /// </summary>
        public string FormatDate(object dt)
        {
            if (dt.ToString() == "")
                return "--";

            DateTime dtime = DateTime.Parse(dt.ToString());
            if (dtime.Year == 1900)
            {
                return "--";
            }
            return dtime.ToString("yyyy-MM-dd");

        }

        protected void ddl_dept_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Bind();
            this.GetBirthday();
            this.HeTong();
        }

        protected void ddl_study_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Bind();
            this.GetBirthday();
            this.HeTong();
        }
        protected void ddl_position_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Bind();
            this.GetBirthday();
            this.HeTong();
        }
        protected void ddl_status_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Bind();
            this.GetBirthday();
            this.HeTong();
        }


        /// <summary>
        /// Differs from Bind in its filter rules: position and study are skipped when the value is
        /// empty or "--" rather than when item 0 is selected, status applies whenever its value is
        /// non-empty, and there is no paging.
        /// </summary>
        protected void export_Click(object sender, EventArgs e)
        {



            string strSql = " select displayname 姓名, sex 性别,fulldeptname 部门,title 职务类型, duty 职务名称,position 职称,qualification 专业技术,study 学历,CONVERT(varchar(100),birthday, 111) 出生日期,CONVERT(varchar(100),joinin, 111) 入职日期, status 员工状态, prop 用工性质 from v_profile  where 1=1  ";

            if (this.txt_dept_key.Text != "0")
            {
                strSql += " and deptid in (" + DeptKeys(this.txt_dept_key.Text) + " -1) ";
            }
            else
            {
                strSql += ProfileHelper.GetMyDeptFilter();
            }

            if (this.txt_displayname.Text != "")
            {
                strSql += " and  displayname  like '" + SafeSql(this.txt_displayname.Text) + "%' ";
            }


            if (ddl_position.SelectedItem.Value != "" && ddl_position.SelectedItem.Value != "--")
            {
                strSql += " and  position='" + SafeSql(ddl_position.SelectedItem.Value) + "'";
            }

            if (ddl_study.SelectedItem.Value != "" && ddl_study.SelectedItem.Value != "--")
            {
                strSql += " and  study='" + SafeSql(ddl_study.SelectedItem.Value) + "'";
            }


            if (txt_joinin1.Text != "")
            {
                strSql += " and  joinin>='" + SafeSql(txt_joinin1.Text) + "' ";
            }
            if (txt_joinin2.Text != "")
            {
                strSql += " and  ( joinin<='" + SafeSql(txt_joinin2.Text) + "' )";
            }

            if (ddl_sex.SelectedIndex != 0)
            {
                strSql += " and  sex='" + SafeSql(ddl_sex.SelectedItem.Value) + "'";
            }

            if (txt_leavedate1.Text != "")
            {
                strSql += " and  leavedate>='" + SafeSql(txt_leavedate1.Text) + "' ";
            }
            if (txt_leavedate2.Text != "")
            {
                strSql += " and  ( leavedate<='" + SafeSql(txt_leavedate2.Text) + "' )";
            }

            if (txt_htend1.Text != "")
            {
                strSql += " and  htend>='" + SafeSql(txt_htend1.Text) + "' ";
            }
            if (txt_htend2.Text != "")
            {
                strSql += " and  ( htend<='" + SafeSql(txt_htend2.Text) + "' )";
            }

            if (this.ddl_status.SelectedItem.Value != "")
            {
                strSql += " and status='" + SafeSql(this.ddl_status.SelectedItem.Value) + "'";
            }

            strSql += " order by staffid desc ";

            DataSet data = DBHelper.Instance.ExeDataSet(strSql);
            // The file name is a timestamp to the second.
            string path = DateTime.Now.ToString("yyyyMMddHHmmss")+ ".xlsx";


           ExcelHelper.TableToExcel(data.Tables[0], "../temp/" + path);
            // The browser fetches the generated workbook from the same relative URL it was written
            // to.
            Response.Redirect("../temp/" + path);
        }
        protected void lv_lists_PagePropertiesChanging(object sender, PagePropertiesChangingEventArgs e)
        {
            // The ListView is bound to a DataSet in code, so a page change must set the pager and
            // rebind here; the birthday and contract counts are not refreshed.
            this.DataPager1.SetPageProperties(e.StartRowIndex, e.MaximumRows, false);
            Bind();
        }
        protected void ddl_sex_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the list and the prop counts are refreshed; the birthday and contract counts do
            // not depend on the form filters anyway.
            this.Bind();

        }
    }
}
