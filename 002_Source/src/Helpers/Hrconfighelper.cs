using System.Data;
using System.Web;

/// <summary>The option lists of hr_config (type, name, orderid), kept in the cache under "hrconfig".</summary>
public class Hrconfighelper
{
    public static DataView GetHrConfigByType(string type)
    {
        DataTable dt = HttpRuntime.Cache["hrconfig"] as DataTable;
        if (dt == null)
        {
            dt = DBHelper.Instance.ExeDataSet(" select id, type, name, orderid from hr_config order by orderid, id ").Tables[0];
            HttpRuntime.Cache.Insert("hrconfig", dt);
        }
        return new DataView(dt.Copy(), "type='" + (type ?? "").Replace("'", "''") + "'", "orderid, id", DataViewRowState.CurrentRows);
    }
}
