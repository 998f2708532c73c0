/*
 * Builds a table of leaver counts for a date range, broken down by department and by work-year
 * band, from values passed in the request. Page_Load stores the range and the semicolon-separated
 * department and band lists in fields, then calls the month or year builder according to timetype.
 * Each builder runs one grouped query over hr_profiles, writes two header rows into gv_list
 * (departments spanning their band columns, then the band labels under each) and adds data rows
 * per month or year. Each data cell filters the query result in memory with a DataView built from
 * the row key, the department and the condition getYearFilter returns for the band, and sums the
 * counts.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlControls = System.Web.UI.HtmlControls;

namespace profile.profile.ajax_profile_leavejoin
{
    public partial class stat_by_workyear : System.Web.UI.Page
    {
        /// <summary>
        /// 统计方式(月、年)
        /// </summary>
        private string timetype = "";

        /// <summary>
        /// In month mode year1 and year2 are parsed as full dates such as 2023-1; in year mode they
        /// are bare years that get -1-1 and -12-31 appended.
        /// </summary>
        private string year1 = "";
        private string year2 = "";

        /// <summary>
        /// 部门
        /// </summary>
        private string depts = "";

        /// <summary>
        /// Semicolon-separated work-year band labels; each one is turned into a filter condition by
        /// getYearFilter.
        /// </summary>
        private string workyears = "";

        protected void Page_Load(object sender, EventArgs e)
        {
            // Only year and month produce a table; any other value leaves gv_list with no rows.
            timetype = Request["timetype"];


            year1 = Request["year1"];
            year2 = Request["year2"];
            // The department and band lists are passed through UrlDecode before being split on
            // semicolons.
            depts = Server.UrlDecode(Request["depts"]);
            workyears = Server.UrlDecode(Request["workyears"]);


            if (timetype == "year")
            {
                BindLeaveYear();
            }
            if (timetype == "month")
            {
                BindLeaveMonth();
            }
        }

        /// <summary>
        /// 按月统计
        /// </summary>
        public void BindLeaveMonth()
        {
            //部门 工龄
            DateTime fromdate = DateTime.Parse(year1);
            // todate is the last day of year2's month: 2023-3 becomes 2023-03-01, plus one month
            // and minus one day gives 2023-03-31.
            DateTime todate = DateTime.Parse(year2).AddMonths(1).AddDays(-1);
            lbl_title.Text = "员工" + year1 + "~" + year2 + " 人员离职原因数量统计";


            String[] deptArr = depts.Split(';');
            String[] yearArr = workyears.Split(';');

            //相差月
            int monthcount = 0;
            // Counts month starts from fromdate that fall before todate; 2023-1 to 2023-3 visits
            // January 1, February 1 and March 1, giving 3 rows.
            for (DateTime fromdatemm = fromdate; fromdatemm < todate; fromdatemm = fromdatemm.AddMonths(1))
            {
                monthcount++;
            }

            //正确的
            int deptcol = deptArr.Length - 1;
            int yearcol = yearArr.Length - 1;

            string sql = "";
            // This query has no date range; the range comes only from which month keys the row
            // loop asks for. workyear is DATEDIFF(year), which counts calendar year boundaries, so
            // joining on 2020-12-31 and leaving on 2021-01-01 gives 1.
            sql = @" select dept,
 COUNT(*) count, 
 DATEDIFF(year,joinin,leavedate) as workyear,
  convert(char(4),datepart (year, leavedate))+'-'+ convert(char(4),datepart (month, leavedate))  as month  
  from hr_profiles  where status='离职' " + ProfileHelper.GetMyDeptFilter() + @"
   group by dept, 
    DATEDIFF(year,joinin,leavedate)  ,
   convert(char(4),datepart (year, leavedate))+'-'+ convert(char(4),datepart (month, leavedate))  ";
            DataTable dt = DBHelper.Instance.ExeDataSet(sql).Tables[0];


           

            HtmlControls.HtmlTable gv = this.gv_list;

            //第一行头部
            HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            row.BgColor = "#507CD1";
            row.Style.Add("color", "#ffffff");
            row.Style.Add("font-weight", "bold");
            // Index -1 stands for the label column; each department cell spans yearcol columns so
            // it sits above its own band headings.
            for (int i = -1; i < deptcol; i++)
            {
                if (i == -1)
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.Controls.Add(new LiteralControl("离职部门"));
                    row.Cells.Add(cell);
                }
                else
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.ColSpan = yearcol;
                    cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(deptArr[i])));
                    row.Cells.Add(cell);
                }
            }
            gv.Rows.Add(row);

            //第二行头部
            HtmlControls.HtmlTableRow row2 = new System.Web.UI.HtmlControls.HtmlTableRow();
            // The second header row repeats the full band list under every department, giving
            // deptcol times yearcol count columns.
            for (int i = -1; i < deptcol; i++)
            {
                if (i == -1)
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.Controls.Add(new LiteralControl("工龄"));
                    row2.Cells.Add(cell);
                }
                else
                {
                    for (int j = 0; j < yearcol; j++)
                    {
                        HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                        cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(yearArr[j])));
                        row2.Cells.Add(cell);
                    }
                }
            }
            gv.Rows.Add(row2);


            //第三行分月

            for (int k = 0; k < monthcount; k++)
            {
                DateTime rowdate = fromdate.AddMonths(k);
                // The row key uses yyyy-M with no leading zero, for example 2023-3, and is
                // compared with the month column the query builds from the leave date's year and
                // month.
                string month = rowdate.ToString("yyyy-M");

                HtmlControls.HtmlTableRow rowyear = new System.Web.UI.HtmlControls.HtmlTableRow();
                for (int i = -1; i < deptcol; i++)
                {
                    if (i == -1)
                    {
                        HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                        cell.Controls.Add(new LiteralControl(month));
                        rowyear.Cells.Add(cell);
                    }
                    else
                    {
                        string dept = "";
                        string yearfilter = "";
                        for (int j = 0; j < yearcol; j++)
                        {
                            HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                            // Quotes are doubled because the department name is placed inside a
                            // quoted literal of the DataView RowFilter expression.
                            dept = deptArr[i].Replace("'", "''");
                            yearfilter = getYearFilter(yearArr[j]);
                            DataView dv = new DataView(dt);
                            dv.RowFilter = " month='" + month + "' and dept='" + dept + "' and " + yearfilter + " ";
                            int yearcount = 0;
                            // A band covers several workyear values and the query returns one row
                            // per value, so matching rows are summed; counts 1, 2 and 4 in the 0-2
                            // band show 7.
                            foreach (DataRowView dr in dv)
                            {
                                yearcount = yearcount + int.Parse(dr["count"].ToString());
                            }

                            // A zero total is rendered as an empty cell rather than 0.
                            if (yearcount > 0)
                            {
                                cell.Controls.Add(new LiteralControl(yearcount.ToString()));
                            }
                            else
                            {
                                cell.Controls.Add(new LiteralControl(""));
                            }


                            rowyear.Cells.Add(cell);
                        }

                    }

                    gv.Rows.Add(rowyear);
                }
            }


        }

        /// <summary>
        /// 按年统计
        /// </summary>
        public void BindLeaveYear()
        {
            //部门 工龄
            DateTime fromdate = DateTime.Parse(year1 + "-1-1");
            // The range covers whole years: year1 2021 and year2 2023 give 2021-01-01 to
            // 2023-12-31, and three rows below.
            DateTime todate = DateTime.Parse(year2 + "-12-31");
            lbl_title.Text = "员工" + year1 + "~" + year2 + " 人员离职原因数量统计";


            String[] deptArr = depts.Split(';');
            String[] yearArr = workyears.Split(';');

            int yearcount = todate.Year - fromdate.Year + 1;

            //正确的
            int deptcol = deptArr.Length - 1;
            int yearcol = yearArr.Length - 1;

            string sql = "";
            // Here the date range is in the SQL itself, and DATENAME(YEAR, ...) returns the year
            // as text so it can be matched against each row's year string.
            sql = " select dept,COUNT(*) count, DATEDIFF(year,joinin,leavedate) as workyear, "
            + " DATENAME(YEAR,leavedate) as year  from hr_profiles  where status='离职' and leavedate>='" + fromdate + "' and leavedate<='" + todate + "' " + ProfileHelper.GetMyDeptFilter() + " group by dept,DATEDIFF(year,joinin,leavedate), DATENAME(YEAR,leavedate)   ";
            DataTable dt = DBHelper.Instance.ExeDataSet(sql).Tables[0];




            HtmlControls.HtmlTable gv = this.gv_list;

            //第一行头部
            HtmlControls.HtmlTableRow row = new System.Web.UI.HtmlControls.HtmlTableRow();
            row.BgColor = "#507CD1";
            row.Style.Add("color", "#ffffff");
            row.Style.Add("font-weight", "bold");
            for (int i = -1; i < deptcol; i++)
            {
                if (i == -1)
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.Controls.Add(new LiteralControl("离职部门"));
                    row.Cells.Add(cell);
                }
                else
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.ColSpan = yearcol;
                    cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(deptArr[i])));
                    row.Cells.Add(cell);
                }
            }
            gv.Rows.Add(row);

            //第二行头部
            HtmlControls.HtmlTableRow row2 = new System.Web.UI.HtmlControls.HtmlTableRow();
            for (int i = -1; i < deptcol; i++)
            {
                if (i == -1)
                {
                    HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                    cell.Controls.Add(new LiteralControl("工龄"));
                    row2.Cells.Add(cell);
                }
                else
                {
                    for (int j = 0; j < yearcol; j++)
                    {
                        HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                        cell.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(yearArr[j])));
                        row2.Cells.Add(cell);
                    }
                }
            }
            gv.Rows.Add(row2);


            //第三行分年

            for (int k = 0; k < yearcount; k++)//循环年
            {
                string year = "2000";

                HtmlControls.HtmlTableRow rowyear = new System.Web.UI.HtmlControls.HtmlTableRow();
                for (int i = -1; i < deptcol; i++)
                {
                    // The row key is fromdate.Year plus the row index, so k from 0 to 2 gives
                    // 2021, 2022 and 2023.
                    year = (fromdate.Year + k).ToString();
                    if (i == -1)
                    {
                        HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                        cell.Controls.Add(new LiteralControl(year));
                        rowyear.Cells.Add(cell);
                    }
                    else
                    {
                        string dept = "";
                        string yearfilter = "";
                        for (int j = 0; j < yearcol; j++)
                        {
                            HtmlControls.HtmlTableCell cell = new System.Web.UI.HtmlControls.HtmlTableCell();
                            dept = deptArr[i].Replace("'", "''");
                            yearfilter = getYearFilter(yearArr[j]);
                            DataView dv = new DataView(dt);
                            // Same in-memory filter as the month table, keyed by the year text
                            // instead of the month.
                            dv.RowFilter = " year='" + year + "' and dept='" + dept + "' and " + yearfilter + " ";
                            int yearcounttmp = 0;
                            foreach (DataRowView dr in dv)
                            {
                                yearcounttmp = yearcounttmp + int.Parse(dr["count"].ToString());
                            }

                            // As in the month table, a zero total leaves the cell blank.
                            if (yearcounttmp > 0)
                            {
                                cell.Controls.Add(new LiteralControl(yearcounttmp.ToString()));
                            }
                            else
                            {
                                cell.Controls.Add(new LiteralControl(""));
                            }


                            rowyear.Cells.Add(cell);
                        }

                    }

                    gv.Rows.Add(rowyear);
                }
            }


        }

        /// <summary>
        /// Maps a band label to a RowFilter condition on the workyear column; the ranges are
        /// inclusive, so workyear 5 matches the 3-5 case and 16 matches only the last case.
        /// </summary>
        public string getYearFilter(string filter)
        {
            string yearfilter = "";
            switch (filter)
            {
                case "0-2年":
                    yearfilter = " ( workyear>=0 and workyear<=2) ";
                    break;
                case "3-5年":
                    yearfilter = " ( workyear>=3 and workyear<=5) ";
                    break;
                case "6-10年":
                    yearfilter = " ( workyear>=6 and workyear<=10) ";
                    break;
                case "11-15年":
                    yearfilter = " ( workyear>=11 and workyear<=15) ";
                    break;
                case "15年以上":
                    yearfilter = " ( workyear>15) ";
                    break;
                // An unrecognised label yields 1=1, so that column counts leavers of every
                // work-year.
                default:
                    yearfilter = " 1=1 ";
                    break;
            }
            return yearfilter;
        }
    }
}
