/*
 * Each public Reset method passes its fixed column name to Reset. Reset reads that staff member's
 * hr_6 rows of that type in start-date order, renders each row as one line, and writes the joined
 * lines into that column of hr_history. It updates the existing row, or inserts one when there is
 * none, so calling it again after hr_6 changes rebuilds the column from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>Rebuilds a staff member's summaries in hr_history (uid; edu, works, tech, promote, jc, other)
/// from their hr_6 records of that type: one HTML line a record.</summary>
public class HistoryHelper
{
    public static void ResetEdu(string staffid) { Reset(staffid, "edu"); }
    public static void ResetWorks(string staffid) { Reset(staffid, "works"); }
    public static void ResetTech(string staffid) { Reset(staffid, "tech"); }
    public static void ResetPromote(string staffid) { Reset(staffid, "promote"); }
    public static void ResetJc(string staffid) { Reset(staffid, "jc"); }
    public static void ResetOther(string staffid) { Reset(staffid, "other"); }

    private static string Date(object o)
    {
        return o == null || o == DBNull.Value || o.ToString() == "" ? "" : Convert.ToDateTime(o).ToString("yyyy-MM-dd");
    }

    private static void Reset(string staffid, string types)
    {
        int uid;
        // A staffid that is not an integer leaves both tables untouched.
        if (!int.TryParse(staffid, out uid)) return;
        string sql = " select from1, to1, school, company, degree, majorin, note from hr_6 where staffid=" + uid + " and types='" + types + "' order by from1, id ";
        string text = "";
        foreach (DataRow dr in DBHelper.Instance.ExeDataSet(sql).Tables[0].Rows)
        {
            List<string> parts = new List<string>();
            // Trimming spaces and tildes drops the " ~ " around a lone start or end date, and
            // gives an empty string, so no period part, when both dates are missing.
            string when = (Date(dr["from1"]) + " ~ " + Date(dr["to1"])).Trim(' ', '~');
            if (when != "") parts.Add(when);
            foreach (string col in new[] { "school", "company", "degree", "majorin", "note" })
            {
                if (dr[col].ToString().Trim() != "") parts.Add(HttpUtility.HtmlEncode(dr[col].ToString().Trim()));
            }
            // With no rows, text stays "" and that empty value is still written, which clears the
            // column.
            text += string.Join(" ", parts) + "<br />";
        }
        SqlParameter[] ps = { new SqlParameter("@uid", uid), new SqlParameter("@v", text) };
        if (DBHelper.Instance.ExeNonquery(" update hr_history set " + types + "=@v where uid=@uid ", ps) < 1)
        {
            DBHelper.Instance.ExeNonquery(" insert into hr_history (uid, " + types + ") values (@uid, @v) ", ps);
        }
    }
}
