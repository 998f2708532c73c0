/*
 * Counts joiners or leavers per department through stat_table.BindTable, with one column per
 * department.
 */
namespace profile.profile.ajax_profile_leavejoin
{
    using System;

    /// <summary>
    /// 按部门统计入职(types=join)或离职(types=leave)人数
    /// </summary>
    public partial class stat_by_dept : stat_table
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // "join" or "join;" counts by joinin with no status filter; any other value, including
            // a missing one, counts leavers.
            if ((Request["types"] + "").TrimEnd(';') == "join")
                BindTable("入职", "类型", "入职", "joinin", "", " 1=1 ", (r, item) => true);
            else
                BindTable("离职", "类型", "离职", "leavedate", "", " status='离职' ", (r, item) => true);
        }
    }
}
