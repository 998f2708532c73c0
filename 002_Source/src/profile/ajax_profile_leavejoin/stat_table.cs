/*
 * Builds an HTML table of head counts from hr_profiles for the leave/join statistics pages. Each
 * page passes its conditions and a match function to BindTable. BindTable reads the period and the
 * departments from the query string, loads the matching rows once, and counts them in memory per
 * period, department and condition. Two header rows give the departments, each spanning its
 * conditions, and then the conditions; every later row is one year or one month.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.WebControls;
using HtmlControls = System.Web.UI.HtmlControls;

namespace profile.profile.ajax_profile_leavejoin
{
    /// <summary>
    /// 入职/离职统计表的公共部分(stat_by_age, stat_by_dept, stat_by_province2, stat_by_reason):
    /// 行为年或月, 列为 部门 × 条件, 单元格为人数。
    /// 参数同 stat_by_workyear: timetype(year/month), year1, year2(年: 2023, 月: 2023-1), depts(以;分隔)
    /// </summary>
    public class stat_table : System.Web.UI.Page
    {
        protected HtmlControls.HtmlForm form1;
        protected Label lbl_title;
        protected HtmlControls.HtmlTable gv_list;

        /// <param name="name">统计名称</param>
        /// <param name="colname">第二行头部(年龄、省份……)</param>
        /// <param name="items">条件, 以;分隔</param>
        /// <param name="datecol">统计日期: leavedate 或 joinin</param>
        /// <param name="cols">另外取出的字段(",birthday")</param>
        /// <param name="where">hr_profiles 条件</param>
        /// <param name="match">某人是否属于某条件</param>
        protected void BindTable(string name, string colname, string items, string datecol, string cols, string where, Func<DataRow, string, bool> match)
        {
            string timetype = Request["timetype"], year1 = Request["year1"], year2 = Request["year2"];
            bool byyear = timetype == "year";
            // Any other timetype leaves the table empty and the title unset.
            if (!byyear && timetype != "month") return;
            DateTime fromdate = DateTime.Parse(byyear ? year1 + "-1-1" : year1);
            // The upper bound is exclusive and covers the whole last period: year2=2024 gives
            // 2025-01-01, and month 2024-3 gives 2024-04-01.
            DateTime todate = byyear ? DateTime.Parse(year2 + "-1-1").AddYears(1) : DateTime.Parse(year2).AddMonths(1);
            lbl_title.Text = "员工" + year1 + "~" + year2 + " 人员" + name + "数量统计";
            string[] deptArr = Split(Request["depts"]), itemArr = Split(items);

            // The signed-in user's department filter is added; the range uses >= from and < to,
            // the same test as each cell below.
            string sql = " select dept, " + datecol + " as statdate" + cols + " from hr_profiles where " + where + ProfileHelper.GetMyDeptFilter()
                + " and " + datecol + ">='" + fromdate.ToString("yyyy-MM-dd") + "' and " + datecol + "<'" + todate.ToString("yyyy-MM-dd") + "' ";
            // Rows are fetched once, and each cell scans them all, so the work grows with periods
            // × departments × conditions × rows.
            DataRow[] rows = DBHelper.Instance.ExeDataSet(sql).Tables[0].Rows.Cast<DataRow>().ToArray();

            //第一行头部: 部门
            HtmlControls.HtmlTableRow row = AddRow(datecol == "joinin" ? "入职部门" : "离职部门");
            row.BgColor = "#507CD1";
            row.Style.Add("color", "#ffffff");
            row.Style.Add("font-weight", "bold");
            foreach (string dept in deptArr)
            {
                HtmlControls.HtmlTableCell cell = Cell(dept);
                // The span matches the number of conditions, so each department lines up with its
                // cells in the second header row.
                cell.ColSpan = itemArr.Length;
                row.Cells.Add(cell);
            }
            //第二行头部: 条件
            row = AddRow(colname);
            foreach (string dept in deptArr)
                foreach (string item in itemArr) row.Cells.Add(Cell(item));

            //第三行起: 分年或分月
            for (DateTime d = fromdate; d < todate; d = byyear ? d.AddYears(1) : d.AddMonths(1))
            {
                DateTime next = byyear ? d.AddYears(1) : d.AddMonths(1);
                row = AddRow(d.ToString(byyear ? "yyyy" : "yyyy-M"));
                foreach (string dept in deptArr)
                    foreach (string item in itemArr)
                    {
                        // A row counts when its dept text equals the department name exactly, its
                        // date falls in [d, next), and match accepts it for this condition.
                        int count = rows.Count(r => r["dept"].ToString() == dept && Convert.ToDateTime(r["statdate"]) >= d
                            && Convert.ToDateTime(r["statdate"]) < next && match(r, item));
                        // A zero count shows as an empty cell.
                        row.Cells.Add(Cell(count > 0 ? count.ToString() : ""));
                    }
            }
        }

        /// <summary>
        /// 区间: "25-30岁" 含两端, "25岁以下" 小于, "50岁以上" 大于(同 stat_by_workyear 的 "15年以上"); 没有日期(-1)不属于任何区间
        /// </summary>
        public static bool InBand(int value, string band)
        {
            // YearDiff gives -1 when a date is missing, so such people fall into no band.
            if (value < 0) return false;
            int[] n = Regex.Matches(band, @"\d+").Cast<Match>().Select(m => int.Parse(m.Value)).ToArray();
            // "25-30岁" gives n = {25, 30}: 25 and 30 both count, 31 does not; "25岁以下" excludes 25
            // itself.
            if (n.Length == 2) return value >= n[0] && value <= n[1];
            if (n.Length == 1 && band.Contains("以下")) return value < n[0];
            if (n.Length == 1 && band.Contains("以上")) return value > n[0];
            // A band with no number, or with one number but neither marker, accepts every age.
            return true;
        }

        /// <summary>
        /// DATEDIFF(year, from, to)
        /// </summary>
        public static int YearDiff(object from, object to)
        {
            // Only the years are subtracted, ignoring months and days: 1990-12-31 to 2020-01-01
            // gives 30.
            return from == DBNull.Value || to == DBNull.Value ? -1 : Convert.ToDateTime(to).Year - Convert.ToDateTime(from).Year;
        }

        private static string[] Split(string s)
        {
            // Empty pieces are dropped, so a trailing ";" adds no column, and a null value yields
            // no columns.
            return (s ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private HtmlControls.HtmlTableRow AddRow(string first)
        {
            HtmlControls.HtmlTableRow row = new HtmlControls.HtmlTableRow();
            row.Cells.Add(Cell(first));
            // Rows are appended in call order, so the header rows must be added before the period
            // rows.
            gv_list.Rows.Add(row);
            return row;
        }

        private static HtmlControls.HtmlTableCell Cell(string text)
        {
            HtmlControls.HtmlTableCell cell = new HtmlControls.HtmlTableCell();
            // Department names and conditions come from the query string; encoding keeps them as
            // plain text.
            cell.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(text)));
            return cell;
        }
    }
}
