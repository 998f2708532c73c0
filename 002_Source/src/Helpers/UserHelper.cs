/*
 * Maps the forms-authenticated name to its hr_profiles row once per request, and answers the staff
 * id and role questions from that row. With no request, no signed-in user or no matching profile,
 * the id is 0 and every role check is false.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>The signed-in staff member (forms authentication: the name is hr_profiles.username).</summary>
public class UserHelper
{
    public static string GetUserName
    {
        get
        {
            HttpContext c = HttpContext.Current;
            return c != null && c.User != null && c.User.Identity.IsAuthenticated ? c.User.Identity.Name : "";
        }
    }

    /// <summary>The signed-in staff member's hr_profiles row (null when none), read once a request.</summary>
    private static DataRow Me
    {
        get
        {
            string name = GetUserName;
            if (name == "") return null;
            HttpContext c = HttpContext.Current;
            // This checks Contains rather than testing for null, so a name with no profile is
            // cached too, as null, and the query runs at most once per request.
            if (!c.Items.Contains("__userhelper_me"))
            {
                // When several profiles share the name, the lowest staffid wins.
                DataSet ds = DBHelper.Instance.ExeDataSet(" select staffid, roles from hr_profiles where username='" + name.Replace("'", "''") + "' order by staffid ");
                c.Items["__userhelper_me"] = ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
            }
            return c.Items["__userhelper_me"] as DataRow;
        }
    }

    public static int GetUserId
    {
        get
        {
            DataRow dr = Me;
            return dr == null ? 0 : Convert.ToInt32(dr["staffid"]);
        }
    }

    public static bool IsInRole(string role)
    {
        DataRow dr = Me;
        if (dr == null || string.IsNullOrEmpty(role)) return false;
        // Roles may be separated by ';' or ','; each one is trimmed and compared ignoring case.
        foreach (string r in dr["roles"].ToString().Split(';', ','))
        {
            if (string.Equals(r.Trim(), role.Trim(), StringComparison.OrdinalIgnoreCase)) return true;
        }
        return false;
    }

    /// <summary>roles: "role1;role2".</summary>
    public static bool IsInAnyRoles(string roles)
    {
        foreach (string r in (roles ?? "").Split(';'))
        {
            if (r.Trim() != "" && IsInRole(r)) return true;
        }
        return false;
    }
}
