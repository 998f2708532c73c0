/*
 * Draws a month calendar of training sessions, with one row per course, optionally limited to a
 * course type, and one column per day. A cell gets a colored badge when that course has a session
 * on that day. The month is kept in ViewState["month"] and the year in ddl_year; Page_Load seeds
 * both from the "dt" query value or from today, and the month buttons and dropdown handlers change
 * them and call Bind. Bind parses the year and month, GetData fetches courses and that month's
 * sessions in one two-statement query, and CountWeekAndDay appends the header row and course rows
 * to tbl_cal.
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


    public class learning_learning_config : System.Web.UI.Page
    {
        protected Label lbl_y_m;
        protected PlaceHolder ph_month;
        protected DropDownList ddl_coursetype;
        protected DropDownList ddl_year;
        protected LinkButton lb_m1;
        protected LinkButton lb_m2;
        protected LinkButton lb_m3;
        protected LinkButton lb_m4;
        protected LinkButton lb_m5;
        protected LinkButton lb_m6;
        protected LinkButton lb_m7;
        protected LinkButton lb_m8;
        protected LinkButton lb_m9;
        protected LinkButton lb_m10;
        protected LinkButton lb_m11;
        protected LinkButton lb_m12;
        /// <summary>
        /// CountWeekAndDay adds rows to this table in code each time Bind runs.
        /// </summary>
        protected HtmlTable tbl_cal;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Helper.InitYear(ddl_year);

                int y = DateTime.Now.Year;
                int m = DateTime.Now.Month;
                // A "dt" value must parse as a date, and only its year and month are used.
                if (Request.QueryString["dt"] != null) { DateTime dt = DateTime.Parse(Request.QueryString["dt"]); y = dt.Year; m = dt.Month; }
                // The month is kept in ViewState because Bind reads it from there rather than from
                // a control. It is stored as an int here and as a string in lbm_click, and Bind
                // only concatenates it, so either works.
                ViewState["month"] = m;

                setCurrentMonth(m);
                ddl_year.Text = y.ToString();
                Bind();
            }
        }

        /// <summary>
        /// Highlights the month button whose CommandArgument equals the month as text, so 3 matches
        /// "3" but not "03". Every other LinkButton in ph_month gets the plain "btn" class, and
        /// other controls are skipped.
        /// </summary>
        public void setCurrentMonth(int month)
        {
            foreach (Control c in ph_month.Controls)
            {
                if (c is LinkButton)
                {
                    LinkButton month_button = (LinkButton)c;
                    if (month_button.CommandArgument == month.ToString())
                    {
                        month_button.CssClass = "btn btn-flat btn-sm btn-success";
                    }
                    else
                    {
                        month_button.CssClass = "btn";
                    }
                }

            }

        }

        /// <summary>
        /// Shared click handler for the month buttons, with each button's CommandArgument holding
        /// its month number.
        /// </summary>
        protected void lbm_click(object sender, EventArgs e)
        {
            LinkButton lb = (LinkButton)sender;
            string month = lb.CommandArgument;
            ViewState["month"] = month;
            setCurrentMonth(int.Parse(month));
            Bind();
        }


        public void Bind()
        {
            // For year Y and month 3 this parses "Y-3-1", the first day of the month being shown.
            DateTime dtMonth = DateTime.Parse(ddl_year.SelectedItem.Value + "-" + ViewState["month"] + "-1");
            DataSet ds = GetData(dtMonth);
            if (ds != null)
            {
                DataTable courses = ds.Tables[0];
                DataTable sessions = ds.Tables[1];
                CountWeekAndDay(dtMonth, courses, sessions);

            }
            // The label shows the year and the month without padding, for example "Y-3".
            lbl_y_m.Text = ddl_year.SelectedItem.Value + "-" + ViewState["month"];
        }

        /// <param name="dt">日期</param>
        /// <returns></returns>
        public DataSet GetData(DateTime dt)
        {

            // ym and ymNext bound the month as a half-open range; for month 12, AddMonths rolls
            // over to January of the next year, so December sessions are included.
            string ym = dt.Year + "-" + dt.Month + "-1";
            string ymNext;
            DateTime dtTime = DateTime.Parse(ym);
            dtTime = dtTime.AddMonths(1);

            ymNext = dtTime.ToString("yyyy-MM-dd"); //获得下一个月第一天的日期
            string sql = "";
            // An empty course type value lists every course; otherwise only courses of that type
            // appear. The session query is not filtered by type in either branch, so sessions of
            // unlisted courses simply find no row.
            if (ddl_coursetype.SelectedItem.Value == "")
            {
                sql = "   select courseno, coursename from hr_courses order by coursetype asc  ; " +
                "  select faceto,coursetype,courseno, datetime  from hr_courses_detail " +
                "   where  datetime>='" + ym + "' and datetime<'" + ymNext + "' " +
                "  ;  ";
            }
            else
            {
                sql = "   select courseno, coursename from hr_courses " +
                " where coursetype='" + ddl_coursetype.SelectedItem.Value + "' order by coursetype asc  ; " +
                 "  select faceto,coursetype,courseno,datetime  from hr_courses_detail " +
                "   where  datetime>='" + ym + "' and datetime<'" + ymNext + "' " +
                "  ;  ";
            }

            // Tables[0] holds the courses and Tables[1] the sessions, the order Bind relies on.
            DataSet ds = DBHelper.Instance.ExeDataSet(sql);

            return ds;
        }


        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="dt"></param>
        private void CountWeekAndDay(DateTime dt, DataTable courses, DataTable sessions)
        {

            string filter = "";
            string courseno = "";
            string faceto = "";
            string t = "";
            int rowCount = courses.Rows.Count;
            int columnCount = DateTime.DaysInMonth(dt.Year, dt.Month) + 1;

            DateTime currmonthFirstday = DateTime.Parse(dt.Year + "-" + dt.Month + "-01");




            // The loop runs rowCount + 1 times: r = 0 is the header, and r ≥ 1 maps to
            // courses.Rows[r - 1]. With no courses, only the header row is drawn.
            for (int r = 0; r <= rowCount; r++)
            {
                t = "";
                HtmlTableRow row = new HtmlTableRow();
                if (r == 0)
                {

                    for (int c = 0; c < columnCount; c++)
                    {

                        if (c == 0)
                        {
                            HtmlTableCell th = new HtmlTableCell("th");
                            th.Width = "100px";
                            th.Attributes.Add("class", "tbheader");
                            th.Controls.Add(new LiteralControl("<div class=bioheader>课程名\\" + dt.Year + "年" + dt.Month + "月</div>"));
                            row.Cells.Add(th);
                        }
                        else
                        {
                            // Day c is the first of the month plus c - 1 days; Saturdays and
                            // Sundays also get the "weekday" class.
                            if (currmonthFirstday.AddDays(c - 1).DayOfWeek != DayOfWeek.Saturday && currmonthFirstday.AddDays(c - 1).DayOfWeek != DayOfWeek.Sunday)
                            {
                                HtmlTableCell th = new HtmlTableCell("th");
                                th.Attributes.Add("class", "tbheader");
                                th.Controls.Add(new LiteralControl(c + ""));
                                row.Cells.Add(th);
                            }
                            else
                            {
                                HtmlTableCell th = new HtmlTableCell("th");
                                th.Attributes.Add("class", "tbheader weekday");
                                th.Controls.Add(new LiteralControl(c + ""));
                                row.Cells.Add(th);
                            }

                        }
                    }

                }
                else
                {
                    for (int c = 0; c < columnCount; c++)
                    {

                        if (c == 0)
                        {

                            HtmlTableCell td = new HtmlTableCell();
                            td.Attributes.Add("class", "tbheader");
                            // The data-courseno attribute records which course the row belongs to.
                            td.Attributes.Add("data-courseno", courses.Rows[r - 1]["courseno"].ToString());
                            td.Controls.Add(new LiteralControl(courses.Rows[r - 1]["coursename"].ToString()));
                            row.Cells.Add(td);
                        }
                        else
                        {
                            courseno = courses.Rows[r - 1]["courseno"].ToString();
                            // The # date literal matches a session only when its datetime equals
                            // that day's midnight value exactly.
                            filter = "  datetime= #" + currmonthFirstday.AddDays(c - 1) + "# ";

                            DataView dv1 = new DataView(sessions);
                            // Together with the day filter, this selects the sessions of this
                            // course on day c.
                            dv1.RowFilter = " courseno='" + courseno + "' and  " + filter;




                            HtmlTableCell td = new HtmlTableCell();

                            if (dv1.Count > 0)
                            {
                                td = new HtmlTableCell();
                                td.Attributes.Add("class", "tbcell");
                                td.Attributes.Add("id", "tdid_" + r + "_" + c);
                                // When several sessions match, only the first one's faceto decides
                                // the badge.
                                faceto = dv1[0]["faceto"] + "";

                                // Each of the four listed faceto values gets its own colored
                                // one-character badge; any other value, including an empty one,
                                // gets a black "--" badge.
                                switch (faceto)
                                {
                                    case "全体人员":
                                        t = "<div style='color:#ffffff;background-color:#ff9966'>全</div>";
                                        break;
                                    case "新入职或者初级人员":
                                        t = "<div style='color:#ffffff;background-color:#2db7f5'>初</div>";
                                        break;
                                    case "中层与中级管理人员":
                                        t = "<div style='color:#ffffff;background-color:#ff6699'>中</div>";
                                        break;
                                    case "高层与高级管理人员":
                                        t = "<div style='color:#ffffff;background-color:#ff5500'>高</div>";
                                        break;

                                    default:
                                        t = "<div style='color:#ffffff;background-color:#000000'>--</div>";
                                        break;
                                }

                                td.Controls.Add(new LiteralControl(t));
                                row.Cells.Add(td);


                            }
                            else
                            {
                                td = new HtmlTableCell();
                                td.Attributes.Add("class", "tbcell");
                                // Empty cells use the same "tdid_r_c" id scheme as filled cells,
                                // so every cell can be found by row and day.
                                td.Attributes.Add("id", "tdid_" + r + "_" + c);
                                td.Controls.Add(new LiteralControl("&nbsp;"));
                                row.Cells.Add(td);
                            }
                        }

                    }
                }
                tbl_cal.Rows.Add(row);
            }


        }

     

        /// <summary>
        /// Like the other handlers, this rebinds using the current year, month and course type.
        /// </summary>
        protected void ddl_month_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }

        protected void ddl_year_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }

        protected void ddl_coursetype_SelectedIndexChanged(object sender, EventArgs e)
        {
            Bind();
        }
    }
}
