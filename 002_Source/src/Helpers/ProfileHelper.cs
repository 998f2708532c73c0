using System.Data;
using System.Web.UI.WebControls;

/// <summary>The departments a user administers (hr_deptadmin); administrators and hr managers have them all.</summary>
public class ProfileHelper
{
    private static bool SeesAll(int uid)
    {
        return uid == UserHelper.GetUserId && UserHelper.IsInAnyRoles("administrators;hr manager");
    }

    /// <summary>The ids of the departments that uid administers, comma-separated ("" when none).</summary>
    public static string GetAvaliableDept(int uid)
    {
        string sql = SeesAll(uid) ? " select id from hr_dept order by id " : " select distinct deptid from hr_deptadmin where uid=" + uid;
        string ids = "";
        foreach (DataRow dr in DBHelper.Instance.ExeDataSet(sql).Tables[0].Rows)
        {
            ids += (ids == "" ? "" : ",") + dr[0];
        }
        return ids;
    }

    /// <summary>" and deptid in (...)" for the signed-in user's departments; "" for those who see all.</summary>
    public static string GetMyDeptFilter()
    {
        int uid = UserHelper.GetUserId;
        if (SeesAll(uid)) return "";
        string ids = GetAvaliableDept(uid);
        return " and deptid in (" + (ids == "" ? "-1" : ids) + ") ";
    }

    /// <summary>The signed-in user's departments as items (Value = id), in tree order.</summary>
    public static void BindMyDept(DropDownList ddl)
    {
        string sql = " select id, deptname, path from hr_dept where 1=1 " + GetMyDeptFilter().Replace("deptid", "id") + " order by path, id ";
        foreach (DataRow dr in DBHelper.Instance.ExeDataSet(sql).Tables[0].Rows)
        {
            int level = dr["path"].ToString().Trim('.').Split('.').Length - 1;
            ddl.Items.Add(new ListItem(new string('　', level < 0 ? 0 : level) + dr["deptname"], dr["id"].ToString()));
        }
    }
}
