using System.Data;
using System.Web.UI.WebControls;

/// <summary>The department tree (hr_dept) for drop-down lists.</summary>
public class PageTreeHelper
{
    public static DataTable GetDeptData()
    {
        return DBHelper.Instance.ExeDataSet(" select id, pid, deptname, orderid, path, fulldeptname from hr_dept order by orderid, id ").Tables[0];
    }

    /// <summary>A top item (Value "0"), then each department under its parent, indented by level (Value = id).</summary>
    public static void CreateLevelDropDown(DropDownList ddl, DataTable dt)
    {
        ddl.Items.Clear();
        ddl.Items.Add(new ListItem("顶级部门", "0"));
        AddChildren(ddl, dt, "0", 1);
    }

    private static void AddChildren(DropDownList ddl, DataTable dt, string pid, int level)
    {
        foreach (DataRow dr in dt.Select("pid=" + pid, "orderid, id"))
        {
            string id = dr["id"].ToString();
            ddl.Items.Add(new ListItem(new string('　', level) + "├ " + dr["deptname"], id));
            AddChildren(ddl, dt, id, level + 1);
        }
    }
}
