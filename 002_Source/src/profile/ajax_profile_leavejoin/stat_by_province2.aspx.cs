/*
 * Counts leavers by province2, with one column for each ";"-separated province given in the query
 * string.
 */
namespace profile.profile.ajax_profile_leavejoin
{
    using System;

    /// <summary>
    /// 按省份(province2)统计离职人数: provinces(以;分隔)
    /// </summary>
    public partial class stat_by_province2 : stat_table
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both sides are trimmed, so padding does not split a province; otherwise the
            // comparison is exact.
            BindTable("离职省份", "省份", Request["provinces"], "leavedate", ", province2", " status='离职' ",
                (r, p) => r["province2"].ToString().Trim() == p.Trim());
        }
    }
}
