/*
 * Counts leavers by leaving reason, with one column for each ";"-separated reason given in the
 * query string.
 */
namespace profile.profile.ajax_profile_leavejoin
{
    using System;

    /// <summary>
    /// 按离职原因(leavereason 含该原因)统计离职人数: reasons(自愿离职、非自愿离职原因, 以;分隔)
    /// </summary>
    public partial class stat_by_reason : stat_table
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Contains matches substrings, so a person whose leavereason names several reasons is
            // counted under each of them.
            BindTable("离职原因", "离职原因", Request["reasons"], "leavedate", ", leavereason", " status='离职' ",
                (r, reason) => r["leavereason"].ToString().Contains(reason));
        }
    }
}
