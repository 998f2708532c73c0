/*
 * Counts leavers by age band at leaving, passing the ";"-separated ages query value to
 * stat_table.BindTable.
 */
namespace profile.profile.ajax_profile_leavejoin
{
    using System;

    /// <summary>
    /// 按离职时的年龄统计离职人数: ages(以;分隔, 如 "25岁以下;25-30岁;50岁以上")
    /// </summary>
    public partial class stat_by_age : stat_table
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Age is a calendar-year difference: someone born 1990-12 who leaves in 2020-01 counts
            // as 30.
            BindTable("离职年龄", "年龄", Request["ages"], "leavedate", ", birthday", " status='离职' ",
                (r, band) => InBand(YearDiff(r["birthday"], r["statdate"]), band));
        }
    }
}
